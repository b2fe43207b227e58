/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class RidingBook : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}

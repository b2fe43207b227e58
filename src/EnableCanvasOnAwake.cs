/*
 * Forces the attached Canvas on at Awake, whatever its saved enabled state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class EnableCanvasOnAwake : MonoBehaviour {
    Canvas canvas;
    // Use this for initialization
    void Awake () {
        GetComponent<Canvas>().enabled = true;
    }
}

/*
 * Keeps track of whether a TalonGrasper is holding the worm. While free, the worm levels its
 * facing and its rigidbody rotation is frozen. While held, the rigidbody may rotate freely.
 */
using UnityEngine;

public class Bookworm : MonoBehaviour
{
    public GameObject noiseMaker;
    public Rigidbody rb;
    public bool noiseMaking;
    public TalonGrasper talon;

    void Start()
    {
        
    }

    public void StartGrab(TalonGrasper grasper)
    {
        talon = grasper;
    }

    public void EndGrab()
    {
        talon = null;
    }
    private float nextNoiseCheckTime;
    
    void Update()
    {
        // StartGrab and EndGrab set or clear talon, which switches the mode used each frame.
        if (talon != null)
        {
            UpdateGrabbed();
        } else
        {
            UpdateFree();
        }
    }

    void UpdateGrabbed()
    {        
        rb.constraints = RigidbodyConstraints.None;        
    }

    void UpdateFree()
    {
        Vector3 fwd = transform.forward;
        fwd.y = 0;
        fwd.Normalize();

        // Keeps the yaw but eases any tilt back to level, at a lerp factor of 5 per second.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(fwd), Time.deltaTime * 5);

        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }
}

/*
 * A third-person camera whose static instance is the last one enabled. Each physics step it
 * estimates the target's speed from how far it moved. The smoothed speed then sets offset and
 * angle between the zoom-in and zoom-out poses. A sphere check behind the target blends in an
 * obstructed pose. A velocity lead is added, and position is eased from the previous camera
 * position.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
    public static FollowCam instance = null;

    public Transform target;    

    public Vector3 zoomInOffset;
    public Vector3 zoomOutOffset;
    public Vector3 obstructedOffset;

    public Vector3 zoomInAngle;
    public Vector3 zoomOutAngle;
    public Vector3 obstructedAngle;

    public float velocityLerpRate = 3;
    public float camPosLerp = 10;
    public float speedZoomMin = 1;
    public float speedZoomMax = 1;
    public float speedMaxRange = 4;
    public float speedLerpRate = 1;
    public Vector3 velocityFactor;
    public Vector3 obstructionCheckOffset = new Vector3(0, 0, -3);
    public float obstructionCheckRadius = 1.5f;
    public float obstructionLerpRate = 0.5f;

    Vector3 lastVelocity;
    Vector3 lastPosition;
    Vector3 lastCamPos;
    float lastSpeed;
    public float speedMinRange;
    public bool paused;
    public LayerMask checkLayerMask;
    public float obstructed = 0;

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDisable()
    {
        // A later camera may have replaced the instance, so it is cleared only if it still points
        // here.
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Start()
    {
        lastCamPos = transform.position;
        if (target != null)
        {
            lastPosition = target.position;
        }
    }

    void FixedUpdate()
    {
        if (target == null)
        {
            return;            
        }

        Vector3 targetPosition = target.position;
        // Velocity comes from position change per step; SetTarget resets lastPosition so that a
        // target change does not spike it.
        Vector3 velocity = (targetPosition - lastPosition) / Time.deltaTime;
        float speed = velocity.magnitude;

        if (Physics.CheckSphere(targetPosition + obstructionCheckOffset, obstructionCheckRadius, checkLayerMask))
        {
            // An obstruction adds half of speedMaxRange to the speed, which pushes the zoom
            // outward.
            speed += speedMaxRange * 0.5f;
            // obstructed eases between 0 and 1 instead of switching at once, so offset and angle
            // blend gradually.
            obstructed = Mathf.Lerp(obstructed, 1, Time.deltaTime* obstructionLerpRate);
        } else
        {
            obstructed = Mathf.Lerp(obstructed, 0, Time.deltaTime * obstructionLerpRate);
        }

        lastSpeed = Mathf.Lerp(lastSpeed, speed, speedLerpRate*Time.deltaTime);
        lastVelocity = Vector3.Lerp(lastVelocity, velocity, velocityLerpRate*Time.deltaTime);
        
        // With a min of 1 and a max of 4, a lastSpeed of 2.5 gives 0.5, halfway between the zoom
        // poses. The result is clamped to 0 through 1.
        float lerpPos = Mathf.InverseLerp(speedMinRange, speedMaxRange, lastSpeed);                

        Vector3 offset = Vector3.Lerp(zoomInOffset, zoomOutOffset, lerpPos);

        offset = Vector3.Lerp(offset, obstructedOffset, obstructed);

        // The lead is the smoothed velocity scaled per axis by velocityFactor.
        Vector3 pos = targetPosition + (offset + Vector3.Scale(lastVelocity, velocityFactor));

        // Eases from lastCamPos, this camera's own previous output, rather than from
        // transform.position.
        pos = Vector3.Lerp(lastCamPos, pos, Time.deltaTime * camPosLerp);
        transform.position = pos;

        Quaternion rot = Quaternion.Slerp(Quaternion.Euler(zoomInAngle), Quaternion.Euler(zoomOutAngle), lerpPos);

        rot = Quaternion.Slerp(rot, Quaternion.Euler(obstructedAngle), obstructed);

        // The rotation comes only from the blended fixed angles and does not aim at the target.
        transform.rotation = rot;

        lastPosition = targetPosition;
        lastCamPos = pos;
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;        
        if (target != null)
        {
            lastPosition = target.position;
        }
    }
}

/*
 * Flies a rigidbody book. Update reads jump, measures the distance to the ground with a raycast
 * and drives the animator's parameters. FixedUpdate turns the body toward the camera's heading in
 * proportion to the input, builds a target velocity and eases the real velocity toward it. Speeds
 * and easing rates differ between ground and air.
 */
using UnityEngine;

public class FlyingController : MonoBehaviour
{
    public Rigidbody rb;
    public float groundSpeed = 5;
    public float forwardSpeed = 20;
    public float strafeSpeed = 10;
    public float turnSpeed = 90;
    public float liftSpeed = 30;    

    public Transform camTran;
    bool jumpTriggered;    

    public TalonGrasper talon;

    public Animator bookAnimator;
    float wingTime;
    int wingKey;
    public LayerMask groundMask;
    public bool grounded;
    public float groundDistance;
    int groundedKey;
    int groundDistanceKey;
    int speedKey;

    private void Start()
    {
        camTran = Camera.main.transform;
        wingKey = Animator.StringToHash("wings");
        groundedKey = Animator.StringToHash("grounded");
        groundDistanceKey = Animator.StringToHash("groundDistance");
        speedKey = Animator.StringToHash("speed");
    }    

    private void Update()
    {
        // The held state is read here, then used and cleared in FixedUpdate.
        jumpTriggered = Input.GetButton("Jump");

        if (Physics.Raycast(transform.position, Vector3.down, out var hit, 50, groundMask))
        {
            // One unit is subtracted from the hit distance, so the book counts as grounded when
            // the ray hits within 1.1 units.
            groundDistance = hit.distance-1;
            grounded = groundDistance < 0.1f;
        } else {
            groundDistance = 50;
            grounded = false;
        }

        bookAnimator.SetBool(groundedKey, grounded);
        bookAnimator.SetFloat(groundDistanceKey, groundDistance, 0.5f, Time.deltaTime);



        var vel = rb.velocity;
        var mag = vel.magnitude;

        Vector3 dir = vel.normalized;

        // Signed forward speed: positive when moving forward, negative when moving backward.
        float dot = Vector3.Dot(dir, transform.forward)*mag;

        bookAnimator.SetFloat(speedKey, dot, 0.1f, Time.deltaTime);

        if (grounded)
        {
            bookAnimator.SetFloat(wingKey, 0, 0.5f, Time.deltaTime);
        }
        else
        {
            // The flap phase advances by 2π each second, which is one full cycle, plus 0.2 for
            // every unit of upward speed.
            wingTime += (Mathf.Max(0, rb.velocity.y) * 0.2f + Mathf.PI * 2) * Time.deltaTime;

            bookAnimator.SetFloat(wingKey, Mathf.Sin(wingTime));
        }
    }

    private void FixedUpdate()
    {
        float hori = Input.GetAxis("Horizontal");
        float vert = Input.GetAxis("Vertical");     

        var curVel = rb.velocity;

        var e = rb.rotation * Vector3.forward;
        e.Normalize();

        var q = Quaternion.LookRotation(e);

        var heading = camTran.forward;
        if (grounded)
        {
            // On the ground the heading is flattened so the book does not pitch.
            heading.y = 0;
        }
        heading.Normalize();
        var bookRot = Quaternion.LookRotation(heading);

        // The turn speed follows the stronger input axis, and with no input the book does not
        // turn.
        q = Quaternion.Slerp(rb.rotation, bookRot, Time.deltaTime * 3 * Mathf.Max(Mathf.Abs(vert), Mathf.Abs(hori)));
        

        var speed = grounded ? groundSpeed : forwardSpeed;
        var sSpeed = grounded ? groundSpeed*0.5f : strafeSpeed;

        // Falling speed is added to the forward speed. With full forward input and a fall of 10,
        // the flight speed becomes 20 plus 10, which is 30.
        var vel = q * ((Vector3.forward * vert * (speed + Mathf.Max(0, -curVel.y))) + (Vector3.right * hori * sSpeed));

        //pitch rollback
        e = q * Vector3.forward;
        e.y = 0;
        e.Normalize();

        var turnRate = grounded ? 5 : 5;
        // With no input the pitch eases back to level. The more input there is, the weaker this
        // pull becomes.
        q = Quaternion.Slerp(q, Quaternion.LookRotation(e), (1 - Mathf.Abs(vert) - Mathf.Abs(hori)) * Time.deltaTime * turnRate);

        if (jumpTriggered)
        {
            // Lift is added to the target velocity on every fixed step while jump is held, and the
            // lerp below moves toward it.
            vel.y += liftSpeed;
        }else if(!grounded)
        {
            vel.y -= 1.6f * 3 * Time.deltaTime;
        }

        jumpTriggered = false;

        var lerpRate = grounded ? 4 : 0.75f;
        // The rate is 4 on the ground but 0.75 in the air, so airborne velocity changes much more
        // slowly.
        rb.velocity = Vector3.Lerp(curVel, vel, Time.deltaTime * lerpRate);        
        rb.rotation = q;
    }
}

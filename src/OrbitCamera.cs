/*
 * Yaws and pitches a pivot using the keyboard axes and a right-mouse drag, clamps the pitch, and
 * eases the pivot toward the target. The child camera then looks at the pivot.
 */
using UnityEngine;

public class OrbitCamera : MonoBehaviour
{
    public Vector3 keyboardSensitivity = new Vector3(120, 15, 1);
    public Vector3 mouseSensitivity = new Vector3(180, 30, 1);
    public Vector3 inputLerpRate = new Vector3(5,5,5);

    public Transform pivot;
    public Transform camTran;

    public Transform target;    
    public Camera cam;

    public float minAngle = 15;
    public float maxAngle = 45;

    public float cameraTrackingLerp = 5;

    float lastHorizontalInput;
    float lastVerticalInput;
    public Vector2 lastMousePosition;

    void Start()
    {
        
    }

    void Update()
    {
        float horizontalInput = Input.GetAxis("Horizontal");
        float verticalInput = Input.GetAxis("Vertical");

        // Lerping from the previous frame's value smooths the raw axis input.
        horizontalInput = Mathf.Lerp(lastHorizontalInput, horizontalInput, Time.deltaTime * inputLerpRate.x);
        verticalInput = Mathf.Lerp(lastVerticalInput, verticalInput, Time.deltaTime * inputLerpRate.y);

        var e = transform.rotation.eulerAngles;
        // Keyboard yaw is applied in degrees per second.
        e.y += horizontalInput * keyboardSensitivity.x*Time.deltaTime;
        e.x += verticalInput * keyboardSensitivity.y*Time.deltaTime;

        Vector2 mouseScreenPosition = Input.mousePosition;
        Vector2 mouseNormalPosition;

        // The position is normalized to 0 through 1, so a drag across the full width yaws 180
        // degrees at any resolution.
        mouseNormalPosition.x = mouseScreenPosition.x / Screen.width;
        mouseNormalPosition.y = mouseScreenPosition.y / Screen.height;

        if (Input.GetMouseButton(1))
        {
            var delta = mouseNormalPosition - lastMousePosition;

            e.y += delta.x * mouseSensitivity.x;
            e.x -= delta.y * mouseSensitivity.y;
        }

        // This is updated even when the button is up, so a new drag starts without a jump.
        lastMousePosition = mouseNormalPosition;

        // Pitch is held between minAngle and maxAngle degrees.
        e.x = Mathf.Clamp(e.x, minAngle, maxAngle);

        transform.localRotation = Quaternion.Euler(e);
        if (target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime*cameraTrackingLerp);
        }

        if (target != null)
        {
            camTran.LookAt(transform.position);
        }

        lastHorizontalInput = horizontalInput;
        lastVerticalInput = verticalInput;
    }
}

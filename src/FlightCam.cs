/*
 * A mouse-look camera that follows the target. It eases toward the target horizontally but copies
 * its height exactly. Mouse motion collected in Update is scaled by screen size in FixedUpdate and
 * turned into pitch and yaw around a stored targetRotation, which the real rotation then eases
 * toward. The cursor stays locked while the component is enabled.
 */
using UnityEngine;

public class FlightCam : MonoBehaviour
{
    public Transform target;

    public float horizontalAngleMax = 45;
    public float verticalAngleMax = 45;
    public Vector3 mouseSensitivity = new Vector3(1,1,1);

    public Camera cam;

    public Quaternion targetRotation;

    private void Start()
    {
        targetRotation = transform.rotation;
        LockCursor();
    }

    public void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void OnEnable()
    {
        LockCursor();
    }

    private void OnDisable()
    {
        UnlockCursor();
    }

    Vector3 mouseDelta;

    private void Update()
    {
        // Each frame's mouse motion is summed until the next fixed step uses it up, so none is
        // lost or counted twice when frames and fixed steps differ.
        mouseDelta += new Vector3(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"), 0);
    }

    private void FixedUpdate()
    {
        // Motion is divided by the pixel size, so moving across the full width turns the view by
        // horizontalAngleMax degrees. For example, 192 px on a 1920 px width at sensitivity 1
        // gives 0.1 × 45, which is 4.5 degrees.
        mouseDelta.x = (mouseDelta.x / cam.pixelWidth) * mouseSensitivity.x;
        mouseDelta.y = (mouseDelta.y / cam.pixelHeight) * mouseSensitivity.y;

        var p = Vector3.Lerp(transform.position, target.position, Time.deltaTime*30);
        p.y = target.position.y;
        transform.position = p;

        var q = targetRotation;

        var lookDirection = q * Vector3.forward;
        
        // Rebuilding the rotation from its forward vector drops any roll.
        q = Quaternion.LookRotation(lookDirection);

        q *= Quaternion.Euler(-mouseDelta.y * verticalAngleMax, mouseDelta.x * horizontalAngleMax, 0);

        lookDirection = q * Vector3.forward;
        // Limiting the vertical component keeps the look direction away from straight up or down,
        // where LookRotation has no stable up.
        lookDirection.y = Mathf.Clamp(lookDirection.y, -0.8f, 0.8f);
        lookDirection.Normalize();        

        q = Quaternion.LookRotation(lookDirection);

        targetRotation = q;

        // targetRotation takes every input at once, while the visible rotation trails behind it.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);        

        // The motion has been used up, so it starts again at zero for the next step.
        mouseDelta = Vector3.zero;        
    }
}

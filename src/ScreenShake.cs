/*
 * Jitters the camera's local position by a random offset within a radius of shake, which decays
 * every frame. Once shake falls below the threshold, it snaps to zero and the position resets.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenShake : MonoBehaviour
{
    public float shake;
    public float shakeDecayLerpRate = 10;

    public float shakeThreshold = 0.01f;
    void Start()
    {

    }

    void Update()
    {
        if (shake >= shakeThreshold)
        {
            transform.localPosition = Random.insideUnitSphere * shake;

            // Lerping toward zero reduces shake by a fixed fraction each frame.
            shake = Mathf.Lerp(shake, 0, shakeDecayLerpRate*Time.deltaTime);
        }
        else
        {
            shake = 0;
            transform.localPosition = Vector3.zero;
        }
    }

    public void AddScreenShake(float amount)
    {
        shake += amount;
    }

    public void SetMinScreenShake(float amount)
    {
        // Raises shake to at least amount without adding to it, unlike AddScreenShake.
        shake = Mathf.Max(shake, amount);
    }
}

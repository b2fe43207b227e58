/*
 * Floating label that shows message in color and destroys itself after duration seconds. Each
 * frame it sits at target plus offset, faces along the line from the main camera, and rises
 * because offset.y grows by upRate per second.
 */
using UnityEngine;
using UnityEngine.UI;
public class FollowText : MonoBehaviour {
    public Transform target;
    public Vector3 offset;
    public float upRate = 0.5f;
    public float duration;
    [Multiline]
    public string message;
    public Color color;
    Transform cameraTransform;
    // Use this for initialization
	void Start () {
        GetComponent<Text>().text = message;
        GetComponent<Text>().color = color;
		Destroy(gameObject, duration);
        cameraTransform = Camera.main.transform;
        if(target != null) RefreshTransform();
	}

    private void RefreshTransform(){
        transform.position = target.position + offset;
        transform.rotation = Quaternion.LookRotation((transform.position - cameraTransform.position).normalized);
    }

	// Update is called once per frame
	void Update () {
		// Without a target the label stays where it is, and the timed destroy still runs.
		if(target == null) return;
        RefreshTransform();
        offset.y += upRate * Time.deltaTime;
	}
}

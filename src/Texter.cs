/*
 * Single shared spawner of FollowText labels: the first enabled instance claims instance, and any
 * later one destroys its own GameObject. Disabling clears the slot. ShowText fills the label's
 * target, offset, message, duration and color right after instantiating it, before its Start runs,
 * and parents the label under this object.
 */
using UnityEngine;

public class Texter : MonoBehaviour {
    public FollowText textPrefab;
    public static Texter instance = null;

	void OnEnable() {
		if(instance == null){
            instance = this;
        }
        else{
            Destroy(gameObject);
        }
	}
	void OnDisable(){
		if(instance == this){
			instance = null;
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public FollowText ShowText(Transform target, Vector3 offset, string message, float duration, Color color){
        var f = Instantiate(textPrefab);
        f.target = target;
        f.offset = offset;
        f.duration = duration;
        f.message = message;
        f.color = color;
        f.transform.SetParent(transform);
        return f;
    }
}

using UnityEngine;

/// <summary>
/// Makes the cursor visible when this object starts.
/// </summary>
public class CursorOn : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Cursor.visible = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

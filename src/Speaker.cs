/*
 * Shows speech as floating text over this object through the shared Texter and keeps the newest
 * label in lastFollowText. With onlyOne set, a new line destroys the previous label first, and
 * AmendMessage rewrites the current label in place.
 */
using UnityEngine;

public class Speaker : MonoBehaviour {
    public Transform speechOrigin;
    public FollowText lastFollowText;
    public bool onlyOne;
    public Color messageColor = Color.white;
    public float defaultDuration = 5f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Speak(string message, float duration){
        if(onlyOne && lastFollowText != null){
            Destroy(lastFollowText.gameObject);
            lastFollowText = null;
        }
        // World-space offset of speechOrigin; FollowText adds it back to this object's position
        // every frame.
        var offset = speechOrigin.position - transform.position;
        lastFollowText = Texter.instance.ShowText(transform, offset, message, duration, messageColor);
    }
    public void Speak(string message){
        message = FilterMessage(message);
        Speak(message, defaultDuration);
    }

    /// <summary>
    /// Turns each two-character backslash-n sequence into a real line break; Speak with a duration
    /// skips this filter.
    /// </summary>
    private string FilterMessage(string message){
        message = message.Replace("\\n", "\n");
        return message;
    }

    public void AmendMessage(string message){
        if(lastFollowText != null){
            message = FilterMessage(message);
            // Both the stored message and the live Text are set, because FollowText copies message
            // into its Text only at Start.
            lastFollowText.message = message;
            lastFollowText.GetComponent<UnityEngine.UI.Text>().text = message;
        }
    }
    [ContextMenu("Test")]
    public void Test(){
        Speak("Test Message");
    }
}

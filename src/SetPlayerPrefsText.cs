using UnityEngine;
using UnityEngine.UI;

public class SetPlayerPrefsText : MonoBehaviour {
    public InputField inputField;
    public string key;
	// Use this for initialization
	void Start () {
		string text = PlayerPrefs.GetString(key);
        // The field keeps its default if nothing was saved, since GetString returns an empty
        // string for a missing key.
        if(text != null && text != string.Empty){
            inputField.text = text;
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void SetText(){
        PlayerPrefs.SetString(key, inputField.text);
        // Saving at once writes to disk, so the text survives a crash.
        PlayerPrefs.Save();
    }
}

/*
 * Keeps a 0/1 flag in PlayerPrefs under key. At Start it fires startEvent when the stored flag,
 * with a missing key counted as false, equals runEventIfKeyTrue.
 */
using UnityEngine;
using UnityEngine.Events;
public class PrefsBoolean : MonoBehaviour {
    public string key;
    public bool runEventIfKeyTrue;
    public UnityEvent startEvent;
	// Use this for initialization
	void Start () {
		if((PlayerPrefs.GetInt(key, 0) == 1) == runEventIfKeyTrue){
            startEvent.Invoke();
        }
	}
	
	public void SetKeyTrue(){
        PlayerPrefs.SetInt(key, 1);
    }

    public void SetKeyFalse(){
        PlayerPrefs.SetInt(key, 0);
    }
}

using UnityEngine;

/// <summary>
/// Plays one-shot clips at a point in the world on its own AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ProcAudioSource : MonoBehaviour {
    public static ProcAudioSource instance = null;
    AudioSource audioSource;

    void Awake(){
        audioSource = GetComponent<AudioSource>();
    }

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

    public void PlayOneShot(AudioClip clip, Vector3 position, float volume, float pitch){
        transform.position = position;
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, volume);
    }
}

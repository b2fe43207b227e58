/*
 * Plays a random clip from the clip set when a collider enters this object's trigger, at a random
 * pitch from 0.8 to 1.2. It plays either through the shared ProcAudioSource instance at this
 * position or through the local AudioSource.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour {
    public float minInterval = 0.1f;
    public AudioSource audioSource;
    public AudioSet clips;
    public bool useProcAudioSource;
    float nextTime;
	// Use this for initialization
	void Start () {
		if(audioSource == null){
            audioSource = GetComponent<AudioSource>();
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter(Collider otherCollider){
        // Entries are throttled: with minInterval 0.1, a second entry within 0.1 seconds of the
        // last sound plays nothing.
        if(Time.time > nextTime){
            nextTime = Time.time + minInterval;
            if(useProcAudioSource){
                ProcAudioSource.instance.PlayOneShot(clips.randomClip, transform.position, 1f, Random.Range(0.8f, 1.2f));
            }
            else{
                audioSource.pitch = Random.Range(0.8f, 1.2f);
                audioSource.clip = clips.randomClip;
                audioSource.Play();
            }
        }
    }
}

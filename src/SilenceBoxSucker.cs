/*
 * Pulls worms into a drop-off point. While a collider on layer 15 or 10 is in the trigger, its
 * Bookworm is released from any talon, turned into a free physics body steered toward target, and
 * its noise is switched off. The level is told of a silenced bookworm once per worm, because the
 * Bookworm component is disabled after the first report.
 */
using UnityEngine;

public class SilenceBoxSucker : MonoBehaviour {
    public Transform target;
    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    private void OnTriggerEnter(Collider c){
        Suck(c);
    }
    private void OnTriggerStay(Collider c){
        Suck(c);
    }
    
    private void Suck(Collider c){
        int layer = c.gameObject.layer;
        if(layer == 15 || layer == 10){
            var bookworm = c.GetComponent<Bookworm>();
            if(bookworm == null){
                Debug.Log("no bookworm found");
                return;
            }
            if(bookworm.talon != null)
                bookworm.talon.LetGo();
            var targetPos = target.position;
            var wormPosition = c.transform.position;
            var toTarget = targetPos - wormPosition;
            var dir = toTarget.normalized;
            var body = c.attachedRigidbody;
            body.isKinematic = false;
            body.constraints = RigidbodyConstraints.None;
            // Velocity eases toward 50 units per second at the target; at 60 fps, Time.deltaTime ×
            // 10 blends about 17% per call.
            body.velocity = Vector3.Lerp(body.velocity, dir * 50f, Time.deltaTime * 10f);
            bookworm.noiseMaking = false;
            bookworm.noiseMaker.SetActive(false);
            if(bookworm.enabled){
                LevelController.instance.BookwormSilenced();
                bookworm.enabled = false;
            }
            Debug.Log("sucking");
        }
    }
    /// <summary>
    /// Leaving the trigger only logs; nothing is undone.
    /// </summary>
    private void OnTriggerExit(Collider c){
        int layer = c.gameObject.layer;
        if(layer == 15 || layer == 10){
            Debug.Log("TriggerExit");
            var bookworm = c.GetComponent<Bookworm>();
            if(bookworm == null) return;
        }
    }
}

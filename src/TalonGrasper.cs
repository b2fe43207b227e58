/*
 * Claw that grabs objects on layer 10 when they touch its trigger, holds one at a time, and drops
 * it on LetGo. Grabbing moves the object to layer 15, parents it to the claw, makes its body
 * kinematic and starts the Bookworm grab. Update then eases it into place and closes the claws.
 * LetGo reverses this and throws the object with half the claw's smoothed velocity plus a downward
 * push. The object returns to layer 10 two seconds later, so it can't be grabbed again straight
 * away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TalonGrasper : MonoBehaviour {
    public bool talonFilled = false;
    public Transform grabbed;
    public float nextDropTime;
    
    public Vector3 grabbedLocalOffset = Vector3.left;
    public Animator anim;
    Vector3 lastPosition;
    Vector3 velocity;
    int clawHash;
	// Use this for initialization
	void Start () {
		// The hash is cached once so Animator calls skip string lookups.
		clawHash = Animator.StringToHash("claws");
        // Seeding lastPosition keeps the first frame's velocity from being measured from the world
        // origin.
        lastPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 delta = transform.position - lastPosition;
		Vector3 measuredVelocity = delta / Time.deltaTime;

        //only catch up a bit since direction change is jittery
        velocity = Vector3.Lerp(velocity, measuredVelocity, Time.deltaTime * 5f);

        lastPosition = transform.position;
        if(talonFilled && grabbed != null){
            // The held object slides and turns into place at 5 × deltaTime per frame, about 8% per
            // frame at 60 fps.
            grabbed.localPosition = Vector3.Lerp(grabbed.localPosition, grabbedLocalOffset, Time.deltaTime * 5f);
            grabbed.localRotation = Quaternion.Slerp(grabbed.localRotation, Quaternion.LookRotation(Vector3.back), Time.deltaTime * 5f);
            // Damped over 0.2 seconds toward 1, which closes the claws.
            anim.SetFloat(clawHash, 1f, 0.2f, Time.deltaTime);
        }
	}

    public void LetGo(){
        if(grabbed == null)
            return;
        Debug.Log("LetGo");
        // The claws open at once, without damping.
        anim.SetFloat(clawHash, 0f);

        var bookworm = grabbed.GetComponent<Bookworm>();
        if(bookworm != null){
            bookworm.EndGrab();
        }

        grabbed.parent = null;
        grabbed.GetComponent<Rigidbody>().isKinematic = false;
        // For example, a claw moving 10 units per second sideways releases at 5 sideways and 4.8
        // downward.
        grabbed.GetComponent<Rigidbody>().velocity = velocity * 0.5f + Vector3.down * 4.8f;
        // Until the delayed change runs, the object stays on layer 15, which OnTrigger ignores.
        StartCoroutine(DelayedLayerChange(grabbed.gameObject, 10, 2f));
        grabbed = null;
        talonFilled = false;
    }

    private void OnTriggerEnter(Collider otherCollider){
        OnTrigger(otherCollider);
    }
    private void OnTriggerStay(Collider otherCollider){
        OnTrigger(otherCollider);
    }
    private void OnTrigger(Collider otherCollider){
        var go = otherCollider.gameObject;
        if(go.layer == 10){
            // Only one object is held at a time; overlaps while full are ignored.
            if(talonFilled == false){
                go.layer = 15;
                Debug.Log("grabbed");
                grabbed = otherCollider.transform;
                grabbed.parent = this.transform;
                grabbed.GetComponent<Rigidbody>().isKinematic = true;
                grabbed.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                nextDropTime = Time.time + 2;
                talonFilled = true;
                var bookworm = go.GetComponent<Bookworm>();
                bookworm.StartGrab(this);
                bookworm.noiseMaking = true;
                bookworm.noiseMaker.SetActive(true);
                LevelController.instance.ShowInstructionText("Drop this bookworm into a\ndrop-off box to silence it.");
                LevelController.instance.HideControlsText();
            }
        }
    }

    IEnumerator DelayedLayerChange(GameObject g, int newLayer, float delay){
        yield return new WaitForSeconds(delay);
        // Skips the change if the object was destroyed during the wait.
        if(g != null)
            g.layer = newLayer;
    }
}

/*
 * A trigger zone that pushes Player and RagDoll rigidbodies along axis on every physics step while
 * they stay inside. It keeps the player's spring off until the player leaves.
 */
using UnityEngine;

public class Fun : MonoBehaviour {

    PlayerSpring spring;
	Player playerScript;
    public Vector3 axis;
	public float force = 1.0f;

	void OnTriggerEnter(Collider other) {
	    if (other.tag == "Player"){
			spring = other.transform.GetComponent<PlayerSpring>();
			playerScript = other.transform.GetComponent<Player>();
			playerScript.setFun(true);
			// Vertical speed is zeroed on entry, so the push starts from horizontal motion only.
			Vector3 v = other.rigidbody.velocity;
			v.y = 0;
			other.rigidbody.velocity = v;
		}
	}
	
	void OnTriggerExit(Collider other) {
	    if (other.tag == "Player"){
			playerScript.setFun(false);
			spring.ActivateSpring();
			spring = null;
		}
		// Replaces all constraints of a leaving ragdoll part with a single freeze on X position.
		if (other.tag == "RagDoll" && other.rigidbody != null)
		    other.rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
	}

	void OnTriggerStay(Collider other) {
	    // The player's spring is suppressed every physics step while he is inside.
	    if (spring != null)
			spring.DeactivateSpring();
		if (other.rigidbody != null) {
			// The force per step is axis * 2000 * force. With axis (0,1,0) and force 1, that is
			// 2000 upward.
			if (other.tag == "RagDoll" || other.tag == "Player")
		    	other.rigidbody.AddForce(axis * 2000.0f*force);
		}
	}
}

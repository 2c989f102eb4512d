/*
 * Pins a ragdoll victim's ribcage to this body for duration and counts a pierce death for a
 * Player-tagged victim; Start sets the body kinematic from isKinematic.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]

public class PierceMeat : DieScenario {

	public float duration;
	public bool isKinematic = true;

	void Start () {	
			transform.rigidbody.isKinematic = isKinematic;
	}

	public override void runScenario (Transform victim, Vector3 contactPoint, Vector3 victimVelocity){

		// victim must be non-null here.
		RagDoll doll = victim.GetComponent<RagDoll> ();
		if (doll != null) {
					FixedJoint joint = transform.GetComponent<FixedJoint> ();
					if (joint == null) {
							joint = gameObject.AddComponent<FixedJoint> ();
					}
					if (victim.tag == "Player") {
								DB.obj.getPlayerInfo ().pierceDieCount ++;
							}
					doll.fixedConnectToThis (transform, "ribcage", duration);
		}
	}
}

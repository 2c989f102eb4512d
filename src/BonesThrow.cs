/*
 * Burns the victim's ragdoll or, when isFlame is off, throws its skeleton, and counts a burn death
 * for a Player-tagged victim.
 */
using UnityEngine;

public class BonesThrow : DieScenario {

	public bool isFlame = true;
	public float speedDivider = 2;

	public override void runScenario (Transform _victim, Vector3 contactPoint, Vector3 victimVelocity){

		if (_victim == null) {
						return;
				}
				RagDoll doll = _victim.GetComponent<RagDoll> ();

				if (doll != null) {
						if (isFlame) {
								if (_victim.tag == "Player") {
										DB.obj.getPlayerInfo ().burnDieCount ++;
								}		
								// The doll gets the velocity divided by speedDivider, so with the
								// default 2 a velocity of (4,0,0) arrives as (2,0,0).
								doll.burnDoll (victimVelocity/speedDivider);
						} else {
								doll.throwSkeleton (victimVelocity/speedDivider);
						}

				}
	}
}

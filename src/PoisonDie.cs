/*
 * Plays a ragdoll victim's poison death and counts it for a Player-tagged victim; victim must be
 * non-null.
 */
using UnityEngine;

public class PoisonDie : DieScenario {

	public override void runScenario (Transform _victim, Vector3 contactPoint, Vector3 victimVelocity){	
				RagDoll doll = _victim.GetComponent<RagDoll> ();
				
				if (doll != null) {
						if (_victim.tag == "Player") {
									DB.obj.getPlayerInfo ().poisonDieCount ++;
								}	
						doll.poisonDie ();
				}

	}

}

/*
 * Counts an electric death for a Player-tagged victim, with or without a RagDoll, and plays the
 * doll's electric death when there is one.
 */
using UnityEngine;

public class ElectricDie : DieScenario {

	public override void runScenario (Transform _victim, Vector3 contactPoint, Vector3 victimVelocity){
		if (_victim == null) {
						return;
				}

				RagDoll doll = _victim.GetComponent<RagDoll> ();
				if (_victim.tag == "Player") {
							DB.obj.getPlayerInfo ().electricDieCount ++;
						}

				if (doll != null) {
						doll.electricDie ();
				}
	}

}

/*
 * Only counts a fall death for a Player-tagged victim.
 */
using UnityEngine;

public class FallDie : DieScenario {

	public override void runScenario (Transform victim, Vector3 contactPoint, Vector3 victimVelocity){
			if (victim != null && victim.tag == "Player") {
					DB.obj.getPlayerInfo ().fallDieCount ++;
			}
	}
}

/*
 * Player action for a TNT spot that uses cinematic index 1. Entering shows the tooltip and stops
 * the player, and leaving sends the player on. action deregisters itself, hides the tooltip and
 * fires the detonator after delayToDetonation, then ends the cinematic.
 */
using UnityEngine;
using System.Collections;

public class TNTBoom : PlayerAction {
	public Detonator detonator;
	public LevelEnd levelEnd;
	public float delayToDetonation = 0.2f;

	public override int getCinematicIndex() {
		return 1;
	}

	public override void action()  {
		Player playerScript = Player.getPlayer ();
		// Deregistering first means the Player no longer holds this action once it fires.
		playerScript.removeAction (this);
		toggleTooltip (false);
		// Either branch ends the cinematic 1.5 s after the detonator fires.
		if (delayToDetonation > 0.0f) {
			StartCoroutine("delayCor");
		}
		else {
			detonator.turnOn ();
			levelEnd.Invoke ("cinematicDone", 1.5f);
		}
	}

	IEnumerator delayCor() {
		yield return new WaitForSeconds (delayToDetonation);
		detonator.turnOn ();
		yield return new WaitForSeconds (1.5f);
		levelEnd.cinematicDone ();
	}

	public override void prepToAction() {
		Player playerScript = Player.getPlayer ();
		toggleTooltip (true);
		playerScript.stop ();
	}

	public override void leaveAction() {
		Player playerScript = Player.getPlayer ();
		playerScript.go ();
	}
}

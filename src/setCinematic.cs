/*
 * Sets the linked player's cinematic to cinematicNumber when turnOn runs; does nothing without a
 * player.
 */
using UnityEngine;

public class setCinematic : MonoBehaviour {
	public Player player;
	public int cinematicNumber;

	void turnOn() {
		if (player != null) {
			player.setCinematic(cinematicNumber);
		}
	}
}

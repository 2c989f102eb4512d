/*
 * Toggles the magnet and fire-feet particle objects. While fire feet are enabled, FixedUpdate
 * emits at the default rate only when the player is moving.
 */
using UnityEngine;

public class PlayerEffects : MonoBehaviour {
	public ParticleSystem magnet;
	public ParticleSystem fireFeets;

	float defFireFeetsEmission;
	bool fireFeetsEnabled = false;

	// Use this for initialization
	void Start () {
		if (fireFeets != null) {
			// The default rate is captured once here and restored whenever the player moves.
			defFireFeetsEmission = fireFeets.emissionRate;
		}
	}
	
	public void enableMagnet() {
		magnet.gameObject.SetActive (true);
	}
	public void disableMagnet() {
		magnet.gameObject.SetActive (false);
	}
	public void enableFireFeets() {
		fireFeetsEnabled = true;
		fireFeets.gameObject.SetActive (true);
	}
	public void disableFireFeets() {
		fireFeetsEnabled = false;
		fireFeets.gameObject.SetActive (false);
	}

	void FixedUpdate() {
		if (fireFeetsEnabled) {
			if(Player.obj.rigidbody.velocity.magnitude > 0.0f) {
				fireFeets.emissionRate = defFireFeetsEmission;
			}
			else {
				fireFeets.emissionRate = 0.0f;
			}
		}
	}
}

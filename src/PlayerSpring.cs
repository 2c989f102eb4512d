/*
 * Acts as a one-way spring: a downward force pulls the body toward a hitch point 2 units below
 * where it last stood still or fell, and the hitch stays put while the body rises.
 */
using UnityEngine;

public class PlayerSpring : MonoBehaviour {

	private Vector3 currentForce;
	private float deltaLength;
	private Vector3 hitch;

	private float defDelta = 2f;

	public float elasticityCoefficient = 400f; //Remember, stiffer the spring, more the force it can absorb

	public bool _activated = true;

	void Start () {
		currentForce = Vector3.zero;
		setHitch();
	}

	public void ActivateSpring() {
		_activated = true;
	}

	public void DeactivateSpring() {
		_activated = false;
	}

	void setHitch() {
		hitch = transform.position;
		hitch.y -= defDelta;
	}

	void Update() {
		if (rigidbody != null) {
			// The hitch follows the body while it falls or rests and is frozen during ascent.
			if (rigidbody.velocity.y <= 0.1f) {
                setHitch();
            }
		}
	}

	void FixedUpdate () {
		// At rest deltaLength is 2, so the default coefficient adds 800 downward; 0.5 higher gives
		// 1000.
		deltaLength = this.transform.position.y - hitch.y;
		if (deltaLength > 0 && _activated) {
        	currentForce.y = -elasticityCoefficient * deltaLength;
        	rigidbody.AddForce(currentForce);
    	}
	}
}

/*
 * Pushes the attached rigidbody by force, in the given mode, on every physics step.
 */
using UnityEngine;

public class AddForce : MonoBehaviour {
	public Vector3 force;
	public ForceMode mode;

	void FixedUpdate () {
		if (rigidbody != null)
			rigidbody.AddForce (force, mode);
	}
}

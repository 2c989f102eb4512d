/*
 * Turns a transform toward a stored world rotation by the constraint weight each time
 * UpdateConstraint runs.
 */
using UnityEngine;
using System;

namespace RootMotion.FinalIK{
	/*
	 * Constrains a transform's rotation
	 * */
	[Serializable]
	public class ConstraintRotation : Constraint {

		// The constrained rotation
		public Quaternion rotation;

		public ConstraintRotation() {}
		public ConstraintRotation(Transform transform) { this.transform = transform; }
		
		public override void UpdateConstraint() {
			if (weight <= 0) return;
			if (!isValid) return;

			// Slerp clamps weight to 1, so 0.5 turns halfway and 1 or more copies rotation.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, weight);
		}
	}
}

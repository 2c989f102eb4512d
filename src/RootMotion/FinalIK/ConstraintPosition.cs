/*
 * Pulls a transform toward a stored world position by the constraint weight each time
 * UpdateConstraint runs.
 */
using UnityEngine;
using System;

namespace RootMotion.FinalIK{
	/*
	 * Constrains a transform's position
	 * */
	[Serializable]
	public class ConstraintPosition : Constraint {

		// The constrained position
		public Vector3 position;

		public ConstraintPosition() {}
		public ConstraintPosition(Transform transform) { this.transform = transform; }

		public override void UpdateConstraint() {
			if (weight <= 0) return;
			if (!isValid) return;

			// Lerp clamps weight to 1, so 0.5 moves halfway and 1 or more snaps onto position.
			transform.position = Vector3.Lerp(transform.position, position, weight);
		}
	}
}

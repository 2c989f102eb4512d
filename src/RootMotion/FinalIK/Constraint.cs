using UnityEngine;
using System;

namespace RootMotion.FinalIK{
	/*
	 * Base abstract class for constraints
	 * */
	[Serializable]
	public abstract class Constraint {

		// Constraining transform
		public Transform transform;
		// Constraint weight
		public float weight;

		// Is this a valid/initialized constraint?
		public bool isValid { get { return transform != null; }}
		// Update the constraint
		public abstract void UpdateConstraint();
	}
}

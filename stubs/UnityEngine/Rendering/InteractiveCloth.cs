// Stand-in for UnityEngine.InteractiveCloth (Unity 4 cloth): no simulation; the forces it is given are recorded for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class InteractiveCloth : Component {
		public struct Force { public Vector3 force, position; public float radius; public ForceMode mode; }

		public bool enabled = true;
		[NonSerialized] public List<Force> forces = new List<Force>();

		public void AddForceAtPosition(Vector3 force, Vector3 position, float radius) { AddForceAtPosition(force, position, radius, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, float radius, ForceMode mode) {
			forces.Add(new Force { force = force, position = position, radius = radius, mode = mode });
		}
	}
}

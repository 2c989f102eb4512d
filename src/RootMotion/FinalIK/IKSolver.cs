// The FinalIK core's solver base: a target position with a weight, initiated on a root and then updated each frame.
using System;
using UnityEngine;

namespace RootMotion.FinalIK {
	[Serializable]
	public abstract class IKSolver {
		public Vector3 IKPosition;
		// 0 leaves the bones as animated, 1 solves fully; 0 at rest, as the enemies fade it in when they wake.
		public float IKPositionWeight;

		public bool initiated { get; private set; }

		public void Initiate(Transform root) {
			initiated = OnInitiate(root);
		}

		public void Update() {
			if(initiated) OnUpdate();
		}

		protected virtual bool OnInitiate(Transform root) { return true; }

		protected virtual void OnUpdate() {}
	}
}

// The FinalIK core's look-at solver: turns the head bone's forward toward IKPosition by IKPositionWeight.
using System;
using UnityEngine;

namespace RootMotion.FinalIK {
	[Serializable]
	public class IKSolverLookAt : IKSolver {
		[Serializable]
		public class LookAtBone {
			public Transform transform;
		}

		public LookAtBone head = new LookAtBone();

		// The head's pose before the turn, and the rotation the solver last gave it.
		Quaternion pose, solved;

		protected override bool OnInitiate(Transform root) {
			if(head.transform == null) return false;
			pose = solved = head.transform.localRotation;
			return true;
		}

		// Starts from the animated pose each frame: if nothing else moved the head since the last turn, its pose is restored
		// first, so the weight does not pile up over frames.
		protected override void OnUpdate() {
			Transform h = head.transform;
			if(h.localRotation == solved) h.localRotation = pose;
			else pose = h.localRotation;
			Vector3 dir = IKPosition - h.position;
			if(dir != Vector3.zero) {
				Quaternion turn = Quaternion.FromToRotation(h.forward, dir);
				h.rotation = Quaternion.Slerp(Quaternion.identity, turn, IKPositionWeight) * h.rotation;
			}
			solved = h.localRotation;
		}
	}
}

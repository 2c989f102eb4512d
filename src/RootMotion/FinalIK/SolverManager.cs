// The FinalIK core's base of the IK components: initiates the solver at Start and updates it every LateUpdate, after animation.
using UnityEngine;

namespace RootMotion.FinalIK {
	public class SolverManager : MonoBehaviour {
		void Start() {
			InitiateSolver();
		}

		void LateUpdate() {
			UpdateSolver();
		}

		protected virtual void InitiateSolver() {}

		protected virtual void UpdateSolver() {}
	}
}

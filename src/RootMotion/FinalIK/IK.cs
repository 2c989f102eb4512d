using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * Base class for Inverse Kinematics components
	 * */
	public abstract class IK : SolverManager {

		// Returns the IK solver
		abstract public IKSolver GetIKSolver();
		
		// Updates the IK solver
		protected override void UpdateSolver() {
			// Initiation is lazy. If it still fails, this update is skipped and it is tried again
			// on the next one.
			if (!GetIKSolver().initiated) InitiateSolver();
			if (!GetIKSolver().initiated) return;

			GetIKSolver().Update();
		}

		// Initiates the IK solver
		protected override void InitiateSolver() {
			// Repeat calls do nothing once the solver is initiated.
			if (GetIKSolver().initiated) return;
			GetIKSolver().Initiate(transform);
		}
	}
}

using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * Aim ik component for Unity that uses the IKSolverAim
	 * */
	[AddComponentMenu("Scripts/RootMotion/IK/Aim")]
	public class AimIK : IK {

		// The Aim IK solver.
		public IKSolverAim solver = new IKSolverAim();

		/*
		 * Returns the main IK solver
		 * */
		public override IKSolver GetIKSolver() {
			// The solver is created with the component; the IK base calls this several times each
			// update.
			return solver;
		}
	}
}

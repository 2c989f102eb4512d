using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * FABRIK ik component for Unity that uses IKSolverFABRIK
	 * */
	[AddComponentMenu("Scripts/RootMotion/IK/FABRIK")]
	public class FABRIK : IK {

		// The FABRIK IK solver.
		public IKSolverFABRIK solver = new IKSolverFABRIK();

		/*
		 * Returns the main IK solver
		 * */
		public override IKSolver GetIKSolver() {
			// The solver is created with the component; the IK base calls this several times in
			// every update.
			return solver;
		}
	}
}

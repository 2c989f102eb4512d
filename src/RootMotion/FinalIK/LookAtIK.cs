using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * LookAt ik component for Unity that uses IKSolverLookAt
	 * */
	[AddComponentMenu("Scripts/RootMotion/IK/LookAt")]
	public class LookAtIK : IK {

		// The LookAt IK solver.
		public IKSolverLookAt solver = new IKSolverLookAt();
		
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

using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * Trigonometric ik component for Unity that uses IKSolverTrigonometric
	 * */
	[AddComponentMenu("Scripts/RootMotion/IK/Trigonometric")]
	public class TrigonometricIK : IK {

		// The Trigonometric IK solver
		public IKSolverTrigonometric solver = new IKSolverTrigonometric();

		/*
		 * Returns the main IK solver
		 * */
		public override IKSolver GetIKSolver() {
			// The solver is created with the component; the IK base calls this several times
			// during each single update.
			return solver;
		}
	}
}

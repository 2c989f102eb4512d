using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * Limb ik component for Unity that uses IKSolverLimb
	 * */
	[AddComponentMenu("Scripts/RootMotion/IK/Limb")]
	public class LimbIK : IK {

		// The Limb IK solver
		public IKSolverLimb solver = new IKSolverLimb();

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

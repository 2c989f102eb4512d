using UnityEngine;

namespace RootMotion.FinalIK{
	/*
	 * CCD ik component for Unity that uses IKSolverCCD
	 * */
	[AddComponentMenu("Scripts/RootMotion/IK/CCD")]
	public class CCDIK : IK {

		// The CCD IK solver.
		public IKSolverCCD solver = new IKSolverCCD();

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

// Plain stand-in for the FinalIK Limb solver: its wrapper only makes it and drives it through IKSolver, so it solves nothing.
using System;

namespace RootMotion.FinalIK {
	[Serializable]
	public class IKSolverLimb : IKSolver {}
}

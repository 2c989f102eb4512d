// Plain stand-in for the FinalIK Trigonometric solver: its wrapper only makes it and drives it through IKSolver, so it solves nothing.
using System;

namespace RootMotion.FinalIK {
	[Serializable]
	public class IKSolverTrigonometric : IKSolver {}
}

// Stand-in for UnityEngine.ForceMode, only until the physics stand-in (which owns it) is merged: then delete this file.
namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
}

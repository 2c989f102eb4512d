// Stand-in for UnityEngine.Physics (placeholder, being written).
namespace UnityEngine {
	public static class Physics {
		internal static void simulate(float dt) { }
	}
	public class Rigidbody : Component { }
	public class Collider : Component { }
}

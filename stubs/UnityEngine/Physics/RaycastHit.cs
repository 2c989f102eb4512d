// Stand-in for UnityEngine.RaycastHit: where a physics ray met a collider's world bounds.
namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
	}
}

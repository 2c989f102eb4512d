// Stand-in for UnityEngine.Collider and PhysicMaterial: a shape whose world bounds the physics queries test; it detects no contacts.
namespace UnityEngine {
	public class PhysicMaterial : Object { }

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		// The axis-aligned world box around the shape; a bare Collider is a point at its transform.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) {
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}

		// The world box around a local box of the given center and size, rotated and scaled by the transform.
		internal static Bounds around(Transform transform, Vector3 center, Vector3 size) {
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for(int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f))));
			return b;
		}
		internal static float maxScale(Vector3 s) { return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
	}
}

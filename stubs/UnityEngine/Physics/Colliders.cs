// Stand-in for UnityEngine.BoxCollider, SphereCollider, CapsuleCollider and WheelCollider: shapes in local space, bounded in world space.
namespace UnityEngine {
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return around(transform, center, size); } }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * maxScale(transform.lossyScale))); } }
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		// The axis the capsule runs along: 0 X, 1 Y, 2 Z.
		public int direction = 1;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
				float along = Mathf.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
				float r = radius * maxScale(Vector3.Scale(s, Vector3.one - axis));
				float half = Mathf.Max(height * along * 0.5f, r) - r;
				Vector3 c = transform.TransformPoint(center), end = transform.rotation * axis * half;
				Bounds b = new Bounds(c + end, Vector3.one * (2f * r));
				b.Encapsulate(new Bounds(c - end, Vector3.one * (2f * r)));
				return b;
			}
		}
	}

	public struct WheelHit {
		public Vector3 point;
	}

	// Drives nothing: torques are kept, rpm is whatever was set.
	public class WheelCollider : Collider {
		public float radius = 0.5f;
		public float motorTorque;
		public float brakeTorque;
		public float rpm;
		public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * (2f * radius * maxScale(transform.lossyScale))); } }

		// Touches ground when a collider not of its own body lies within its radius straight down.
		public bool GetGroundHit(out WheelHit hit) {
			hit = new WheelHit();
			Rigidbody own = attachedRigidbody;
			foreach(RaycastHit h in Physics.RaycastAll(transform.position, -transform.up, radius * maxScale(transform.lossyScale))) {
				if(h.collider == this || (own != null && h.collider.attachedRigidbody == own)) continue;
				hit.point = h.point;
				return true;
			}
			return false;
		}
	}
}

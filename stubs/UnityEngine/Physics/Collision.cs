// Stand-in for UnityEngine.Collision and ContactPoint: what the host fills and sends with OnCollisionEnter/Stay/Exit, since nothing detects contacts.
namespace UnityEngine {
	public struct ContactPoint {
		public Vector3 point;
	}

	// A test makes one as new Collision { collider = other, relativeVelocity = v, contacts = new[] { new ContactPoint { point = p } } }.
	public class Collision {
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}
}

// Stand-in for UnityEngine.Rigidbody and its enums: a body that the fixed step moves by its velocity, forces and gravity, with no collision response.
using System;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	// Bits 2, 4, 8 freeze position on world X, Y, Z; bits 16, 32, 64 freeze rotation about them.
	[Flags] public enum RigidbodyConstraints { FreezePositionX = 2, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112 }

	public class Rigidbody : Component {
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public Vector3 centerOfMass;
		// World velocity; angular velocity in radians per second about world axes.
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] public Vector3 angularVelocity;
		// What forces added since the last step will do: a steady acceleration over the step and an instant change of velocity.
		[NonSerialized] Vector3 acceleration, velocityChange;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode) {
			switch(mode) {
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocityChange += force / mass; break;
				default: velocityChange += force; break;
			}
		}
		// Linear only: a force off the centre turns nothing.
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }
		// Pushes away from the explosion, full at its centre and falling linearly to nothing at radius (no falloff when radius is 0);
		// upwardsModifier lowers the centre the push comes from, lifting the body.
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius) {
			AddExplosionForce(force, explosionPosition, radius, 0f, ForceMode.Force);
		}
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode) {
			Vector3 p = position;
			float dist = (p - explosionPosition).magnitude;
			if(radius > 0f && dist > radius) return;
			Vector3 dir = (p - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			if(dir == Vector3.zero) dir = Vector3.up;
			AddForce(dir * (force * (radius > 0f ? 1f - dist / radius : 1f)), mode);
		}

		internal void step(float dt) {
			Vector3 a = acceleration, dv = velocityChange;
			acceleration = velocityChange = Vector3.zero;
			if(isKinematic) return;
			if(useGravity) a += Physics.gravity;
			velocity = (velocity + a * dt + dv) * Mathf.Max(0f, 1f - drag * dt);
			angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
			int c = (int)constraints;
			velocity = freeze(velocity, c >> 1);
			angularVelocity = freeze(angularVelocity, c >> 4);
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if(w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
		static Vector3 freeze(Vector3 v, int bits) {
			return new Vector3((bits & 1) != 0 ? 0f : v.x, (bits & 2) != 0 ? 0f : v.y, (bits & 4) != 0 ? 0f : v.z);
		}
	}
}

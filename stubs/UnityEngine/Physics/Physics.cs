// Stand-in for UnityEngine.Physics: gravity, the fixed step that moves rigidbodies, and queries against the enabled colliders' world bounds.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Called by the host every fixed step: moves every non-kinematic body of an active object; nothing collides.
		internal static void simulate(float dt) {
			foreach(GameObject go in Scene.objects.ToArray()) {
				if(go.destroyed || !go.activeInHierarchy) continue;
				foreach(Component c in go.components.ToArray()) if(c is Rigidbody && !c.destroyed) ((Rigidbody)c).step(dt);
			}
		}

		static List<Collider> colliders() {
			List<Collider> l = new List<Collider>();
			foreach(GameObject go in Scene.objects.ToArray()) {
				if(go.destroyed || !go.activeInHierarchy) continue;
				foreach(Component c in go.components) if(c is Collider && !c.destroyed && ((Collider)c).enabled) l.Add((Collider)c);
			}
			return l;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			RaycastHit[] hits = RaycastAll(ray, maxDistance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// Hits nearest first; as in Unity, a collider around the ray's origin is not hit.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) {
			return RaycastAll(new Ray(origin, direction), maxDistance);
		}
		static RaycastHit[] RaycastAll(Ray ray, float maxDistance) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach(Collider c in colliders()) {
				Bounds b = c.bounds;
				float d;
				if(b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) continue;
				Vector3 p = ray.GetPoint(d);
				hits.Add(new RaycastHit { collider = c, point = p, distance = d, normal = faceNormal(b, p) });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// The outward normal of the box face nearest the point.
		static Vector3 faceNormal(Bounds b, Vector3 p) {
			Vector3 d = p - b.center, e = b.extents;
			float x = Mathf.Abs(d.x) - e.x, y = Mathf.Abs(d.y) - e.y, z = Mathf.Abs(d.z) - e.z;
			if(x >= y && x >= z) return new Vector3(Mathf.Sign(d.x), 0f, 0f);
			if(y >= z) return new Vector3(0f, Mathf.Sign(d.y), 0f);
			return new Vector3(0f, 0f, Mathf.Sign(d.z));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return colliders().FindAll(c => (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
	}
}

// Stand-in for UnityEngine.Camera: Camera.main, and plain perspective projection from the transform, fieldOfView and the screen size (origin bottom left).
using System;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach(GameObject go in Scene.objects) {
					if(go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach(Component c in go.components) if(c is Camera && !c.destroyed && ((Camera)c).enabled) return (Camera)c;
				}
				return null;
			}
		}

		float tanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		static float aspect { get { return (float)Screen.width / Screen.height; } }

		// The ray starts on the near plane and goes through the screen point.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 d = new Vector3((2f * position.x / Screen.width - 1f) * tanHalf * aspect, (2f * position.y / Screen.height - 1f) * tanHalf, 1f);
			Transform t = transform;
			return new Ray(t.position + t.rotation * (d * nearClipPlane), t.rotation * d);
		}
		// z is the distance in front of the camera, in world units.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((v.x / (v.z * tanHalf * aspect) + 1f) * 0.5f * Screen.width, (v.y / (v.z * tanHalf) + 1f) * 0.5f * Screen.height, v.z);
		}
	}
}

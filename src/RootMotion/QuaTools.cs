using UnityEngine;

namespace RootMotion {
	public static class QuaTools {

		// Create an around-axis rotation that rotates 'fromDirection' to 'toDirection'
		public static Quaternion FromToAroundAxis(Vector3 fromDirection, Vector3 toDirection, Vector3 axis) {
			Quaternion rotation = Quaternion.FromToRotation(fromDirection, toDirection);
			
			float angle = 0f;
			Vector3 resultAxis = Vector3.zero;
			rotation.ToAngleAxis(out angle, out resultAxis);

			// ToAngleAxis may return the axis pointing opposite to 'axis'; a negative dot means
			// the same turn is a negative angle around 'axis'.
			float dot = Vector3.Dot(resultAxis, axis);
			if (dot < 0f) angle = -angle;

			return Quaternion.AngleAxis(angle, axis);
		}

		// Gets the conversion from local space to world space
		public static Quaternion GetAxisConvert(Quaternion localSpace, Quaternion rotation) {
			// Equals Inverse(rotation) * localSpace, since (A⁻¹B)⁻¹ = B⁻¹A.
			return Quaternion.Inverse(Quaternion.Inverse(localSpace) * rotation);
		}

		// Gets converted rotation from local space to world space
		public static Quaternion ConvertAxis(Quaternion rotation, Quaternion axisConvert) {
			return rotation * axisConvert;
		}
	}

}

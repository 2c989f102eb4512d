// The game's spline helpers: WrapValue folds a spline parameter into start..end by an animation WrapMode.
using UnityEngine;

namespace SplineUtilities {
	public static class SplineUtils {
		// Loop repeats, PingPong goes back and forth, every other mode (Once, Clamp, ClampForever, Default) clamps.
		public static float WrapValue(float v, float start, float end, WrapMode m) {
			if(m == WrapMode.Loop) return start + Mathf.Repeat(v - start, end - start);
			if(m == WrapMode.PingPong) return start + Mathf.PingPong(v - start, end - start);
			return Mathf.Clamp(v, start, end);
		}
	}
}

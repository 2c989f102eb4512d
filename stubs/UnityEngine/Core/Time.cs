// Stand-in for UnityEngine.Time: the clocks the Host advances frame by frame.
namespace UnityEngine {
	public static class Time {
		internal static float scaledTime, unscaled, fixedStep = 0.02f, scale = 1f, delta, unscaledDelta, levelLoadTime;
		internal static bool inFixedStep;

		public static float time { get { return scaledTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedStep : delta; } }
		public static float unscaledTime { get { return unscaled; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		public static int frameCount { get; internal set; }

		internal static void reset() {
			scaledTime = unscaled = delta = unscaledDelta = levelLoadTime = 0f;
			fixedStep = 0.02f; scale = 1f; frameCount = 0; inFixedStep = false;
		}
	}
}

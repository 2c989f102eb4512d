// Stand-ins for UnityEngine.RenderSettings, LightmapSettings and LightProbes: scene settings kept as set.
namespace UnityEngine {
	public static class RenderSettings {
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
	}

	public static class LightmapSettings {
		public static LightProbes lightProbes;
	}

	public class LightProbes : Object { }
}

// Stand-ins for UnityEngine.Light and Projector: they keep what the scripts set, nothing lit.
namespace UnityEngine {
	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Projector : Behaviour {
		public Material material = new Material();
	}
}

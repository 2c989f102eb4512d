// Stand-in for UnityEngine.Renderer and Camera (placeholder, being written).
namespace UnityEngine {
	public class Renderer : Component { }
	public class Camera : Behaviour { }
}

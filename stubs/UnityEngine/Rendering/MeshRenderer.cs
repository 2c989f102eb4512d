// Stand-ins for UnityEngine.MeshRenderer and SkinnedMeshRenderer: renderers that keep what the scripts set.
namespace UnityEngine {
	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
	}
}

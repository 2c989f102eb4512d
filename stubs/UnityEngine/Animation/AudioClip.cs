// Stand-in for UnityEngine.AudioClip: a blank placeholder sound named after its file; every clip lasts one second.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get { return 1f; } }
	}
}

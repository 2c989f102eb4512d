// Stand-in for UnityEngine.AudioListener: plain; only enabled.
namespace UnityEngine {
	public class AudioListener : Behaviour { }
}

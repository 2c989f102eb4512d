// Stand-in for UnityEngine.AudioReverbFilter: plain; only enabled.
namespace UnityEngine {
	public class AudioReverbFilter : Behaviour { }
}

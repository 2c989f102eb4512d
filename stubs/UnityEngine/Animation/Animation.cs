// Stand-in for UnityEngine.Animation (legacy): Play keeps the name of the clip last played; nothing moves.
namespace UnityEngine {
	public class Animation : Behaviour {
		internal string playing;
		public bool Play(string animation) { playing = animation; return true; }
	}
}

// Stand-in for UnityEngine.Animation (legacy): Play starts nothing; nothing moves.
namespace UnityEngine {
	public class Animation : Behaviour {
		public bool Play(string animation) { return true; }
	}
}

// Stand-in for UnityEngine.EventSystems.EventSystem: the current one is the last enabled; no pointer raycasts, so the pointer is over no UI.
namespace UnityEngine.EventSystems {
	public class EventSystem : UIBehaviour {
		public static EventSystem current;

		void OnEnable() { current = this; }
		void OnDisable() { if(current == this) current = null; }

		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}

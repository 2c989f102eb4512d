// Stand-in for UnityEngine.UI.Shadow and Outline: plain components; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Shadow : UIBehaviour {
	}

	public class Outline : Shadow {
	}
}

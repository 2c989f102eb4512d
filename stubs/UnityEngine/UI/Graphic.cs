// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element's colour; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		public Color color = Color.white;
	}

	public abstract class MaskableGraphic : Graphic {
	}
}

// Stand-in for UnityEngine.UI.Scrollbar: a plain control.
namespace UnityEngine.UI {
	public class Scrollbar : Selectable {
	}
}

// Stand-in for UnityEngine.UI.Scrollbar: a plain control.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Scrollbar : Selectable {
	}
}

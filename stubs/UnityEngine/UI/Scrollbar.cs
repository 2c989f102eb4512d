// Stand-in for UnityEngine.UI.Scrollbar: value and size (0..1), with onValueChanged sent when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Scrollbar : Selectable {
	}
}

// Stand-in for UnityEngine.UI.Button: its onClick event, invoked by a click (in tests: onClick.Invoke()).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

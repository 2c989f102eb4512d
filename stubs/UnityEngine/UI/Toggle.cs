// Stand-in for UnityEngine.UI.Toggle: isOn, with onValueChanged sent when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Toggle : Selectable {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool _isOn = true;
		public bool isOn {
			get { return _isOn; }
			set { if(_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
		}
	}
}

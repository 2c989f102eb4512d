// Stand-in for UnityEngine.UI.Scrollbar: value and size (0..1), with onValueChanged sent when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Scrollbar : Selectable {
		[Serializable] public class ScrollEvent : UnityEvent<float> { }

		public ScrollEvent onValueChanged = new ScrollEvent();
		float _value, _size = 0.2f;
		public float size { get { return _size; } set { _size = Mathf.Clamp01(value); } }
		public float value {
			get { return _value; }
			set {
				float v = Mathf.Clamp01(value);
				if(v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}

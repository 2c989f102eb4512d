// Stand-in for UnityEngine.UI.Slider: value kept in minValue..maxValue (whole if wholeNumbers), with onValueChanged sent when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		float _minValue, _maxValue = 1f, _value;
		bool _wholeNumbers;

		// In a view, set maxValue and wholeNumbers before value: these keep the value in range without sending the event.
		public float maxValue { get { return _maxValue; } set { _maxValue = value; _value = clamp(_value); } }
		public bool wholeNumbers { get { return _wholeNumbers; } set { _wholeNumbers = value; _value = clamp(_value); } }
		public float value {
			get { return _value; }
			set {
				float v = clamp(value);
				if(v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}

		float clamp(float v) {
			v = Mathf.Clamp(v, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
			return _wholeNumbers ? Mathf.RoundToInt(v) : v;
		}
	}
}

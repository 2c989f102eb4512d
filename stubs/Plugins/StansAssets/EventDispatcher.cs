// Stand-in for Stan's Assets' UnionAssets.FLE event dispatcher: listeners by event name, parameterless handlers.
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE {
	public delegate void EventHandlerFunction();

	public class EventDispatcher : MonoBehaviour {
		Dictionary<string, EventHandlerFunction> listeners = new Dictionary<string, EventHandlerFunction>();

		public void addEventListener(string eventName, EventHandlerFunction handler) { listeners[eventName] = get(eventName) + handler; }
		public void removeEventListener(string eventName, EventHandlerFunction handler) { listeners[eventName] = get(eventName) - handler; }
		public void dispatch(string eventName) {
			EventHandlerFunction h = get(eventName);
			if(h != null) h();
		}
		EventHandlerFunction get(string eventName) {
			EventHandlerFunction h;
			listeners.TryGetValue(eventName, out h);
			return h;
		}
	}
}

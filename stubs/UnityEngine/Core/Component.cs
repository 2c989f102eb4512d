// Stand-in for UnityEngine.Component and Behaviour: what every component reaches through its GameObject.
using System;

namespace UnityEngine {
	/// <summary>
	/// Forwards each member of a component to the GameObject in _gameObject. Behaviour keeps its
	/// own enabled flag, and calls OnEnable or OnDisable on a change only once awoken is set and
	/// its object is in the scene and active in the hierarchy.
	/// </summary>
	public class Component : Object {
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject._transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		// Unity 4 shortcuts
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string method) { _gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { _gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { _gameObject.SendMessage(method, options); }
		public void BroadcastMessage(string method) { _gameObject.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _gameObject.BroadcastMessage(method, value, options); }
	}

	public class Behaviour : Component {
		[NonSerialized] internal bool awoken;
		bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set {
				if(_enabled == value) return;
				_enabled = value;
				if(!awoken || _gameObject == null || !_gameObject.inScene || !_gameObject.activeInHierarchy) return;
				Messages.call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }
	}
}

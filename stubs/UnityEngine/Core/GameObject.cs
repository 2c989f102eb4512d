// Stand-in for UnityEngine.GameObject: components, tags, activity, lookup and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Keeps a game object's components in a list, with its Transform also in _transform.
	/// AddComponent first adds any missing required components, then attaches the new one and runs
	/// Scene.awake on it. Lookups skip destroyed components, and the children variants walk the
	/// Transform tree. Find by plain name and the tag searches scan Scene.objects for active,
	/// undestroyed objects.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform _transform;
		[NonSerialized] internal bool inScene;
		[NonSerialized] internal bool keep;
		[NonSerialized] bool _active = true;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform)) { }
		public GameObject(string name, params Type[] types) {
			this.name = name;
			inScene = !Scene.loadingAsset;
			if(inScene) Scene.objects.Add(this);
			Type tr = Array.Find(types, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			AddComponent(tr);
			foreach(Type t in types) if(!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy {
			get { return _active && (_transform == null || _transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if(_active == value) return;
			Scene.changeActivity(this, () => _active = value);
		}

		// Unity 4 shortcuts
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) {
			Type t = Scene.findType(className);
			if(t == null) { Debug.LogError("AddComponent: no class named " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type) {
			foreach(RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			if(c is MonoBehaviour) Cloner.fillNulls(c);
			attach(c);
			Scene.awake(c);
			return c;
		}
		internal void attach(Component c) {
			c._gameObject = this;
			components.Add(c);
			if(c is Transform) _transform = (Transform)c;
		}

		public Component GetComponent(Type type) {
			foreach(Component c in components) if(!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return cast<T>(collect(typeof(T), false, false)); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) {
			List<Component> l = collect(type, true, false);
			return l.Count > 0 ? l[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return cast<T>(collect(typeof(T), true, includeInactive)); }
		public T GetComponentInParent<T>() {
			for(Transform t = _transform; t != null; t = t.parent) {
				if(!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if(c != null) return (T)(object)c;
			}
			return default(T);
		}

		List<Component> collect(Type type, bool children, bool includeInactive) {
			List<Component> l = new List<Component>();
			collectInto(l, type, children, includeInactive, true);
			return l;
		}
		void collectInto(List<Component> l, Type type, bool children, bool includeInactive, bool top) {
			if(children && !includeInactive && !activeInHierarchy) return;
			foreach(Component c in components) if(!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			if(children) foreach(Transform ch in _transform.children) ch.gameObject.collectInto(l, type, true, includeInactive, false);
		}
		static T[] cast<T>(List<Component> l) { T[] a = new T[l.Count]; for(int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) {
			Messages.send(this, method, value, options, value != null);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			// The options argument is ignored and every object is sent DontRequireReceiver, so a
			// broadcast nobody receives logs nothing, where Unity logs a no-receiver error under
			// RequireReceiver.
			foreach(Component c in collect(typeof(Transform), true, false)) Messages.send(c.gameObject, method, value, SendMessageOptions.DontRequireReceiver, value != null);
		}

		public static GameObject Find(string name) {
			if(name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach(GameObject go in Scene.objects) {
					if(go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
					Transform t = go.transform.Find(parts[1]);
					if(t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Scene.objects.Find(go => !go.destroyed && go.name == name && go.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			return Scene.objects.Find(go => !go.destroyed && go.tag == tag && go.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Scene.objects.FindAll(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}

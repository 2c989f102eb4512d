// Stand-in for UnityEngine.Object: the base of every engine object; a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Numbers each object from a static counter for its hash code, and treats a destroyed object
	/// as null in ==, != and the bool conversion. The find methods scan active objects in
	/// Scene.objects.
	/// </summary>
	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] int id = ++lastId;
		static int lastId;
		[NonSerialized] string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool isNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if(isNull(a) || isNull(b)) return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !isNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if(!isNull(obj)) Scene.destroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if(!isNull(obj)) Scene.destroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if(go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Cloner.instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.instantiate(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach(GameObject go in Scene.objects.ToArray()) {
				if(!go.activeInHierarchy) continue;
				if(type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach(Component c in go.components) {
					if(!type.IsInstanceOfType(c)) continue;
					found.Add(c);
				}
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}
	}
}

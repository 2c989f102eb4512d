// Stand-in for Unity's message dispatch: finds a script's message method by name, of any visibility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Finds a message method by name on the script's type and its bases below MonoBehaviour,
	/// caching the result per type and name, and calls it with no argument or one. send reaches one
	/// object's scripts; broadcast reaches every enabled script in the scene.
	/// </summary>
	internal static class Messages {
		static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo find(Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo m;
			if(cache.TryGetValue(key, out m)) return m;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach(MethodInfo mi in t.GetMethods(all))
					if(mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			cache[key] = m;
			return m;
		}

		// Calls a message on one component; a coroutine method starts as a coroutine. Returns false if it has none.
		internal static bool call(Component c, string name, object arg = null, bool hasArg = false) {
			MethodInfo m = find(c.GetType(), name);
			if(m == null) return false;
			object[] args;
			if(m.GetParameters().Length == 0) args = new object[0];
			else if(hasArg) args = new object[] { arg };
			else {
				Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ". Calling function " + name + " with no parameters but the function requires 1.");
				return true;
			}
			try {
				object r = m.Invoke(m.IsStatic ? null : c, args);
				if(r is IEnumerator && c is MonoBehaviour) Coroutines.start((MonoBehaviour)c, (IEnumerator)r, null);
			}
			catch(TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch(ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void send(GameObject go, string method, object value, SendMessageOptions options, bool hasValue) {
			if(!go.activeInHierarchy) return;
			bool received = false;
			foreach(Component c in go.components.ToArray())
				if(c is MonoBehaviour && !c.destroyed) received |= call(c, method, value, hasValue);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// Sends a lifecycle message to every active, enabled script in the scene.
		internal static void broadcast(string name, object arg = null, bool hasArg = false, bool started = false) {
			foreach(MonoBehaviour b in Scene.behaviours())
				if(b.isActiveAndEnabled && !b.destroyed && (!started || Scene.hasStarted(b))) call(b, name, arg, hasArg);
		}
	}
}

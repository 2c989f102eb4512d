// Stand-in for UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T> with runtime and persistent (view-bound) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A listener bound in the view, as Unity's inspector binds one: a method by name on the target's scripts, with an optional argument.
	[Serializable]
	public class PersistentCall {
		public GameObject target;
		public string method;
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase {
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		// Calls each bound method; one with a parameter gets the argument converted to its type, or else the event's own argument.
		protected void invokePersistent(object eventArg, bool hasEventArg) {
			foreach(PersistentCall p in persistentCalls.ToArray()) {
				if(p.target == null) continue;
				foreach(Component c in p.target.GetComponents<MonoBehaviour>()) {
					MethodInfo m = Messages.find(c.GetType(), p.method);
					if(m == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					object arg = ps.Length == 0 ? null : p.argument != null ? convert(p.argument, ps[0].ParameterType) : hasEventArg ? eventArg : null;
					Messages.call(c, p.method, arg, true);
				}
			}
		}

		static object convert(string s, Type t) {
			if(t.IsEnum) return Enum.Parse(t, s);
			if(t == typeof(string)) return s;
			return Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		[NonSerialized] List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() {
			invokePersistent(null, false);
			foreach(UnityAction a in calls.ToArray()) a();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		[NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) {
			invokePersistent(arg0, true);
			foreach(UnityAction<T0> a in calls.ToArray()) a(arg0);
		}
	}
}

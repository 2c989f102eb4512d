// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke, run by the Host's frames.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Passes coroutine and Invoke requests to Coroutines and Invokes; a coroutine started by name
	/// is found through Messages.find and may take one argument.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Messages.find(GetType(), methodName);
			if(m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			return Coroutines.start(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.stop(this, methodName); }

		public void Invoke(string methodName, float time) { Invokes.add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.cancel(this, methodName); }
	}
}

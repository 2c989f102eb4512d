// Stand-in for Unity's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Runs coroutines as stacks of enumerators. start pushes the routine and steps it at once. A
	/// yielded enumerator is pushed and run until it ends, and any other yielded value is kept as
	/// the wait. The Host calls resume once per phase to step those whose wait is over, and resume
	/// marks done any whose owner is destroyed or inactive. Invokes keeps timed calls made by name.
	/// </summary>
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Something a coroutine can wait on besides the yield instructions (WWW, requests).
	internal interface IWait { bool ready(); }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator routine;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal float resumeAt;
	}

	internal static class Coroutines {
		internal static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, string method) {
			Coroutine c = new Coroutine { owner = owner, method = method, routine = routine };
			if(routine == null) { c.done = true; return c; }
			if(!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Push(routine);
			running.Add(c);
			step(c);
			return c;
		}

		internal static void stop(MonoBehaviour owner, string method) {
			foreach(Coroutine c in running) if(c.owner == (object)owner && (method == null || c.method == method)) c.done = true;
		}
		internal static void stopAll(GameObject go) {
			foreach(Coroutine c in running) if(c.owner.gameObject == (object)go) c.done = true;
		}

		static void step(Coroutine c) {
			while(!c.done) {
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch(Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
				if(c.done) return;
				if(!more) {
					if(c.stack.Count > 0) c.stack.Pop();
					if(c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = top.Current;
				if(y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				if(y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		// Resumes the coroutines whose wait is of the given phase and is over.
		internal static void resume(Func<Coroutine, bool> phase) {
			foreach(Coroutine c in running.ToArray()) {
				if(c.done) continue;
				if(c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if(!phase(c)) continue;
				step(c);
			}
			running.RemoveAll(c => c.done);
		}
		internal static bool updatePhase(Coroutine c) {
			object y = c.wait;
			if(y is WaitForEndOfFrame || y is WaitForFixedUpdate) return false;
			if(y is WaitForSeconds) return Time.time >= c.resumeAt;
			if(y is Coroutine) return ((Coroutine)y).done;
			if(y is IWait) return ((IWait)y).ready();
			return true;
		}
	}

	internal static class Invokes {
		class Call { public MonoBehaviour owner; public string method; public float at; public float rate; public bool done; }
		static List<Call> calls = new List<Call>();
		internal static void reset() { calls.Clear(); }

		internal static void add(MonoBehaviour owner, string method, float time, float rate) {
			calls.Add(new Call { owner = owner, method = method, at = Time.time + time, rate = rate });
		}
		internal static void cancel(MonoBehaviour owner, string method) {
			foreach(Call c in calls) if(c.owner == (object)owner && (method == null || c.method == method)) c.done = true;
		}
		internal static void run() {
			foreach(Call c in calls.ToArray()) {
				if(c.done || c.owner.destroyed) { c.done = true; continue; }
				if(Time.time < c.at) continue;
				if(c.rate < 0f) c.done = true; else c.at += Math.Max(c.rate, 0.0001f);
				if(c.owner.gameObject.activeInHierarchy) Messages.call(c.owner, c.method);
			}
			calls.RemoveAll(c => c.done);
		}
	}
}

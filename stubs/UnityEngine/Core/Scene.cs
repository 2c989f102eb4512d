// Stand-in for Unity's scene: the live objects, their lifecycle messages, destruction and level loading.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Scene {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool loadingAsset;
		static int building;
		static List<Component> deferred = new List<Component>();
		static List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		class Pending { public Object obj; public float at; }
		static List<Pending> pendingDestroy = new List<Pending>();
		internal static int pendingLevel = -1;

		internal static void reset() {
			foreach(GameObject go in objects.ToArray()) if(!go.destroyed && go.transform.parent == null) destroyNow(go);
			objects.Clear(); deferred.Clear(); toStart.Clear(); started.Clear(); pendingDestroy.Clear();
			Coroutines.running.Clear(); Invokes.reset();
			building = 0; pendingLevel = -1;
		}

		internal static List<MonoBehaviour> behaviours() {
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach(GameObject go in objects.ToArray()) {
				if(go.destroyed || !go.activeInHierarchy) continue;
				foreach(Component c in go.components) if(c is MonoBehaviour && !c.destroyed) l.Add((MonoBehaviour)c);
			}
			return l;
		}

		internal static void awake(Component c) {
			if(!c.gameObject.inScene) return;
			if(building > 0) { deferred.Add(c); return; }
			if(c.gameObject.activeInHierarchy) doAwake(c);
		}
		static void doAwake(Component c) {
			Behaviour b = c as Behaviour;
			if(b == null || b.awoken || b.destroyed) return;
			b.awoken = true;
			Messages.call(b, "Awake");
			if(b.destroyed) return;
			if(b.enabled && b.gameObject.activeInHierarchy) Messages.call(b, "OnEnable");
			if(b is MonoBehaviour) toStart.Add((MonoBehaviour)b);
		}

		// Runs the action as a scene load does: Awake and OnEnable come once every object it made is in place.
		internal static void build(Action make) {
			building++;
			try { make(); }
			finally { building--; }
			if(building > 0) return;
			Component[] list = deferred.ToArray();
			deferred.Clear();
			foreach(Component c in list) if(!c.destroyed && c.gameObject.activeInHierarchy) doAwake(c);
		}

		internal static void runStarts() {
			while(true) {
				MonoBehaviour[] list = toStart.FindAll(b => !b.destroyed && b.isActiveAndEnabled).ToArray();
				if(list.Length == 0) return;
				foreach(MonoBehaviour b in list) {
					toStart.Remove(b);
					started.Add(b);
					Messages.call(b, "Start");
				}
			}
		}
		internal static bool hasStarted(MonoBehaviour b) { return started.Contains(b); }

		static void subtree(Transform t, List<GameObject> into) {
			into.Add(t.gameObject);
			foreach(Transform ch in t.children.ToArray()) subtree(ch, into);
		}

		// Applies a change that may alter which objects are active, sending OnEnable/OnDisable as they change.
		internal static void changeActivity(GameObject root, Action change) {
			List<GameObject> gos = new List<GameObject>();
			subtree(root.transform, gos);
			List<bool> was = gos.ConvertAll(g => g.activeInHierarchy);
			change();
			if(!root.inScene || building > 0) return;
			for(int i = 0; i < gos.Count; i++) {
				GameObject go = gos[i];
				bool now = go.activeInHierarchy;
				if(now == was[i]) continue;
				foreach(Component c in go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if(b == null || b.destroyed) continue;
					if(now) {
						if(!b.awoken) doAwake(b);
						else if(b.enabled) Messages.call(b, "OnEnable");
					}
					else if(b.awoken && b.enabled) Messages.call(b, "OnDisable");
				}
				if(!now) Coroutines.stopAll(go);
			}
		}

		internal static void destroyLater(Object obj, float t) {
			pendingDestroy.Add(new Pending { obj = obj, at = Time.time + t });
		}
		internal static void runDestroys() {
			foreach(Pending p in pendingDestroy.ToArray()) {
				if(p.at > Time.time) continue;
				pendingDestroy.Remove(p);
				if(!p.obj.destroyed) destroyNow(p.obj);
			}
		}

		internal static void destroyNow(Object obj) {
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			// Destroying a Transform here destroys its whole GameObject, unlike Unity, which
			// refuses to destroy a Transform, logs an error and leaves the object in place.
			if(comp is Transform) { go = comp.gameObject; comp = null; }
			if(go != null) {
				if(go.destroyed) return;
				List<GameObject> gos = new List<GameObject>();
				subtree(go.transform, gos);
				foreach(GameObject g in gos) foreach(Component c in g.components.ToArray()) retire(c);
				foreach(GameObject g in gos) { g.destroyed = true; objects.Remove(g); }
				if(go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			if(comp != null) {
				retire(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}
		static void retire(Component c) {
			if(c.destroyed) return;
			Behaviour b = c as Behaviour;
			if(b != null && b.awoken && c.gameObject.inScene) {
				if(b.enabled && c.gameObject.activeInHierarchy) Messages.call(b, "OnDisable");
				Messages.call(b, "OnDestroy");
			}
			if(c is MonoBehaviour) { Coroutines.stop((MonoBehaviour)c, null); Invokes.cancel((MonoBehaviour)c, null); }
			c.destroyed = true;
			toStart.Remove(c as MonoBehaviour);
		}

		internal static void loadLevel(int index) {
			pendingLevel = -1;
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed && go.transform.parent == null && !go.keep) destroyNow(go);
			Action make;
			if(!Host.scenes.TryGetValue(index, out make)) {
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Application.loadedLevel = index;
			Time.levelLoadTime = Time.time;
			build(make);
			Messages.broadcast("OnLevelWasLoaded", index, true);
		}

		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type findType(string name) {
			Type found;
			if(types.TryGetValue(name, out found)) return found;
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if(a.IsDynamic) continue;
				Type t = a.GetType(name);
				if(t != null) { found = t; break; }
			}
			if(found == null)
				foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					if(a.IsDynamic) continue;
					Type[] ts;
					try { ts = a.GetTypes(); } catch(ReflectionTypeLoadException) { continue; }
					found = Array.Find(ts, t => t.Name == name && typeof(Component).IsAssignableFrom(t));
					if(found != null) break;
				}
			types[name] = found;
			return found;
		}
	}
}

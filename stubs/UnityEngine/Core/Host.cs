// The host's side of the stand-in engine, used by example/ and tests/ only: scenes, frames and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Host {
		// Scene builders by level index, for Application.LoadLevel.
		public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		public static bool quitRequested;
		public static List<string> log { get { return Debug.lines; } }
		public static List<Exception> exceptions { get { return Debug.exceptions; } }
		static float fixedAccumulator;

		// Empties the scene, the clocks, input and the scene table, and sets the scripts' static fields back to their
		// start values, as a new run of the app; the prefs start empty in a new data folder unless keepData.
		public static void Reset(bool keepData = false) {
			Scene.reset();
			resetStatics();
			Time.reset();
			Input.reset();
			PlayerPrefs.forget();
			Resources.forget();
			scenes.Clear();
			Debug.lines.Clear();
			Debug.exceptions.Clear();
			Application.loadedLevel = 0;
			fixedAccumulator = 0f;
			quitRequested = false;
			if(!keepData) Application.dataPath = Path.Combine(Path.GetTempPath(), "unity-game-" + Guid.NewGuid().ToString("N"));
		}

		// The scripts' static fields as they were before any script ran, taken when their assembly loads.
		static Dictionary<FieldInfo, Func<object>> startValues = new Dictionary<FieldInfo, Func<object>>();
		static Host() {
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies()) remember(a);
			AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => remember(e.LoadedAssembly);
		}
		static void remember(Assembly a) {
			bool engine = a == typeof(Host).Assembly;
			if(!engine && (a.GetName().Name.EndsWith(".Tests") || !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine"))) return;
			foreach(Type t in a.GetTypes()) {
				if(t.ContainsGenericParameters || engine && t.Namespace != "UnityEngine.Cloud.Analytics") continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(f.IsLiteral || f.IsInitOnly) continue;
					object v = f.GetValue(null);
					startValues[f] = v is ICollection ? () => Activator.CreateInstance(v.GetType()) : () => v;
				}
			}
		}
		static void resetStatics() {
			foreach(KeyValuePair<FieldInfo, Func<object>> p in startValues) p.Key.SetValue(null, p.Value());
		}

		// Loads a level at once, as the engine does for the first scene.
		public static void LoadLevel(int index) { Scene.loadLevel(index); }

		// Makes objects as a scene load does: their Awake and OnEnable run once the action has set them up.
		public static void Build(Action make) { Scene.build(make); }

		// One frame of the given length: Starts, fixed steps, Update, coroutines, LateUpdate, end of frame, destroys, level load.
		public static void Frame(float seconds = 1f / 60f) {
			Time.unscaledDelta = seconds;
			Time.unscaled += seconds;
			Time.delta = seconds * Time.scale;
			Time.scaledTime += Time.delta;
			Time.frameCount++;
			Scene.runStarts();
			fixedAccumulator += Time.delta;
			while(fixedAccumulator >= Time.fixedStep - 1e-6f) {
				fixedAccumulator -= Time.fixedStep;
				Time.inFixedStep = true;
				Messages.broadcast("FixedUpdate", started: true);
				Physics.simulate(Time.fixedStep);
				Coroutines.resume(c => c.wait is WaitForFixedUpdate);
				Time.inFixedStep = false;
			}
			Scene.runStarts();
			Messages.broadcast("Update", started: true);
			Invokes.run();
			Coroutines.resume(Coroutines.updatePhase);
			Messages.broadcast("LateUpdate", started: true);
			Coroutines.resume(c => c.wait is WaitForEndOfFrame);
			Scene.runDestroys();
			Input.endFrame();
			if(Scene.pendingLevel >= 0) Scene.loadLevel(Scene.pendingLevel);
		}

		// Frames of the given step until that much unscaled time has passed.
		public static void Run(float seconds, float step = 1f / 60f) {
			for(float t = 0f; t < seconds - 1e-5f && !quitRequested; t += step) Frame(step);
		}

		public static void Quit() {
			Messages.broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			quitRequested = true;
		}
		public static void Pause(bool paused) { Messages.broadcast("OnApplicationPause", paused, true); }

		public static void SetMouse(Vector3 position, bool held) { Input.mouse = position; Input.mouseHeld = held; }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
		public static void SetButton(string name, bool held) { if(held) Input.held.Add(name); else Input.held.Remove(name); }
		public static void SetAcceleration(Vector3 tilt) { Input.tilt = tilt; }
	}
}

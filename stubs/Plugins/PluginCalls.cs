// Stand-in for the plugins' native side: a hidden object kept across scenes that answers their calls on a later frame, as the SDKs do; a Host.Reset ends it like an app restart.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCalls : MonoBehaviour {
	class Call { public Action act; public int frame; public float at; }
	static PluginCalls current;
	List<Call> calls = new List<Call>();

	// Runs the action in a following frame, once that many seconds of unscaled time have passed.
	internal static void later(Action act, float seconds = 0f) {
		if(current == null) {
			GameObject go = new GameObject("PluginCalls");
			DontDestroyOnLoad(go);
			current = go.AddComponent<PluginCalls>();
		}
		current.calls.Add(new Call { act = act, frame = Time.frameCount, at = Time.unscaledTime + seconds });
	}

	void Update() {
		foreach(Call c in calls.ToArray()) {
			if(c.frame >= Time.frameCount || Time.unscaledTime < c.at) continue;
			calls.Remove(c);
			c.act();
		}
	}
}

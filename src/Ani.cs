// The game's tween helper: Penner easings, and the one animator that tweens transforms over frames on unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Called with the tweened transform once its tween reaches the end; a tween that is replaced,
/// stopped or whose transform is destroyed never calls it.
/// </summary>
public delegate void AnimCallback(Transform t);

public class Ani : MonoBehaviour {
	public enum Easing { Linear, QuadEaseIn, QuadEaseOut, QuadEaseInOut, CircEaseIn, CircEaseOut, ElasticEaseOut }

	// What a tween drives; a new tween replaces a running one on the same transform and channel (both moves share one).
	enum Kind { Move, LocalMove, Scale, Rotate }

	/// <summary>
	/// One running tween; from and fromRot are read from the transform when it is added, so a tween
	/// that replaces another starts from wherever the old one left off.
	/// </summary>
	class Tween {
		public Transform t;
		public Kind kind;
		public Easing e;
		public float start, duration;
		public Vector3 from, to;
		public Quaternion fromRot, toRot;
		public AnimCallback cb;
	}

	/// <summary>
	/// The single animator made by getAnimator.
	/// </summary>
	static Ani obj;
	List<Tween> tweens = new List<Tween>();

	// The animator lives on an object of its own, made on first use and kept across level loads.
	public static Ani getAnimator() {
		if(obj == null) {
			GameObject go = new GameObject("Ani");
			DontDestroyOnLoad(go);
			obj = go.AddComponent<Ani>();
		}
		return obj;
	}

	/// <summary>
	/// Drops every tween without calling its callback; transforms stay where the last frame put
	/// them.
	/// </summary>
	public void stopAll() {
		tweens.Clear();
	}

	public void move(Transform t, Vector3 to, float duration, Easing e, string msg = "", AnimCallback cb = null) {
		add(t, Kind.Move, to, Quaternion.identity, duration, e, cb);
	}

	public void localMove(Transform t, Vector3 toLocal, float duration, Easing e) {
		add(t, Kind.LocalMove, toLocal, Quaternion.identity, duration, e, null);
	}

	public void scale(Transform t, Vector3 to, float duration, Easing e, AnimCallback cb = null) {
		add(t, Kind.Scale, to, Quaternion.identity, duration, e, cb);
	}

	public void rotate(Transform t, Vector3 toEuler, float duration, Easing e, AnimCallback cb, object x) {
		add(t, Kind.Rotate, Vector3.zero, Quaternion.Euler(toEuler), duration, e, cb);
	}

	public void rotateQuaternion(Transform t, Quaternion to, float duration, Easing e, AnimCallback cb) {
		add(t, Kind.Rotate, Vector3.zero, to, duration, e, cb);
	}

	/// <summary>
	/// Move and LocalMove share one channel, while Scale and Rotate each have their own. For
	/// example, a localMove removes a running move on the same transform, but a scale leaves it
	/// running.
	/// </summary>
	static bool sameChannel(Kind a, Kind b) {
		return a == b || (a != Kind.Scale && a != Kind.Rotate && b != Kind.Scale && b != Kind.Rotate);
	}

	/// <summary>
	/// A replaced tween is removed silently, and its callback is lost.
	/// </summary>
	void add(Transform t, Kind kind, Vector3 to, Quaternion toRot, float duration, Easing e, AnimCallback cb) {
		tweens.RemoveAll(w => w.t == t && sameChannel(w.kind, kind));
		Tween n = new Tween();
		n.t = t; n.kind = kind; n.e = e; n.duration = duration; n.to = to; n.toRot = toRot; n.cb = cb;
		n.start = Time.unscaledTime;
		// For a rotation this holds the scale, but Rotate only reads fromRot, which is the world
		// rotation.
		n.from = kind == Kind.Move ? t.position : kind == Kind.LocalMove ? t.localPosition : t.localScale;
		n.fromRot = t.rotation;
		tweens.Add(n);
	}

	// Unscaled time, because UI tweens (IcoTextUI in popups) run while the game is paused at timeScale 0.
	void Update() {
		// Iterates over a snapshot because callbacks may add or remove tweens. The Contains check
		// skips a tween that an earlier callback in the same frame removed.
		foreach(Tween w in tweens.ToArray()) {
			if(!tweens.Contains(w)) continue;
			if(w.t == null) { tweens.Remove(w); continue; }
			float time = Time.unscaledTime - w.start;
			bool done = time >= w.duration;
			// Finished tweens snap exactly to the target. Example with QuadEaseOut over 0.5 s,
			// 0.25 s in: t becomes 0.5, and -(0.5)(0.5-2) = 0.75 of the way.
			float k = done ? 1f : ease(w.e, time, 0f, 1f, w.duration);
			Vector3 v = done ? w.to : w.from + (w.to - w.from) * k;
			switch(w.kind) {
				case Kind.Move: w.t.position = v; break;
				case Kind.LocalMove: w.t.localPosition = v; break;
				case Kind.Scale: w.t.localScale = v; break;
				case Kind.Rotate: w.t.rotation = done ? w.toRot : Quaternion.Slerp(w.fromRot, w.toRot, k); break;
			}
			if(!done) continue;
			// The tween is removed before its callback runs, so the callback can start a new tween
			// on the same transform without that tween being removed here.
			tweens.Remove(w);
			if(w.cb != null) w.cb(w.t);
		}
	}

	/// <summary>
	/// The name must match an Easing member exactly; Enum.Parse throws otherwise.
	/// </summary>
	public static float easingByString(string name, float t, float b, float c, float d) {
		return ease((Easing)Enum.Parse(typeof(Easing), name), t, b, c, d);
	}

	static float ease(Easing e, float t, float b, float c, float d) {
		// This also covers a zero duration, which returns the end value rather than dividing by
		// zero.
		if(t >= d) return b + c;
		switch(e) {
			case Easing.QuadEaseIn: return QuadEaseIn(t, b, c, d);
			case Easing.QuadEaseOut: return QuadEaseOut(t, b, c, d);
			case Easing.QuadEaseInOut: return QuadEaseInOut(t, b, c, d);
			case Easing.CircEaseIn: return CircEaseIn(t, b, c, d);
			case Easing.CircEaseOut: return CircEaseOut(t, b, c, d);
			case Easing.ElasticEaseOut: return ElasticEaseOut(t, b, c, d);
			default: return Linear(t, b, c, d);
		}
	}

	// Penner's easings: t is the time since the start, b the start value, c the change, d the duration.
	public static float Linear(float t, float b, float c, float d) {
		return c * t / d + b;
	}

	public static float QuadEaseIn(float t, float b, float c, float d) {
		t /= d;
		return c * t * t + b;
	}

	public static float QuadEaseOut(float t, float b, float c, float d) {
		t /= d;
		return -c * t * (t - 2f) + b;
	}

	public static float QuadEaseInOut(float t, float b, float c, float d) {
		// Time is measured in half-durations. With d = 1 and t = 0.75, t becomes 1.5 and then 0.5,
		// giving -c/2·(0.5·(-1.5) - 1) = 0.875c.
		t /= d / 2f;
		if(t < 1f) return c / 2f * t * t + b;
		t -= 1f;
		return -c / 2f * (t * (t - 2f) - 1f) + b;
	}

	public static float CircEaseIn(float t, float b, float c, float d) {
		t /= d;
		return -c * (Mathf.Sqrt(1f - t * t) - 1f) + b;
	}

	public static float CircEaseOut(float t, float b, float c, float d) {
		t = t / d - 1f;
		return c * Mathf.Sqrt(1f - t * t) + b;
	}

	public static float ElasticEaseOut(float t, float b, float c, float d) {
		t /= d;
		if(t >= 1f) return b + c;
		// The period is 0.3 of the duration and s is a quarter of it, so at t = 0 the sine is -1
		// and the result starts at b. The curve then overshoots b + c and settles back onto it.
		float p = d * 0.3f, s = p / 4f;
		return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
	}
}

// The game's spline: a Catmull-Rom curve through its SplineNode children in order, parameterised 0..1 by length along it.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour {
	// Samples per segment for the length table.
	const int steps = 16;

	List<SplineNode> nodes = new List<SplineNode>();
	List<Vector3> points = new List<Vector3>();
	float[] table = new float[1];
	float length;

	public float Length { get { refresh(); return length; } }

	public Vector3 GetPositionOnSpline(float p) {
		refresh();
		int i; float t;
		locate(p, out i, out t);
		return position(i, t);
	}

	// Faces along the curve, with the up of the nodes' rotations blended between the two nodes.
	public Quaternion GetOrientationOnSpline(float p) {
		refresh();
		int i; float t;
		locate(p, out i, out t);
		Quaternion r = Quaternion.Slerp(nodes[i].Rotation, nodes[i + 1].Rotation, t);
		float[] w = weights(t, true);
		Vector3 tangent = Vector3.zero;
		for(int k = 0; k < 4; k++) tangent += point(i - 1 + k) * w[k];
		return tangent == Vector3.zero ? r : Quaternion.LookRotation(tangent, r * Vector3.up);
	}

	public float GetCustomValueOnSpline(float p) {
		refresh();
		int i; float t;
		locate(p, out i, out t);
		float[] w = weights(t, false);
		float v = 0f;
		for(int k = 0; k < 4; k++) v += value(i - 1 + k) * w[k];
		return v;
	}

	// Scans start..end by step, then each iteration rescans the best point's neighbourhood at a quarter of the step.
	public float GetClosestPointParam(Vector3 pos, int iterations, float start, float end, float step) {
		refresh();
		float best = start, bestDist = float.MaxValue;
		System.Action<float> check = p => {
			p = Mathf.Clamp(p, start, end);
			int i; float t;
			locate(p, out i, out t);
			float d = (position(i, t) - pos).sqrMagnitude;
			if(d < bestDist) { bestDist = d; best = p; }
		};
		for(float p = start; p < end + step; p += step) check(p);
		for(int n = 0; n < iterations; n++) {
			float from = best - step, to = best + step;
			step /= 4f;
			for(float p = from; p <= to; p += step) check(p);
		}
		return best;
	}

	// Gathers the nodes and rebuilds the length table when a node was added, removed or moved.
	void refresh() {
		nodes.Clear();
		foreach(Transform c in transform) {
			SplineNode s = c.GetComponent<SplineNode>();
			if(s != null) nodes.Add(s);
		}
		bool same = nodes.Count == points.Count;
		for(int i = 0; same && i < nodes.Count; i++) same = nodes[i].Position == points[i];
		if(same) return;
		points = nodes.ConvertAll(s => s.Position);
		int segments = nodes.Count - 1;
		table = new float[segments * steps + 1];
		Vector3 last = points[0];
		for(int j = 1; j < table.Length; j++) {
			Vector3 v = position((j - 1) / steps, (float)((j - 1) % steps + 1) / steps);
			table[j] = table[j - 1] + (v - last).magnitude;
			last = v;
		}
		length = table[table.Length - 1];
		for(int i = 0; i < nodes.Count; i++) {
			nodes[i].spline = this;
			nodes[i].posInSpline = length > 0f ? table[i * steps] / length : 0f;
			nodes[i].length = i < segments ? table[(i + 1) * steps] - table[i * steps] : 0f;
		}
	}

	// Turns a parameter (clamped to 0..1) into a segment and the curve's own parameter inside it.
	void locate(float p, out int i, out float t) {
		float d = Mathf.Clamp01(p) * length;
		int lo = 0, hi = table.Length - 1;
		while(hi - lo > 1) {
			int mid = (lo + hi) / 2;
			if(table[mid] <= d) lo = mid; else hi = mid;
		}
		float span = table[hi] - table[lo];
		float u = (lo + (span > 0f ? (d - table[lo]) / span : 0f)) / steps;
		i = Mathf.Min((int)u, nodes.Count - 2);
		t = u - i;
	}

	Vector3 position(int i, float t) {
		float[] w = weights(t, false);
		Vector3 v = Vector3.zero;
		for(int k = 0; k < 4; k++) v += point(i - 1 + k) * w[k];
		return v;
	}

	// The ends are continued by mirroring the neighbouring node, so the curve starts and ends on the end nodes.
	Vector3 point(int k) {
		int n = points.Count;
		if(k < 0) return 2f * points[0] - points[1];
		if(k >= n) return 2f * points[n - 1] - points[n - 2];
		return points[k];
	}

	float value(int k) {
		int n = nodes.Count;
		if(k < 0) return 2f * nodes[0].customValue - nodes[1].customValue;
		if(k >= n) return 2f * nodes[n - 1].customValue - nodes[n - 2].customValue;
		return nodes[k].customValue;
	}

	// Uniform Catmull-Rom weights of the four control points around a segment, or of their derivative.
	static float[] weights(float t, bool derivative) {
		float t2 = t * t, t3 = t2 * t;
		if(derivative) return new float[] {
			0.5f * (-1f + 4f * t - 3f * t2), 0.5f * (-10f * t + 9f * t2), 0.5f * (1f + 8f * t - 9f * t2), 0.5f * (-2f * t + 3f * t2) };
		return new float[] {
			0.5f * (-t + 2f * t2 - t3), 0.5f * (2f - 5f * t2 + 3f * t3), 0.5f * (t + 4f * t2 - 3f * t3), 0.5f * (-t2 + t3) };
	}
}

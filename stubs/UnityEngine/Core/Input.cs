// Stand-in for UnityEngine.Input: what the Host sets (mouse, touches, buttons, tilt), read by the scripts per frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input {
		internal static Vector3 mouse;
		internal static bool mouseHeld, mouseWas;
		internal static Touch[] touches = new Touch[0];
		internal static HashSet<string> held = new HashSet<string>(), was = new HashSet<string>();
		internal static Vector3 tilt;

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWas; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWas; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetButtonDown(string name) { return held.Contains(name) && !was.Contains(name); }
		public static bool GetButtonUp(string name) { return !held.Contains(name) && was.Contains(name); }
		public static Vector3 acceleration { get { return tilt; } }

		// Called by the Host after each frame: what was held becomes the last frame's state.
		internal static void endFrame() {
			mouseWas = mouseHeld;
			was = new HashSet<string>(held);
		}
		internal static void reset() {
			mouse = tilt = Vector3.zero; mouseHeld = mouseWas = false;
			touches = new Touch[0]; held.Clear(); was.Clear();
		}
	}
}

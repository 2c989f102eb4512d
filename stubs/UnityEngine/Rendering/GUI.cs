// Stand-ins for UnityEngine.GUI, GUIStyle and TextAnchor (immediate-mode GUI): styles keep what is set, nothing drawn.
namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI {
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}

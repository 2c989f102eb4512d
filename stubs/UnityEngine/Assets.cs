// Stand-ins for Unity's assets: text is real, art and sound are blank placeholders named after their file.
namespace UnityEngine {
	public class TextAsset : Object {
		public string text;
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}
	public class Texture : Object {
		public int width = 1, height = 1;
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object {
		internal static Sprite blank() { return new Sprite(); }
	}
	public class Material : Object { }
}

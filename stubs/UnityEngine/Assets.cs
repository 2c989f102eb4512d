// Stand-in for Unity's TextAsset: the text of a file in Resources/ (art is in Rendering/, sound in Animation/).
namespace UnityEngine {
	public class TextAsset : Object {
		public string text;
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}
}

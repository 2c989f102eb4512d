// Stand-ins for Unity's text and sound assets (art is in Rendering/): text is real, sound a blank placeholder named after its file.
namespace UnityEngine {
	public class TextAsset : Object {
		public string text;
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}
	public class AudioClip : Object { }
}

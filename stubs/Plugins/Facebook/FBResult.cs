// Stand-in for the Facebook SDK 6 FBResult: the answer's text, or an error.
namespace Facebook {
	public class FBResult {
		public string Text { get; private set; }
		public string Error { get; private set; }
		public FBResult(string text, string error = null) { Text = text; Error = error; }
	}
}

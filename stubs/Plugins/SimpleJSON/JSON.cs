// Stand-in for SimpleJSON's JSON.Parse: the parsing is System.Text.Json's.
using System.Text.Json;

namespace SimpleJSON {
	public static class JSON {
		public static JSONNode Parse(string text) { return JSONNode.wrap(JsonDocument.Parse(text).RootElement); }
	}
}

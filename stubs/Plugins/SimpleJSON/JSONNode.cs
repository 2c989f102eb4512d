// Stand-in for SimpleJSON's JSONNode: a read-only view of a parsed value; a missing key or a JSON null gives a node that equals null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON {
	public class JSONNode {
		internal JsonElement e;

		internal static JSONNode wrap(JsonElement e) {
			JSONNode n = e.ValueKind == JsonValueKind.Array ? new JSONArray() : new JSONNode();
			n.e = e;
			return n;
		}
		bool missing { get { return e.ValueKind == JsonValueKind.Undefined || e.ValueKind == JsonValueKind.Null; } }

		public JSONNode this[string key] {
			get {
				JsonElement v = default(JsonElement);
				if(e.ValueKind == JsonValueKind.Object) e.TryGetProperty(key, out v);
				return wrap(v);
			}
		}
		public JSONNode this[int index] {
			get { return wrap(e.ValueKind == JsonValueKind.Array && index >= 0 && index < e.GetArrayLength() ? e[index] : default(JsonElement)); }
		}

		public string Value {
			get {
				switch(e.ValueKind) {
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Number: case JsonValueKind.True: case JsonValueKind.False: return e.GetRawText();
					default: return "";
				}
			}
		}
		public int AsInt {
			get {
				double d;
				double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
				return (int)d;
			}
		}
		public JSONArray AsArray { get { return this as JSONArray; } }

		public static explicit operator string(JSONNode n) { return n == null ? null : n.Value; }
		public static bool operator ==(JSONNode a, object b) {
			if(b == null) return (object)a == null || a.missing;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return e.ValueKind == JsonValueKind.Undefined ? "" : e.GetRawText(); }
	}
}

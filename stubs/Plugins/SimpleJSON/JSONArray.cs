// Stand-in for SimpleJSON's JSONArray: a JSON array's node, indexed through JSONNode.
namespace SimpleJSON {
	public class JSONArray : JSONNode {
		public int Count { get { return e.GetArrayLength(); } }
	}
}

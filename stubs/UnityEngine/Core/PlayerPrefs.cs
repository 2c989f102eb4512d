// Stand-in for UnityEngine.PlayerPrefs: kept in one JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Loads the prefs from PlayerPrefs.json the first time any is read or set, storing each entry
	/// as a type tag and a value, and writes the whole dictionary back only on Save; forget drops
	/// the loaded copy.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> prefs {
			get {
				if(values != null) return values;
				values = new Dictionary<string, object>();
				if(!File.Exists(file)) return values;
				foreach(JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) {
					JsonElement v = p.Value.GetProperty("v");
					switch(p.Value.GetProperty("t").GetString()) {
						case "int": values[p.Name] = v.GetInt32(); break;
						case "float": values[p.Name] = v.GetSingle(); break;
						default: values[p.Name] = v.GetString(); break;
					}
				}
				return values;
			}
		}
		internal static void forget() { values = null; }

		static T get<T>(string key, T def) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key) { return get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return get(key, defaultValue); }
		public static float GetFloat(string key) { return get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return get(key, defaultValue); }
		public static string GetString(string key) { return get(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, defaultValue); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }

		public static void Save() {
			Dictionary<string, object> o = new Dictionary<string, object>();
			foreach(KeyValuePair<string, object> p in prefs)
				o[p.Key] = new Dictionary<string, object> { { "t", p.Value is int ? "int" : p.Value is float ? "float" : "string" }, { "v", p.Value } };
			File.WriteAllText(file, JsonSerializer.Serialize(o));
		}
	}
}

// Stand-in for Unity's prefab assets: builds a GameObject, kept out of the scene, from the JSON of shared/DESIGN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	internal static class Prefabs {
		const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

		internal static GameObject load(string json, string name) {
			bool was = Scene.loadingAsset;
			Scene.loadingAsset = true;
			try {
				List<KeyValuePair<Component, JsonElement>> fill = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = make(JsonDocument.Parse(json).RootElement, null, fill);
				foreach(KeyValuePair<Component, JsonElement> p in fill)
					foreach(JsonProperty f in p.Value.EnumerateObject())
						if(f.Name != "type") set(p.Key, f.Name, f.Value, root);
				return root;
			}
			finally { Scene.loadingAsset = was; }
		}

		// Builds one object of a prefab (or of an asset bundle's scene) with its children; fields are set afterwards.
		internal static GameObject make(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fill) {
			List<JsonElement> comps = new List<JsonElement>();
			JsonElement v;
			if(e.TryGetProperty("components", out v)) comps.AddRange(v.EnumerateArray());
			Type tr = typeof(Transform);
			foreach(JsonElement c in comps) {
				Type t = Scene.findType(c.GetProperty("type").GetString());
				if(t != null && typeof(Transform).IsAssignableFrom(t)) tr = t;
			}
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", tr);
			if(e.TryGetProperty("tag", out v) && v.GetString().Length > 0) go.tag = v.GetString();
			if(e.TryGetProperty("active", out v) && !v.GetBoolean()) go.SetActive(false);
			if(parent != null) go.transform.SetParent(parent, false);
			foreach(JsonElement c in comps) {
				string typeName = c.GetProperty("type").GetString();
				Type t = Scene.findType(typeName);
				if(t == null) throw new Exception("Prefab: no component type " + typeName);
				Component comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
				fill.Add(new KeyValuePair<Component, JsonElement>(comp, c));
			}
			if(e.TryGetProperty("children", out v))
				foreach(JsonElement ch in v.EnumerateArray()) make(ch, go.transform, fill);
			return go;
		}

		internal static void set(object target, string member, JsonElement value, GameObject root) {
			for(Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(member, members | BindingFlags.DeclaredOnly);
				if(f != null) { f.SetValue(target, convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(member, members | BindingFlags.DeclaredOnly);
				if(p != null && p.CanWrite) { p.SetValue(target, convert(value, p.PropertyType, root)); return; }
			}
			throw new Exception("Prefab: " + target.GetType().Name + " has no field " + member);
		}

		static object convert(JsonElement v, Type t, GameObject root) {
			if(v.ValueKind == JsonValueKind.Null) return null;
			if(t == typeof(string)) return v.GetString();
			if(t == typeof(bool)) return v.GetBoolean();
			if(t.IsEnum) return Enum.Parse(t, v.GetString());
			if(t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
			if(typeof(Object).IsAssignableFrom(t)) {
				string s = v.GetString();
				if(s.StartsWith("res:")) return Resources.Load(s.Substring(4), t);
				Transform found = s.Length == 0 || s == "." ? root.transform : root.transform.Find(s);
				if(found == null) throw new Exception("Prefab: no object at path " + s);
				return t == typeof(GameObject) ? (object)found.gameObject : found.GetComponent(t);
			}
			if(v.ValueKind == JsonValueKind.Array) {
				List<JsonElement> items = new List<JsonElement>(v.EnumerateArray());
				if(t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) {
					Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					Array a = Array.CreateInstance(et, items.Count);
					for(int i = 0; i < items.Count; i++) a.SetValue(convert(items[i], et, root), i);
					if(t.IsArray) return a;
					IList l = (IList)Activator.CreateInstance(t);
					foreach(object o in a) l.Add(o);
					return l;
				}
				// a struct such as Vector3 or Color, its fields in order
				object s = Activator.CreateInstance(t);
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				for(int i = 0; i < items.Count && i < fs.Length; i++) fs[i].SetValue(s, convert(items[i], fs[i].FieldType, root));
				return s;
			}
			object obj = Activator.CreateInstance(t, true);
			foreach(JsonProperty p in v.EnumerateObject()) set(obj, p.Name, p.Value, root);
			return obj;
		}
	}
}

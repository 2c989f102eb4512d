// Stand-in for Unity's Instantiate: a deep copy of a hierarchy whose inner references point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Cloner {
		const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if(original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if(source == null) return copyAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = null;
			Scene.build(() => {
				copy = copyTree(source.transform, null, map).gameObject;
				foreach(KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if(p.Key is Component) copyFields(p.Key, p.Value, map);
				copy.name = source.name + "(Clone)";
				if(position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			});
			return (Object)map[original];
		}

		static Transform copyTree(Transform src, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(src.gameObject.name, src.GetType());
			GameObject s = src.gameObject;
			map[s] = go;
			go.tag = s.tag; go.isStatic = s.isStatic;
			if(!s.activeSelf) go.SetActive(false);
			Transform t = go.transform;
			map[src] = t;
			if(parent != null) { t.parent_ = parent; parent.children.Add(t); }
			foreach(Component c in s.components) {
				if(c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.attach(n);
				map[c] = n;
				Scene.awake(n);
			}
			foreach(Transform ch in src.children) copyTree(ch, t, map);
			return t;
		}

		static Object copyAsset(Object original) {
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			copyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Unity copies what it serializes: every engine field, and a script's public or [SerializeField] fields.
		internal static void copyFields(object from, object to, Dictionary<object, object> map) {
			for(Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach(FieldInfo f in t.GetFields(fields)) {
					if((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
					if(!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if(!engine && !serializable(f.FieldType)) continue;
					f.SetValue(to, cloneValue(f.GetValue(from), map, 0));
				}
			}
		}

		// Unity's serializer leaves no serialized field of a script null: strings are empty, arrays and lists
		// empty, serializable classes made (to its depth limit of 7).
		internal static void fillNulls(object o, int depth = 0) {
			for(Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(fields)) {
					Type ft = f.FieldType;
					if((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || f.GetValue(o) != null) continue;
					if(!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || !serializable(ft) || typeof(Object).IsAssignableFrom(ft)) continue;
					bool plain = !ft.IsArray && !(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) && ft != typeof(string);
					if(plain && depth >= 7) continue;
					object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft, true);
					f.SetValue(o, v);
					if(plain) fillNulls(v, depth + 1);
				}
		}

		static bool serializable(Type t) {
			// Any struct passes this check, and so do nested arrays or lists such as List<int[]>.
			// Unity's serializer takes a custom struct only if it is [Serializable], and it skips
			// nested arrays and lists.
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if(typeof(Object).IsAssignableFrom(t)) return true;
			if(t.IsArray) return t.GetArrayRank() == 1 && serializable(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
			// Dictionary<,> carries [Serializable], so a script's public dictionary passes here
			// and its entries are copied into the clone. Unity's serializer does not serialize
			// dictionaries.
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object cloneValue(object v, Dictionary<object, object> map, int depth) {
			if(v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if(v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if(v.GetType().IsValueType) return v;
			if(depth > 10) return null;
			if(v is Array) {
				Array a = (Array)v;
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for(int i = 0; i < a.Length; i++) n.SetValue(cloneValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if(v is IList || v is IDictionary) {
				object n = Activator.CreateInstance(v.GetType());
				if(v is IList) foreach(object e in (IList)v) ((IList)n).Add(cloneValue(e, map, depth + 1));
				else foreach(DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[e.Key] = cloneValue(e.Value, map, depth + 1);
				return n;
			}
			if(v is Delegate) return v;
			if(map.TryGetValue(v, out mapped)) return mapped;
			object copy = Activator.CreateInstance(v.GetType(), true);
			map[v] = copy;
			copyFields(v, copy, map);
			return copy;
		}
	}
}

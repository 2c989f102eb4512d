// Stand-in for UnityEngine.Resources: reads Resources/<path>.<ext> beside the program (formats in shared/DESIGN.md).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void forget() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) {
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			if(!Directory.Exists(dir)) return null;
			foreach(string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) {
				Object o = loadFile(file, type);
				if(o != null) return o;
			}
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object {
			List<T> found = new List<T>();
			string dir = Path.Combine(folder, path);
			List<string> files = new List<string>();
			if(Directory.Exists(dir)) files.AddRange(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach(string f in files) { T o = loadFile(f, typeof(T)) as T; if(o != null) found.Add(o); }
			return found.ToArray();
		}

		internal static Object loadFile(string file, Type type) {
			string key = file + "|" + type.FullName;
			Object o;
			if(cache.TryGetValue(key, out o) && o != null) return o;
			o = build(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), type);
			if(o != null) cache[key] = o;
			return o;
		}

		// Builds an asset of the given type from a file's name (without extension), extension and content; null if it is not of that type.
		internal static Object build(string name, string ext, byte[] content, Type type) {
			Object o;
			switch(ext.ToLowerInvariant()) {
				case ".prefab": o = Prefabs.load(text(content), name); break;
				case ".txt": case ".xml": case ".json": case ".bytes": o = new TextAsset(text(content)); break;
				// Audio files give an empty AudioClip whatever their content, unlike Unity, which
				// decodes the sound.
				case ".wav": case ".mp3": case ".ogg": o = new AudioClip(); break;
				case ".mat": o = new Material(); break;
				// Any other extension gives a blank Sprite or a 1×1 Texture2D without reading the
				// file's pixels, unlike Unity, which imports the image.
				default: o = type == typeof(Sprite) ? (Object)Sprite.blank() : new Texture2D(1, 1); break;
			}
			if(o is GameObject && typeof(Component).IsAssignableFrom(type)) o = ((GameObject)o).GetComponent(type);
			if(o == null || !type.IsInstanceOfType(o)) return null;
			o.name = name;
			return o;
		}
		static string text(byte[] content) { return new StreamReader(new MemoryStream(content)).ReadToEnd(); }
	}
}

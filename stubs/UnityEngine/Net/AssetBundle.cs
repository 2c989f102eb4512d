// Stand-in for UnityEngine.AssetBundle: a zip of files in the Resources formats, read from what a WWW downloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class AssetBundle : Object {
		// Entries by file name without extension: (extension, content) for each file of that name.
		Dictionary<string, List<KeyValuePair<string, byte[]>>> files = new Dictionary<string, List<KeyValuePair<string, byte[]>>>();
		Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static AssetBundle read(string url, byte[] bytes) {
			AssetBundle b = new AssetBundle { name = url };
			try {
				using(ZipArchive zip = new ZipArchive(new MemoryStream(bytes))) {
					foreach(ZipArchiveEntry e in zip.Entries) {
						if(e.Name.Length == 0) continue;
						MemoryStream m = new MemoryStream();
						using(Stream s = e.Open()) s.CopyTo(m);
						string key = Path.GetFileNameWithoutExtension(e.Name);
						if(!b.files.ContainsKey(key)) b.files[key] = new List<KeyValuePair<string, byte[]>>();
						b.files[key].Add(new KeyValuePair<string, byte[]>(Path.GetExtension(e.Name), m.ToArray()));
					}
				}
			}
			catch(InvalidDataException) {
				Debug.LogError("The asset bundle '" + url + "' can't be loaded: it is not a zip.");
				return null;
			}
			return b;
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) {
			if(destroyed) { Debug.LogError("The asset bundle has been unloaded: can't load " + name); return null; }
			string key = name + "|" + type.FullName;
			Object o;
			if(loaded.TryGetValue(key, out o) && o != null) return o;
			List<KeyValuePair<string, byte[]>> list;
			if(!files.TryGetValue(name, out list)) return null;
			foreach(KeyValuePair<string, byte[]> f in list) {
				o = Resources.build(name, f.Key, f.Value, type);
				if(o != null) { loaded[key] = o; return o; }
			}
			return null;
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { asset = Load(name, type) }; }

		// The bundle itself becomes == null; with true, the assets loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects) {
			if(unloadAllLoadedObjects) foreach(Object o in loaded.Values) DestroyImmediate(o);
			loaded.Clear();
			destroyed = true;
		}
	}

	// Stand-in for UnityEngine.AssetBundleRequest: the asset is loaded at once, so the request is always done.
	public class AssetBundleRequest : YieldInstruction, IWait {
		public Object asset { get; internal set; }
		bool IWait.ready() { return true; }
	}
}

// Stand-in for UnityEngine.Caching: the bundles WWW.LoadFromCacheOrDownload keeps in persistentDataPath/Bundles.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class Caching {
		internal static string folder { get { return Path.Combine(Application.persistentDataPath, "Bundles"); } }
		internal static string file(string url, int version) {
			return Path.Combine(folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "_" + version);
		}

		public static bool IsVersionCached(string url, int version) { return File.Exists(file(url, version)); }
		/// <summary>
		/// Returns true; Unity's returns false when the cache is in use.
		/// </summary>
		public static bool CleanCache() {
			if(Directory.Exists(folder)) Directory.Delete(folder, true);
			return true;
		}
	}
}

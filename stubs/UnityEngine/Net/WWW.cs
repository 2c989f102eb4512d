// Stand-in for UnityEngine.WWW: a real HTTP request (GET, or POST of a WWWForm) started at once; a coroutine yielding it resumes with the reply.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : IWait {
		string url;
		Task task;
		byte[] body;
		string failure;
		string cacheFile;
		AssetBundle bundle;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) : this(url, form, null) { }
		WWW(string url, WWWForm form, string cacheFile) {
			this.url = url;
			this.cacheFile = cacheFile;
			task = fetch(form);
		}
		WWW(string url, byte[] cached) { this.url = url; body = cached; task = Task.CompletedTask; }

		async Task fetch(WWWForm form) {
			try {
				HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if(form != null) {
					req.Content = new ByteArrayContent(form.data);
					foreach(var h in form.headers) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using(HttpResponseMessage res = await Http.client.SendAsync(req).ConfigureAwait(false)) {
					byte[] b = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if((int)res.StatusCode >= 400) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
					else if(cacheFile != null) { Directory.CreateDirectory(Path.GetDirectoryName(cacheFile)); File.WriteAllBytes(cacheFile, b); }
					body = b;
				}
			}
			catch(Exception e) { failure = e.Message; }
		}

		// The coroutine scheduler's wait: blocks until the reply is in (bounded by the client's timeout).
		bool IWait.ready() { task.Wait(); return true; }

		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// Takes the size from a PNG header; the pixels are not kept.
		public void LoadImageIntoTexture(Texture2D tex) {
			byte[] b = bytes;
			if(b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return;
			tex.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
			tex.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
		}

		public AssetBundle assetBundle {
			get {
				if((object)bundle == null && isDone && failure == null) bundle = AssetBundle.read(url, bytes);
				return bundle;
			}
		}

		// Bundles kept per url and version under persistentDataPath/Bundles; a cached one is not downloaded again.
		public static WWW LoadFromCacheOrDownload(string url, int version) {
			string file = Caching.file(url, version);
			return File.Exists(file) ? new WWW(url, File.ReadAllBytes(file)) : new WWW(url, null, file);
		}
	}
}

// Stand-in for the engine's web transport: one shared HttpClient whose proxy follows HTTP_PROXY/HTTPS_PROXY/NO_PROXY as they are at each request.
using System;
using System.Net;
using System.Net.Http;

namespace UnityEngine {
	internal static class Http {
		internal static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { Proxy = new EnvProxy(), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };

		// Read per request, so a test may start the server on a free port and point the proxy variable at it later.
		class EnvProxy : IWebProxy {
			public ICredentials Credentials { get; set; }
			public Uri GetProxy(Uri uri) {
				string p = env(uri.Scheme == "https" ? "https_proxy" : "http_proxy") ?? env("all_proxy");
				if(string.IsNullOrEmpty(p) || bypassed(uri.Host)) return null;
				return new Uri(p.Contains("://") ? p : "http://" + p);
			}
			public bool IsBypassed(Uri uri) { return GetProxy(uri) == null; }
			static bool bypassed(string host) {
				foreach(string n in (env("no_proxy") ?? "").Split(',')) {
					string d = n.Trim().TrimStart('*');
					if(d.Length > 0 && (host == d.TrimStart('.') || host.EndsWith(d.StartsWith(".") ? d : "." + d))) return true;
				}
				return false;
			}
			static string env(string name) { return Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant()); }
		}
	}
}

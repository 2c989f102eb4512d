// Stand-in for the engine's web transport: one shared HttpClient whose proxy follows HTTP_PROXY/HTTPS_PROXY as they are at each request.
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
				string p = env(uri.Scheme == "https" ? "HTTPS_PROXY" : "HTTP_PROXY");
				return string.IsNullOrEmpty(p) ? null : new Uri(p.Contains("://") ? p : "http://" + p);
			}
			public bool IsBypassed(Uri uri) { return GetProxy(uri) == null; }
			// The upper-case name, which the tests and README set, wins over a lower-case one the machine may have.
			static string env(string name) { return Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToLowerInvariant()); }
		}
	}
}

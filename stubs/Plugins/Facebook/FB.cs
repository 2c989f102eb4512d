// Stand-in for the Facebook SDK 6 FB class: sign-in of a stand-in user set by FB_USER_ID and FB_USER_NAME (no id: login is cancelled); answers come on a later frame.
using System;
using System.Text.Json;
using UnityEngine;

namespace Facebook {
	public static class FB {
		static bool initialized;
		static string user, userName;

		public static bool IsInitialized { get { return initialized; } }
		public static bool IsLoggedIn { get { return IsInitialized && user != null; } }
		public static string UserId { get { return IsLoggedIn ? user : ""; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
			PluginCalls.later(() => { initialized = true; onInitComplete(); });
		}
		public static void ActivateApp() { }

		public static void Login(string scope, FacebookDelegate callback) {
			PluginCalls.later(() => {
				user = Environment.GetEnvironmentVariable("FB_USER_ID");
				if(user == "") user = null;
				userName = Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "";
				callback(new FBResult(JsonSerializer.Serialize(user == null ? (object)new { cancelled = true } : new { user_id = user })));
			});
		}

		// Answers the profile query from the stand-in user (friends come from the game server, so none here) and takes a photo post.
		public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData = null) {
			string path = query.TrimStart('/').Split('?')[0];
			PluginCalls.later(() => {
				if(IsLoggedIn && method == HttpMethod.GET && path == "me")
					callback(new FBResult(JsonSerializer.Serialize(new { id = user, name = userName, friends = new { data = new object[0] } })));
				else if(IsLoggedIn && method == HttpMethod.POST && path == "me/photos")
					callback(new FBResult(JsonSerializer.Serialize(new { id = Guid.NewGuid().ToString("N") })));
				else callback(new FBResult("", IsLoggedIn ? "unsupported request " + method + " " + query : "not logged in"));
			});
		}
	}
}

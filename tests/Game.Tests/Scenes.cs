// Builds the few objects the tests' jobs need, as the game's scenes hold them, and the game server stand-in.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Scenes {
	// No test reaches past this machine: the game's requests go to a closed loopback port unless a test starts the server.
	[ModuleInitializer]
	internal static void offline() { proxy("http://127.0.0.1:1"); }
	static void proxy(string url) {
		Environment.SetEnvironmentVariable("HTTP_PROXY", url);
		Environment.SetEnvironmentVariable("HTTPS_PROXY", url);
	}

	// A new run of the app with the start's scenes (scene 0 with the level loader, the splash) registered.
	public static void start(bool keepData = false) {
		Host.Reset(keepData);
		Program.registerScenes();
	}

	// The canvas the scripts find by its Menu tag, with the scene's DB.
	public static GameObject canvas() {
		GameObject c = new GameObject("Canvas", typeof(RectTransform));
		c.tag = "Menu";
		c.AddComponent<DB>();
		return c;
	}

	// The game server on a free loopback port, the game pointed at it through HTTP_PROXY (and HTTPS_PROXY, which it refuses).
	public static GameServer server() {
		GameServer s = new GameServer();
		s.start(0);
		proxy("http://127.0.0.1:" + s.port);
		return s;
	}
}

// Stand-in for UnityEngine.Application, Screen and SystemInfo: level loading, the data folder, the screen.
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		internal static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
		public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } }

		// As in Unity, the level loads at the end of the current frame.
		public static void LoadLevel(int index) { Scene.pendingLevel = index; }
		public static void Quit() { Host.Quit(); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen {
		public static int width = 1024, height = 768;
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}
}

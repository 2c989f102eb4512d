// The start: plays the engine's part. Registers scene 0 (the level loader, and the canvas tagged Menu
// that carries the scene's DB, which the scripts look up by that tag) and the splash scene on the index
// after the last level (level n is scene n), loads scene 0, runs a few seconds of frames, then quits so
// PlayerPrefs are written.
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		registerScenes();
		Host.LoadLevel(0);
		Host.Run(5f);
		Host.Quit();
	}

	public static void registerScenes() {
		int splash = GlobalVariables.totalLevelCount + 1;
		Host.scenes[0] = () => {
			LoadLevel loader = new GameObject("LoadLevel").AddComponent<LoadLevel>();
			loader.prefub = new GameObject("Level");
			loader.splashIndex = splash;
			GameObject canvas = new GameObject("Canvas");
			canvas.tag = "Menu";
			canvas.AddComponent<DB>();
		};
		Host.scenes[splash] = () => new GameObject("Splash").AddComponent<SplashScene>();
	}
}

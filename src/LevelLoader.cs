// Moves between scenes: the menu is scene 0 and level n is scene n (1..GlobalVariables.totalLevelCount); a level whose bundle isn't loaded yet is downloaded first. One object kept across scenes.
using UnityEngine;

public class LevelLoader : MonoBehaviour {

	/// <summary>
	/// Keeps the checkpoint, so the level restarts from it.
	/// </summary>
	public void reload() {
		load(Application.loadedLevel);
	}

	/// <summary>
	/// After the last level, the menu.
	/// </summary>
	public void nextLevel() {
		if (Application.loadedLevel >= GlobalVariables.totalLevelCount)
			loadMenu();
		else
			loadLevelProgress(Application.loadedLevel + 1);
	}

	public void loadMenu() {
		instantLoadMenu();
	}

	/// <summary>
	/// Level by its number in the game's progress; without its bundle the level loads once the
	/// bundle is downloaded (and not at all if that fails).
	/// </summary>
	public void loadLevelProgress(int level) {
		eraseCheckpoint(false);
		AssetBundleManager bundles = UberMind.instance.assetBundleManager;
		if (bundles.isCanLoadLevel(level))
			load(level);
		else
			bundles.preloadAndLoad(delegate { load(level); }, level);
	}

	public static void instantLoadMenu() {
		eraseCheckpoint(false);
		load(0);
	}

	/// <summary>
	/// Drops the checkpoint kept across loads, so the next load starts the level from its
	/// beginning; instant destroys it at once rather than at the end of the frame.
	/// </summary>
	public static void eraseCheckpoint(bool instant) {
		foreach (CheckpointInstantController c in FindObjectsOfType<CheckpointInstantController>()) {
			if (c.active) {
				if (instant)
					DestroyImmediate(c.gameObject);
				else
					Destroy(c.gameObject);
			}
		}
		CheckpointInstantController.globalTriggerToActivate = null;
	}

	/// <summary>
	/// The player's counters (deaths, jumps, crystals...) are saved first, since the scene's DB
	/// goes with the scene.
	/// </summary>
	static void load(int scene) {
		if (DB.obj != null)
			DB.obj.savePlayerInfo(false);
		Application.LoadLevel(scene);
	}

	public static LevelLoader obj {
		get {
			if (iAm == null) {
				GameObject go = new GameObject("LevelLoader");
				DontDestroyOnLoad(go);
				iAm = go.AddComponent<LevelLoader>();
			}
			return iAm;
		}
	}

	static LevelLoader iAm;
}

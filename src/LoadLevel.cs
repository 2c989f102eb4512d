/*
 * Scene entry point. A first entry goes to the splash scene, and an intro video scene is loaded
 * when needed. Otherwise it initialises UberMind, reads the quality level and builds the level,
 * either from an asset bundle through UberMind's bundleLoaded callback or directly from a prefab.
 * Low-res variants are used at quality 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadLevel : MonoBehaviour {
	public GameObject prefub;
	public GameObject prefubLowRes;
	public string prefubName = string.Empty;
	public string prefubLowResName = string.Empty;
	public BundleName bundleName;
	public int videoIndex;
	public int splashIndex;
	
	public static bool firshEntry = true;
	
	private List<GameObject> objs;
	
	void Start () {
		if(firshEntry) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.LoadLevel(splashIndex);
            return;
        }
		
		if(videoIndex > 0) {
			bool playVideo = false;
			// Scene 0 plays its video only while no level is completed; other scenes play theirs
			// until it is recorded as watched.
			if(Application.loadedLevel == 0 && DB.getLevelCompletedCount() == 0) {
				playVideo = true;
			}
			else if(Application.loadedLevel != 0 && !DB.isVideoWatched(videoIndex)) {
				playVideo = true;
			}
			
			if(playVideo) {
				Application.LoadLevel(videoIndex);
				return;
			}
		}
		
		UberMind.init();
		GlobalVariables.quality = DB.getQualityLevel();
		Debug.Log(GlobalVariables.quality);
		
		GameObject obj = prefub;
		// The bundle path needs both a prefab name and a bundle. The chosen name is handed to
		// UberMind before getBundle is called with bundleLoaded as the callback.
		if(prefubName.Length > 0 && bundleName != BundleName.None) {
			//entry point for getting prefab from bundle
			if(GlobalVariables.quality == 1 && prefubLowResName.Length > 0) {
				prefubName = prefubLowResName;
			}
			UberMind.instance.prefubName = prefubName;
			Debug.Log("TRY TO LOAD BUNDLE FROM LOCAL");
			UberMind.instance.assetBundleManager.getBundle(new BundleLoadedCallback(UberMind.instance.bundleLoaded), bundleName);
		}
		else {
			if(GlobalVariables.quality == 1 && prefubLowRes != null) {
				obj = prefubLowRes;
			}

			UberMind.instance.createLevel(obj);
		}
	}
}

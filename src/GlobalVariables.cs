/*
 * Static settings and counters shared across scenes. They cover names and IDs for external
 * services, language and quality defaults, audio volumes, cheat flags, level counts per area and
 * reward amounts.
 */
using UnityEngine;

public static class GlobalVariables {
    public static string gameName = "Runaround"; // для social
    public static string unityProjectID = "YOUR_UNITY_PROJECT_ID"; // для analytics
    /// <summary>
    /// Interface pauses itself on application pause only while this is zero or less.
    /// </summary>
    public static int popupCreated;
    public static LanguageTypes language = LanguageTypes.ru;
    public static int quality = 1;
    public static string leaderboardID = "best_dreamers";
	public static float musicVolume = 0.7f;
	public static float soundVolume = 1f;
	
	public static bool eternalLife;
    public static bool useCheats;
	
	/// <summary>
	/// These four counts are all that totalLevelCount sums.
	/// </summary>
	public static int desertLevelCount = 10, pyramidLevelCount = 15, shipLevelCount = 2, factoryLevelCount = 16;

    public static int dieCountBeforeADS = 2;
	public static int arefactCrystalCount = 5;
	public static int fbCrystalCount = 10;
	
	public static int bundleVersion = 1; // при изменении номера будет происходить перезагрузка AssetBundle
	public static string assetBundleURL = "http://bundles.example/gapi/bundle/";
	
	/// <summary>
	/// With the defaults this is 10 + 15 + 2 + 16 = 43.
	/// </summary>
	public static int totalLevelCount {
		get {return desertLevelCount + pyramidLevelCount + shipLevelCount + factoryLevelCount;}
	}
}

/*
 * Abstract contract for reporting game events to an analytics back end. AnalyticsManager
 * implements it by passing each call on to the implementations it holds.
 */
using UnityEngine;

public abstract class Analytics : MonoBehaviour {
	public abstract void adsViewed(string type);
	public abstract void levelCompleted(int levelIndex, int stars, float time, int buttons, bool artefact, bool prize, int score);
	public abstract void levelRestarted(int levelIndex, float time);
	public abstract void leaveGameFromLevel(int levelIndex);
	public abstract void playerDied(int levelIndex, float time);
	public abstract void bonusUsed(string bonusType, int levelIndex, float time);
	public abstract void outerProductBought(OuterProduct product, int count);
	public abstract void productBought(Product product, int count);
	
	/// <summary>
	/// Builds the level event name; index 3 gives "level_3".
	/// </summary>
	public static string getLevelNameByIndex(int index) {
		return "level_" + index;
	}
}

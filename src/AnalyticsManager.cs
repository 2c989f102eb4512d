/*
 * Forwards every analytics event to each back end in its list, so callers hold a single Analytics
 * reference. Start creates the list and adds one UnityAnalyticsIntegration component to the same
 * GameObject. Each override loops over the list in insertion order and passes its arguments on
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : Analytics {
	
	/// <summary>
	/// Start must run before any event is forwarded, because the list is created there.
	/// </summary>
	private List<Analytics> analyticsArr;
	
	void Start () {
		analyticsArr = new List<Analytics>();
		
		// AddComponent attaches the integration to this GameObject, so its lifetime follows the
		// manager's object.
		UnityAnalyticsIntegration unityAnalytics = gameObject.AddComponent<UnityAnalyticsIntegration>();
		analyticsArr.Add(unityAnalytics);
	}
	
	public override void adsViewed(string type) {
		foreach(Analytics a in analyticsArr) {
			a.adsViewed(type);
		}
	}
	
	public override void levelCompleted (int levelIndex, int stars, float time, int buttons, bool artefact, bool prize, int score) {
		foreach(Analytics a in analyticsArr) {
			a.levelCompleted(levelIndex, stars, time, buttons, artefact, prize, score);
		}
	}
	
	public override void levelRestarted(int levelIndex, float time) {
		foreach(Analytics a in analyticsArr) {
			a.levelRestarted(levelIndex, time);
		}
	}
	
	public override void leaveGameFromLevel(int levelIndex) {
		foreach(Analytics a in analyticsArr) {
			a.leaveGameFromLevel(levelIndex);
		}
	}
	
	public override void playerDied(int levelIndex, float time) {
		foreach(Analytics a in analyticsArr) {
			a.playerDied(levelIndex, time);
		}
	}
	
	public override void bonusUsed(string bonusType, int levelIndex, float time) {
		foreach(Analytics a in analyticsArr) {
			a.bonusUsed(bonusType, levelIndex, time);
		}
	}
	
	public override void outerProductBought(OuterProduct product, int count) {
		foreach(Analytics a in analyticsArr) {
			a.outerProductBought(product, count);
		}
	}
	
	public override void productBought(Product product, int count) {
		foreach(Analytics a in analyticsArr) {
			a.productBought(product, count);
		}
	}
}

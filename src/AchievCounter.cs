/*
 * Shows how many achievements are available and shrinks to zero scale when there are none. It
 * polls the manager each frame and refreshes only when the count changes.
 */
using UnityEngine;

public class AchievCounter : Counter {
	private int curCount;
	
	void Start () {
		updateCounter();
	}
	
	private void updateCounter() {
		curCount = UberMind.instance.achievementsManager.avaliableAchiveCount;
		
		if(curCount == 0) {
			transform.localScale = Vector3.zero;
		}
		else {
			transform.localScale = Vector3.one;
			setCount(curCount);
		}
	}
	
	void Update () {
		if(curCount != UberMind.instance.achievementsManager.avaliableAchiveCount) {
			updateCounter();
		}
	}
}

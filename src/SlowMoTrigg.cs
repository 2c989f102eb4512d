using UnityEngine;
using System.Collections;

/// <summary>
/// A short slow motion for a throw, a blast or a fine death: Time.timeScale eases down to rate over
/// transitionEnterLenth, holds for length and eases back to 1, all in real seconds. It waits while
/// the game is paused (timeScale 0).
/// </summary>
public class SlowMoTrigg : MonoBehaviour
{
	public float transitionEnterLenth = 0.3f;
	private float transitionExitLenth = 0.3f;

	public void runSlowMo(float rate, float length)
	{
		StartCoroutine(slowMoProcess(rate, length));
	}

	private IEnumerator slowMoProcess(float rate, float length)
	{
		float passed = 0f;
		float total = transitionEnterLenth + length + transitionExitLenth;
		while (passed < total)
		{
			yield return null;
			if (Time.timeScale == 0f) continue; // paused
			passed += Time.unscaledDeltaTime;
			if (passed < transitionEnterLenth)
				Time.timeScale = Mathf.Lerp(1f, rate, passed / transitionEnterLenth);
			else if (passed < transitionEnterLenth + length)
				Time.timeScale = rate;
			else
				Time.timeScale = Mathf.Lerp(rate, 1f, (passed - transitionEnterLenth - length) / transitionExitLenth);
		}
	}
}

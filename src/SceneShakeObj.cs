/*
 * Jitters the object's local position for shakeTime seconds after shakeMe. It uses unscaled time,
 * so it still runs while timeScale is 0.
 */
using UnityEngine;

/// <summary>
/// Scene shake obj.
/// </summary>
public class SceneShakeObj : MonoBehaviour {
	public bool playOnStart = false;
	public float shakeTime = .3f;
	public float shakeAmount = .05f;

	float shake;

	void Start()
	{
		if (playOnStart)
			shakeMe();
	}

	public void shakeMe()
	{
		shake = shakeTime;
	}

	public void setShakeTime(float _shakeTime)
	{
		shakeTime = _shakeTime;
	}

	public void setShakeAmount(float _shakeAmount)
	{
		shakeAmount = _shakeAmount;
	}

	void Update()
	{
		if (shake > 0)
		{
			// Offsets add up frame after frame as a random walk of up to shakeAmount per frame,
			// and the start position is never restored.
			transform.localPosition = transform.localPosition + Random.insideUnitSphere * shakeAmount;
			shake -= Time.unscaledDeltaTime;
		}
	}
}

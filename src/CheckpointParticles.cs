/*
 * Drives a checkpoint's visual marker: a trail, a puff and a pin that springs up. Reset stops both
 * particle systems and hides the pin at zero height. PlayPuff swaps the trail for the puff and
 * starts the pin's growth.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Checkpoint particles.
/// </summary>
public class CheckpointParticles : MonoBehaviour {
public ParticleSystem trailParticles;
public ParticleSystem puffParticles;
public Transform pin;

	public void Reset () {
		trailParticles.Stop();
		puffParticles.Stop();
				// Zero y scale is the starting height that showPinCor grows from.
				pin.localScale = new Vector3(1f, 0f, 1f);
		pin.gameObject.SetActive(false);
	}

	public void PlayTrail()
	{
		trailParticles.Play();
	}

	public void PlayPuff()
	{
		trailParticles.Stop();
		puffParticles.Play();
		showPin();
	}
	
	public void showPin()
	{
		StartCoroutine("showPinCor");
	}

	IEnumerator showPinCor()
	{
		pin.gameObject.SetActive(true);
		float duration = 1f;
		float startTime = Time.time;
		// Grows the pin's y scale from 0 toward 1 over one second with an elastic ease. Nothing
		// assigns a value after the loop, so y keeps its last sampled value.
		while(Time.time < startTime + duration)
		{
			float delta = Ani.ElasticEaseOut(Time.time - startTime, 0f, 1f, duration);
			Vector3 ls = pin.localScale;
			ls.y = delta;
			pin.localScale = ls;

			yield return new WaitForEndOfFrame();
		}
	}
}

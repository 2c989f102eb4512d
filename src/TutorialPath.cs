/*
 * Fades a guide path of line renderers and target sprites in when the player enters its trigger,
 * and out when the player leaves. Start records the resting alpha from the first line's _TintColor
 * and the first sprite, then hides everything. The showed flag keeps enter and exit paired. Each
 * fade restarts animateAlpha by name, so only one fade runs at a time.
 */
using UnityEngine;
using System.Collections;

public class TutorialPath : MonoBehaviour {

	public LineRenderer[]			lineMaterials;
	public SpriteRenderer[]			targetRenderers;

	private bool					showed;

	private float					defLineAlpha = 1f;
	private float					defTargetAlpha = 1f;

	// Use this for initialization
	void Start () 
	{
		if(lineMaterials.Length > 0)
			defLineAlpha = lineMaterials[0].material.GetColor("_TintColor").a;
		if(targetRenderers.Length > 0)
			defTargetAlpha = targetRenderers[0].color.a;
		setAlpha(0f);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && !showed)
		{
			showed = true;
			showPath();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player" && showed)
		{
			showed = false;
			hidePath();
		}
	}

	public void showPath()
	{
		StopCoroutine("animateAlpha");
		StartCoroutine("animateAlpha", true);
	}

	public void hidePath()
	{
		StopCoroutine("animateAlpha");
		StartCoroutine("animateAlpha", false);
	}

	IEnumerator animateAlpha(bool _show)
	{
		var duration = 0.7f;
		var startTime = Time.unscaledTime;
		// Each fade takes 0.7 unscaled seconds. Hiding runs the same linear ramp reversed, and the
		// final value is set exactly after the loop.
		while(Time.unscaledTime < startTime + duration)
		{
			var delta = Ani.Linear(Time.unscaledTime - startTime, 0, 1, duration);
			if(!_show)
				delta = 1f - delta;
			setAlpha(delta);
			yield return new WaitForEndOfFrame();
		}
		if(_show)
			setAlpha(1f);
		else setAlpha(0f);
	}

	private void setAlpha(float delta)
	{
		var c = Color.white;
		if(lineMaterials.Length > 0)
		{
			// Every line uses the first line's resting alpha; for example, a resting alpha of 0.6
			// at delta 0.5 gives 0.3.
			var alpha = Mathf.Lerp(0f, defLineAlpha, delta);
			foreach(var lm in lineMaterials)
			{
				c = lm.renderer.material.GetColor("_TintColor");
				c.a = alpha;
				lm.renderer.material.SetColor("_TintColor", c);
			}
		}

		if(targetRenderers.Length > 0)
		{
			var alpha = Mathf.Lerp (0f, defTargetAlpha, delta);
			foreach(var tr in targetRenderers)
			{
				c = tr.color;
				c.a = alpha;
				tr.color = c;
			}
		}
	}
}

/*
 * Shows and hides a UI icon with scale animations, and pulses it while it is idle. showIcon
 * captures the resting scale once and runs an elastic grow-in coroutine. hideIcon runs a linear
 * shrink-out coroutine that deactivates the object when it finishes. Both coroutines raise
 * inTransition, and Update applies a sine pulse around the resting scale only while that flag is
 * false. All timing uses unscaled time, so the animations keep running when Time.timeScale is near
 * zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AnimatedIcon : MonoBehaviour {
    public float durationShow = 1f;
    public float durationHide = 0.3f;
	/// <summary>
	/// Pulse amplitude as a fraction of the resting scale; zero or below turns pulsing off.
	/// </summary>
	public float pulsScale;
	public float pulsSpeed = 5f;

	private Vector3 defScale;
	private float transitionEndTime;
	private bool inTransition;

	// Use this for initialization
	void Start () 
	{
            
	}

    public void setIcon(Sprite _sp)
    {
        var img = transform.GetComponent<Image>();
        if (img != null)
        {
            img.sprite = _sp;
        }
    }

    public void setText(string _text)
    {
        var text = transform.GetComponent<LanguageString>();
        if (text != null)
        {
            text.setText(_text, true);
        }
    }


    public void showIcon(bool toTop = false, bool instant = false)
    {
        if (toTop)
            transform.SetParent(transform.parent);
        gameObject.SetActive(true);
        // StopCoroutine by name only stops coroutines that were started by that same name.
        StopCoroutine("animateObjScaleHide");
        // A stopped hide can't end its transition itself, so the pulse would never resume.
        inTransition = false;

        // The resting scale is captured only on the first show. A scale of length at most 1, such
        // as (0.5,0.5,0.5) with length about 0.87, becomes Vector3.one, while (1,1,1) with length
        // about 1.73 is kept.
        if (defScale.magnitude == 0)
        {
            defScale = transform.localScale;
            if (defScale.magnitude <= 1)
                defScale = Vector3.one;
        }

        if (!instant)
        {
            // A coroutine can't start on an object that is inactive in its hierarchy, so in that
            // case the icon jumps straight to its resting scale.
            if (gameObject.activeInHierarchy)
                StartCoroutine("animateObjScaleShow", transform);
            else transform.localScale = defScale;
        }
        else transform.localScale = defScale;
    }

    public void hideIcon()
    {
        // An object switched off on itself is skipped, because the coroutine could not start on
        // it.
        if (gameObject.activeSelf)
        {
            StopCoroutine("animateObjScaleShow");
            StartCoroutine("animateObjScaleHide", transform);
        }
    }


	void Update()
	{
		if(!inTransition && pulsScale > 0)
		{
			// The phase is zero at the end of the last transition, so the pulse starts from the
			// resting scale without a jump. With pulsScale 0.1, the scale swings between 0.9 and
			// 1.1 times defScale.
			var pulsDelta = Mathf.Sin((Time.unscaledTime - transitionEndTime) * pulsSpeed);
			transform.localScale = defScale + defScale * (pulsDelta * pulsScale);
		}
	}
	
	IEnumerator animateObjScaleShow (Transform _obj)
	{
		inTransition = true;
		var startTime = Time.unscaledTime;

		_obj.localScale = Vector3.zero;
		_obj.gameObject.SetActive(true);
		
		while(Time.unscaledTime < startTime + durationShow)
		{
			var delta = Ani.ElasticEaseOut(Time.unscaledTime - startTime, 0, 1, durationShow);
			_obj.localScale = defScale * delta;
			yield return new WaitForEndOfFrame();
		}
		
		_obj.localScale = defScale;
		transitionEndTime = Time.unscaledTime;
		inTransition = false;
	}
	
	IEnumerator animateObjScaleHide (Transform _obj)
	{
		inTransition = true;
		var startTime = Time.unscaledTime;
		// Shrinks from the icon's own scale (its default one, give or take the pulse), not from unit size.
		var fromScale = _obj.localScale;
		
		while(Time.unscaledTime < startTime + durationHide)
		{
			var delta = Ani.Linear(Time.unscaledTime - startTime, 0, 1, durationHide);
			_obj.localScale = fromScale * (1f - delta);
			yield return new WaitForEndOfFrame();
		}
		
		_obj.localScale = Vector3.zero;
		transitionEndTime = Time.unscaledTime;
		inTransition = false;

		gameObject.SetActive(false);
	}
}

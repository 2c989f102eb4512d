/*
 * Slides a UI element between two anchored positions using named easing curves. If no animation is
 * running, show and hide flip showed and start the moveFromTo coroutine. If one is running, they
 * record a single pending request in needShow or needHide. When the coroutine ends, it snaps to
 * the target and replays that pending request.
 */
using UnityEngine;
using System.Collections;

public class AnimatedButtonMove : AnimatedButton {
	public RectTransform showPoint;
	public RectTransform hidePoint;
	public float duration = .3f;
	public bool showed = true;
	
	public Ani.Easing easingIn;
	public Ani.Easing easingOut;
	
	private string easingNameIn;
	private string easingNameOut;
	
	private RectTransform selfTrans;
	
	private bool inProcess;
	private bool needShow;
	private bool needHide;
	
	/// <summary>
	/// Easing names are cached as strings because Ani.easingByString looks the curve up by name.
	/// </summary>
	void Awake() {
		selfTrans = gameObject.GetComponent<RectTransform>();
		
		easingNameIn = easingIn.ToString();
		easingNameOut = easingOut.ToString();
	}

	public override void show() {
		// A repeat call in the same state starts nothing but drops a queued opposite request, so the
		// latest request wins; showed flips as soon as the animation starts.
		if(showed) { needHide = false; return; }
		
		if(!inProcess) {
			showed = true;
			StartCoroutine("moveFromTo", false);
		}
		else {
			needShow = true;
			needHide = false;
		}
	}

	public override void hide() {
		if(!showed) { needShow = false; return; }
		
		if(!inProcess) {
			showed = false;
			StartCoroutine("moveFromTo", true);
		}
		else {
			needShow = false;
			needHide = true;
		}
	}
	
	/// <summary>
	/// fromStart true moves from showPoint to hidePoint with easingIn, and false moves back with
	/// easingOut. Each frame, the eased fraction (0 to 1 over duration) drives the lerp.
	/// </summary>
	private IEnumerator moveFromTo(bool fromStart) {
		float startTime = Time.time;
		inProcess = true;
		
		while(Time.time < startTime + duration) {
			float delta = 0f;
			if(fromStart) {
				delta = Ani.easingByString(easingNameIn, Time.time - startTime, 0f, 1f, duration);
				selfTrans.anchoredPosition = Vector2.Lerp(showPoint.anchoredPosition, hidePoint.anchoredPosition, delta);
			}
			else {
				delta = Ani.easingByString(easingNameOut, Time.time - startTime, 0f, 1f, duration);
				selfTrans.anchoredPosition = Vector2.Lerp(hidePoint.anchoredPosition, showPoint.anchoredPosition, delta);
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		// Snaps to the exact end point, because the last frame inside duration leaves the fraction
		// below 1.
		if(fromStart) {
			selfTrans.anchoredPosition = hidePoint.anchoredPosition;
		}
		else {
			selfTrans.anchoredPosition = showPoint.anchoredPosition;
		}
		
		inProcess = false;
		
		// inProcess is cleared first so the replayed call starts a new coroutine instead of
		// queueing again.
		if(needShow) {
			show();
		}
		else if(needHide) {
			hide();
		}
		
		// The new coroutine has already set inProcess by this point, so this only clears the
		// request it consumed.
		needShow = false;
		needHide = false;
	}
}

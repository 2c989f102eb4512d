/*
 * Scales a UI element between zero and one to show or hide it. A request made during an animation
 * is stored in needShow or needHide and replayed when the coroutine finishes. Hiding only scales
 * the element to zero and leaves the GameObject active.
 */
using UnityEngine;
using System.Collections;

public class AnimatedButtonScale : AnimatedButton {
	public float duration = .3f;
	public bool showed = true;
	public bool toFrontOnShow;
	
	public Ani.Easing easingIn;
	public Ani.Easing easingOut;
	
	private string easingNameIn;
	private string easingNameOut;
	
	private RectTransform selfTrans;

	private bool inProcess;
	private bool needShow;
	private bool needHide;
	
	void Awake() {
		selfTrans = gameObject.GetComponent<RectTransform>();
		
		easingNameIn = easingIn.ToString();
		easingNameOut = easingOut.ToString();
	}
	
	public override void show() {
		if(toFrontOnShow) {
			transform.SetParent(transform.parent);
		}
		
		// A request for the state already taken drops a queued opposite one, so the latest request wins.
		if(showed) { needHide = false; return; }
		
		if(!inProcess) {
			showed = true;
			// The object is reactivated before StartCoroutine, because Unity cannot start a
			// coroutine on an inactive GameObject.
			if(!gameObject.activeSelf) {
				gameObject.SetActive(true);
			}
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
	/// fromStart true shrinks from one to zero with easingIn; false grows from zero to one with
	/// easingOut.
	/// </summary>
	private IEnumerator moveFromTo(bool fromStart) {
		float startTime = Time.time;
		inProcess = true;
		
		while(Time.time < startTime + duration) {
			float delta = 0f;
			Vector3 lSc = Vector3.zero;
			if(fromStart) {
				delta = Ani.easingByString(easingNameIn, Time.time - startTime, 0f, 1f, duration);
				lSc = Vector3.Lerp(Vector3.one, Vector3.zero, delta);
			}
			else {
				delta = Ani.easingByString(easingNameOut, Time.time - startTime, 0f, 1f, duration);
				lSc = Vector3.Lerp(Vector3.zero, Vector3.one, delta);
			}
			selfTrans.localScale = lSc;
			
			yield return new WaitForEndOfFrame();
		}
		
		// Snaps to the final scale, since the last frame's fraction stays below 1.
		if(fromStart) {
			selfTrans.localScale = Vector3.zero;
		}
		else {
			selfTrans.localScale = Vector3.one;
		}
		
		inProcess = false;
		
		// inProcess is already false here, so the replayed request starts a fresh animation.
		if(needShow) {
			show();
		}
		else if(needHide) {
			hide();
		}
		
		needShow = false;
		needHide = false;
	}
}

/*
 * Plays an ad through the shared ads manager when pressed, hiding the button while the ad runs.
 * The button reappears only if the matching callback from setDelegates was set. A pending tutorial
 * arrow is hidden and marked done on the first press.
 */
using UnityEngine;

public class ADSBtn : MonoBehaviour {
	public GameObject crystalInfoBG;
	public AnimatedIcon tutorArrow;
	
	private Callback cbSuccess;
	private Callback cbFailed;
	
	private bool inTutor;
	
	public void setDelegates(Callback _cbSuccess, Callback _cbFailed = null) {
		cbSuccess = _cbSuccess;
		cbFailed = _cbFailed;
	}
	
	public void startTutor() {
		inTutor = true;
		tutorArrow.showIcon(false, false);
	}
	
	public void action() {
		if(inTutor) {
			inTutor = false;
			tutorArrow.hideIcon();
			DB.setTutorDoneByType(TutorialType.ADS);
		}
		
		// If no ad is ready, the press only clears the tutorial.
		if(UberMind.instance.adsManager.isReady) {
			gameObject.SetActive(false);
			UberMind.instance.adsManager.showADS(new Callback(callbackSuccess), new Callback(callbackFailed));
		}
	}
	
	public void callbackSuccess() {
		if(cbSuccess != null) {
			gameObject.SetActive(true);
			cbSuccess();
		}
	}
	
	public void callbackFailed() {
		if(cbFailed != null) {
			gameObject.SetActive(true);
			cbFailed();
		}
	}
}

// Rewarded ads through the ad service (AdService): whether one is ready, showing one, and the ad button that offers one.
using UnityEngine;

public class ADSManager : MonoBehaviour {

	// True while an ad plays; pause and the back button wait for it.
	public static bool inADS;

	public bool isReady {
		get { return AdService.isReady; }
	}

	// onSuccess when the ad was watched, onFail when it wasn't.
	public void showADS(Callback onSuccess, Callback onFail = null) {
		inADS = true;
		AdService.show(delegate(bool watched) {
			inADS = false;
			if (watched) {
				if (onSuccess != null)
					onSuccess();
			}
			else if (onFail != null)
				onFail();
		});
	}

	// A new ad button from its view, on the canvas tagged "Menu"; the caller destroys it. Until the ad tutorial is done it shows its arrow.
	public ADSBtn getAdsBtn(Callback onSuccess, Callback onFail) {
		GameObject go = Instantiate(Resources.Load<GameObject>("Popup/ADSBtn")) as GameObject;
		go.transform.SetParent(GameObject.FindGameObjectWithTag("Menu").transform, false);
		ADSBtn btn = go.GetComponent<ADSBtn>();
		btn.setDelegates(onSuccess, onFail);
		if (!DB.getTutorDoneByType(TutorialType.ADS))
			btn.startTutor();
		return btn;
	}
}

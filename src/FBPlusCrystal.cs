/*
 * Hides this object on the first frame in which UberMind.instance.social reports both isFBinit and
 * isLoggedIn; once inactive it stops updating.
 */
using UnityEngine;

public class FBPlusCrystal : MonoBehaviour {

	void Update () {
		if(UberMind.instance.social.isFBinit && UberMind.instance.social.isLoggedIn){
			gameObject.SetActive(false);
		}
	}
}

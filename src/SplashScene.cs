/*
 * Splash scene: clears LoadLevel.firshEntry, waits half a second, then loads scene index 0.
 */
using UnityEngine;
using System.Collections;

public class SplashScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine("loadMenu");
	}
	
	IEnumerator loadMenu () {
		LoadLevel.firshEntry = false;
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(0);
	}
}

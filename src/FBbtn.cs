/*
 * Shows this login button while the Facebook SDK is initialized and no user is logged in, and
 * deactivates its object once a login exists; before initialization nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBbtn : MonoBehaviour
{
	public GameObject crystalAddBg;
	
	private bool done;
	
	private float startTime;
	
	private Image img;
	private UnityEngine.UI.Button btn;
	// Use this for initialization
	
	void Start () {
		startTime = Time.unscaledTime;
		
		img = gameObject.GetComponent<Image>();
		btn = gameObject.GetComponent<UnityEngine.UI.Button>();
	}
	
	// Update is called once per frame
	void Update () {
		if (UberMind.instance.social.isFBinit) {
			if (!UberMind.instance.social.isLoggedIn) {
				show();
			} else {
				hide();
			}
		}
	}
	
	void show() {
		// The image's enabled flag marks whether the button has already been shown, so the
		// enabling steps run only once.
		if (!img.enabled) {
			img.enabled = true;
			if (crystalAddBg != null) {
				crystalAddBg.SetActive(true);
			}
			btn.enabled = true;
			gameObject.SetActive(true);
		}
	}
	
	void hide() {
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}
}

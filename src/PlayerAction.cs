/*
 * Base for interactive spots. On player entry it registers itself with the Player and messages its
 * own object with "prepToAction", which reaches subclass overrides; exit reverses this. It also
 * scales a tooltip in and out with Ani.
 */
using UnityEngine;

public class PlayerAction : MonoBehaviour {
	public GameObject tooltip;
	Ani objAnim;

	// Use this for initialization
	void Start () {
		objAnim = Ani.getAnimator ();
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			Player playerScript = other.GetComponent<Player>();
			if(playerScript != null) {
				playerScript.setAction(this);
				// SendMessage reaches every component on this object with that method, including a
				// subclass override.
				this.gameObject.SendMessage("prepToAction");
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.tag == "Player") {
			Player playerScript = other.GetComponent<Player>();
			if(playerScript != null) {
				playerScript.removeAction(this);
				this.gameObject.SendMessage("leaveAction");
			}
		}
	}

	public void toggleTooltip(bool enable) {
		if (tooltip != null) {
			if(enable) {
				tooltip.SetActive(true);
				// Scale is reset before each tween so it starts from zero when showing and from
				// one when hiding.
				tooltip.transform.localScale = Vector3.zero;
				objAnim.scale(tooltip.transform, Vector3.one, 1.0f, Ani.Easing.ElasticEaseOut);
			}
			else {
				tooltip.transform.localScale = Vector3.one;
				// The shrink tween ends by calling disableTooltip, so the tooltip deactivates only
				// after it has scaled to zero.
				objAnim.scale(tooltip.transform, Vector3.zero, 0.3f, Ani.Easing.QuadEaseIn, disableTooltip);
			}
		}
	}

	void disableTooltip(Transform obj) {
		tooltip.SetActive (false);
	}

	public virtual int getCinematicIndex() { return 0; }

	public virtual void action() {}
	public virtual void prepToAction() {}
	public virtual void leaveAction() {}
}

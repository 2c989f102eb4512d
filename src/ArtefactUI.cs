// The artefact or crystal badge on the win and achievement popups: a picture in the artefact's colour and "+N" crystals; activating it pops it in and gives the crystals.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ArtefactUI : MonoBehaviour {

	public Image pic;
	public Text plusCount;

	int count = GlobalVariables.arefactCrystalCount;
	bool activated;

	public void setPlusCount(int n) {
		count = n;
		plusCount.text = "+" + n;
	}

	public void setPicAndColor(Sprite s, Color c) {
		pic.sprite = s;
		pic.color = c;
	}

	// Once only: instant shows it at full size and adds the crystals at once, otherwise it scales in and the crystals fly to the counter.
	public void activate(bool instant) {
		if (activated)
			return;
		activated = true;
		plusCount.text = "+" + count;
		gameObject.SetActive(true);
		if (instant) {
			transform.localScale = Vector3.one;
			DB.obj.getPlayerInfo().crystalsCount += count;
			DB.obj.getPlayerInfo().currentCrystalsCount += count;
			DB.obj.savePlayerInfo(true);
		}
		else {
			UICollectEffect.addCrystal(transform, CrystalCounter.obj.transform.parent, CollectEffectType.CrystalCrystal, count, 0.9f);
			StartCoroutine("popIn");
		}
	}

	IEnumerator popIn() {
		float duration = 1f;
		float startTime = Time.time;
		while (Time.time < startTime + duration) {
			float delta = Ani.ElasticEaseOut(Time.time - startTime, 0, 1, duration);
			transform.localScale = new Vector3(delta, delta, delta);
			yield return new WaitForEndOfFrame();
		}
		transform.localScale = Vector3.one;
	}
}

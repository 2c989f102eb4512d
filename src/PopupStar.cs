/*
 * Pops in a star, either at full size at once or with an elastic scale-up over one second of game
 * time, and awards one crystal, either directly or through a flying collect effect. instant and
 * addCrystal must be set before Start runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupStar : MonoBehaviour {

	[HideInInspector]
	public bool instant;

	[HideInInspector]
	public bool addCrystal = true;

	void Start () {

		transform.localScale = Vector3.zero;

		if (instant) {

			transform.localScale = Vector3.one;

			if (addCrystal) {
				DB.obj.getPlayerInfo().crystalsCount += 1;
				DB.obj.getPlayerInfo().currentCrystalsCount += 1;
			}
		}
		else
			StartCoroutine("animateScale");
	}

	public void setColor(Color color) {
		Image img = transform.GetComponent<Image>();

		if (img != null)
			img.color = color;

		// Tints only the particle systems on direct children, not on deeper descendants.
		for (int i = 0; i < transform.childCount; i++) {
			ParticleSystem par = transform.GetChild(i).GetComponent<ParticleSystem>();

			if (par != null)
				par.startColor = color;
		}
	}

	IEnumerator animateScale() {

		float duration = 1f;
		float startTime = Time.time;

		SoundObject obj = transform.GetComponent<SoundObject>(); 

		obj.turnOn();

		if(addCrystal){
			UICollectEffect.addCrystal(transform,CrystalCounter.obj.transform.parent,CollectEffectType.StarCrystal, 1, 0.9f);
		}

		while (Time.time < startTime + duration) {
			float delta = Ani.ElasticEaseOut(Time.time - startTime, 0, 1, duration);
			transform.localScale = new Vector3(delta, delta, delta);
			yield return new WaitForEndOfFrame();
		}

		transform.localScale = Vector3.one;
	
	}
}

/*
 * Lowers particle emission when frame-rate counters report trouble, and remembers the reduction
 * per level. Systems are grouped into tier lists, and only the tier matching
 * GlobalVariables.quality is touched, plus the midHigh and common lists. Start reapplies a stored
 * factor for the loaded level. Update polls the fps counters and reduces further when they pass
 * thresholds. collectItems and removeItems rebuild the lists by walking the whole hierarchy and
 * sorting systems by name suffix.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleQuality : MonoBehaviour {
	[SerializeField]
	public List<ParticleSystem> lowObject;
	[SerializeField]
	public List<ParticleSystem> mediumObject;
	[SerializeField]
	public List<ParticleSystem> highObject;
	[SerializeField]
	public List<ParticleSystem> midHighObject;
	[SerializeField]
	public List<ParticleSystem> commonObject;

	public string nameKey = "";
	/// <summary>
	/// Product of every reduction applied by this instance, e.g. stored 2 then a runtime 5 saves
	/// 10.
	/// </summary>
	float currReduce = 1.0f;

	// Use this for initialization
	void Start () {
		float storedReduce = UberMind.instance.getParticleQualityForLevel (Application.loadedLevel);
		// A value of 1 or less means nothing was stored as reduced.
		if(storedReduce > 1.0f) {
			reduceParticlesQuality(storedReduce);
		}
	}

	void Update() {
		// Counters are cleared after each reduction, so another one needs them to build up again.
		// mTime is checked before lTime, so it wins when both pass.
		if (UberMind.instance.fps.hTime > 6.0f) {
			UberMind.instance.fps.clearTime();
		}
		if (UberMind.instance.fps.mTime > 2.0f) {
			reduceParticlesQuality(2.0f);
			UberMind.instance.fps.clearTime();
		}
		else if(UberMind.instance.fps.lTime > 1.5f) {
			reduceParticlesQuality(5.0f);
			UberMind.instance.fps.clearTime();
		}
	}

	void reduceParticlesQuality(float reduceRate = 2) {
		// Quality values other than 1–3 select no tier list; midHigh needs quality above 1, and
		// common is always reduced.
		switch (GlobalVariables.quality) {
		case 1: reduceQualityForSet(lowObject, reduceRate);
			break;
		case 2: reduceQualityForSet(mediumObject, reduceRate);
			break;
		case 3: reduceQualityForSet(highObject, reduceRate);
			break;
		}
		if (GlobalVariables.quality > 1) {
			reduceQualityForSet(midHighObject, reduceRate);
		}
		reduceQualityForSet(commonObject, reduceRate);
		currReduce *= reduceRate;
		UberMind.instance.setParticleQualityForLevel (Application.loadedLevel, currReduce);
	}

	void reduceQualityForSet(List<ParticleSystem> p, float reduceRate = 2.0f) {
		for(int i = 0; i < p.Count; i++) {
			if(p[i] != null){
				// At rate 2, an emission of 20 becomes 10, then 5 (kept), then 2.5 (disabled).
				// Disabled systems stay in their list.
				p[i].emissionRate /= reduceRate;
				if(p[i].emissionRate < 5.0f) {
					p[i].gameObject.SetActive(false);
				}
			}
		}
	}


	void collectItemsRecurs(Transform _obj) {
		collectThisItem (_obj.gameObject);

		for (int i = 0; i < _obj.childCount; i++) {
			collectItemsRecurs (_obj.GetChild (i));
		}
	}

	void collectThisItem(GameObject _obj) {
		ParticleSystem p = _obj.GetComponent<ParticleSystem> ();
		// Systems already in one of these four tier lists are skipped; with a nameKey set, only
		// names containing it are taken.
		if (p != null && !lowObject.Contains(p) && !mediumObject.Contains(p) && !highObject.Contains(p) && !midHighObject.Contains(p)) {
			if (nameKey.Length > 0) {
				if (_obj.name.Contains (nameKey)) {
					addThisObj(p);
				}
			} else {
				addThisObj(p);
			}
		}
	}

	void addThisObj(ParticleSystem p) {
		if (p.name.Contains ("_LowRes")) {
			lowObject.Add (p);
		} else if (p.name.Contains ("_MidRes")) {
			mediumObject.Add (p);
		} else if (p.name.Contains ("_HighRes")) {
			highObject.Add (p);
		} else if (p.name.Contains ("_MidHighRes")) {
			midHighObject.Add (p);
		} else {
			commonObject.Add (p);
		}
	}

	/// <summary>
	/// Returns a new list without nulls and without systems whose names contain nameKey.
	/// </summary>
	public List<ParticleSystem> removeFromList(List<ParticleSystem> list) {
		List<ParticleSystem> buff = new List<ParticleSystem> ();

		for (int i = 0; i < list.Count; i++) {
			if(list[i] != null && !list[i].name.Contains(nameKey)) {
				buff.Add(list[i]);
			}
		}
		return buff;
	}

	public void clearItems() {
		lowObject = new List<ParticleSystem> ();
		mediumObject = new List<ParticleSystem> ();
		highObject = new List<ParticleSystem> ();
		midHighObject = new List<ParticleSystem> ();
		commonObject = new List<ParticleSystem> ();
	}

	public void collectItems () {
		clearItems ();
		addItems ();
	}

	public void removeItems () {
		lowObject = removeFromList (lowObject);
		mediumObject = removeFromList (mediumObject);
		highObject = removeFromList (highObject);
		midHighObject = removeFromList (midHighObject);
		commonObject = removeFromList (commonObject);
	}

	public void addItems () {
		// Climbs to the top-most ancestor so the scan covers the whole hierarchy, not just this
		// object.
		Transform parent = transform;
		Transform ownrParent = transform;
		while (parent != null) {
			ownrParent = parent;
			parent = parent.parent;
		}
		collectItemsRecurs (ownrParent);
		Debug.Log("COLLECT PROCESS IS DONE");
	}
}

// The sale the game server offers: its tier and the time left, kept through DB so a sale outlives a restart until it expires.
using System;
using SimpleJSON;
using UnityEngine;

public class DiscountManager : MonoBehaviour {

	// The answer already taken: WebController hands the first answer again from its cache, which must not restart the sale.
	JSONNode taken;

	// Above 0 while a sale runs.
	public int tier {
		get { return timeLeft > 0 ? DB.obj.getDiscountTier() : 0; }
	}

	// Seconds until the sale ends, 0 once it has.
	public float timeLeft {
		get { return Mathf.Max(0f, (float)(DB.obj.getDiscountExpireDate() - DateTime.Now).TotalSeconds); }
	}

	public void requestDiscount() {
		UberMind.instance.web.getDiscount(discountCallback);
	}

	// {"success":"true","tier":"N","timeLeft":"seconds"}
	void discountCallback(JSONNode node) {
		if (ReferenceEquals(node, taken) || node["success"].Value != "true")
			return;
		taken = node;
		DB.obj.setDiscountTier(node["tier"].AsInt);
		DB.obj.setDiscountExpireDate(DateTime.Now.AddSeconds(node["timeLeft"].AsInt));
		Debug.Log("Discount tier " + node["tier"].Value + " for " + node["timeLeft"].Value + " s");
	}
}

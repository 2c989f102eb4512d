// Stand-in for Stan's Assets' IOSInAppPurchaseManager (iOS billing): unpaid, with no products and every purchase failing, unless a test's setForTest says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IOSInAppPurchaseManager : SA_Singleton<IOSInAppPurchaseManager> {
	public List<IOSProductTemplate> products = new List<IOSProductTemplate>();
	bool pays;

	// For tests only: the products on sale and whether buying them succeeds.
	public static void setForTest(bool pays, params IOSProductTemplate[] products) {
		instance.pays = pays;
		instance.products = new List<IOSProductTemplate>(products);
	}

	// Answers on a later frame; succeeds only when a test made the product buyable.
	public void buyProduct(string productId, Action<ISN_Result> done) {
		bool paid = pays && products.Exists(p => p.id == productId);
		Debug.Log("Purchase " + productId + (paid ? ": paid" : ": not paid"));
		PluginCalls.later(() => done(new ISN_Result(paid)));
	}
}

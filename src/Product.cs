// A store product from the catalogue (Resources/Store.json): a bonus, skin or location bought with crystals, or a crystal pack bought with money.
using System;
using UnityEngine;

public class Product {
	public ProductType Type;
	public string ID;
	public string Title;
	public string Description;
	public string Price;
	public Color Color;

	// Crystals for count of it; a price that isn't a whole number (a money price) costs none.
	protected int cost(int count) {
		int price = 0;
		Int32.TryParse(Price, out price);
		return price * count;
	}

	public virtual bool canBuy(int count) {
		return cost(count) <= DB.obj.getPlayerInfo().currentCrystalsCount;
	}

	// Pays the crystals and saves; the subclasses hand over what was bought first.
	public virtual void buyProduct(int count) {
		DB.obj.getPlayerInfo().currentCrystalsCount -= cost(count);
		DB.obj.savePlayerInfo(true);
		UberMind.instance.analytics.productBought(this, count);
	}

	// Offers the crystal pack that covers what is missing; "yes" sends callbackBuyProduct with the pack to the receiver, which buys it through the billing.
	public void buyMoreCrystal(GameObject receiver) {
		OuterProduct pack = Store.getPackFor(cost(1) - DB.obj.getPlayerInfo().currentCrystalsCount);
		PopupYesNo pop = Popup.createPopup(PopupType.YesNo, receiver, "callbackBuyProduct", new object[] { pack }) as PopupYesNo;
		pop.setTitle("buyMoreCrystals", string.Empty, " " + pack.Title + ": " + pack.Price.Replace((char)160, ' '));
	}
}

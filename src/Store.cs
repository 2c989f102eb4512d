// The store: the product catalogue (Resources/Store.json) and purchases, and the menu's store panel with its submenus (bonuses, skins, dressing room) and the crystal shop.
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

public class Store : MonoBehaviour {

	public StoreBox box;

	[HideInInspector]
	public bool visible;
	[HideInInspector]
	public bool inSubmenu;

	public static bool inCrystalShop;
	public static OuterProduct[] outerProducts;

	static Product[] innerConsumable;
	static Product[] innerNonConsumable;

	// The open submenu's products and the crystal shop's, each with the one shown.
	Product[] list;
	int index;
	Product[] crystals;
	int crystalIndex;

	PopupStore popup;
	PopupDressed dressed;

	//--------------------------------
	// Catalogue and purchases
	//--------------------------------

	// Loads the catalogue once; the billing's prices then replace those of the packs it lists.
	public static void init() {
		if (outerProducts != null)
			return;
		List<Product> cons = new List<Product>();
		List<Product> nonCons = new List<Product>();
		List<OuterProduct> outer = new List<OuterProduct>();
		JSONArray entries = JSON.Parse(Resources.Load<TextAsset>("Store").text).AsArray;
		for (int i = 0; i < entries.Count; i++) {
			JSONNode e = entries[i];
			ProductType type = (ProductType)Enum.Parse(typeof(ProductType), e["type"].Value);
			Product p;
			if (type == ProductType.InnerConsumable) {
				InnerConsumableProduct c = new InnerConsumableProduct();
				c.Value = e["value"].AsInt;
				cons.Add(p = c);
			}
			else if (type == ProductType.OuterConsumable) {
				OuterProduct o = new OuterProduct();
				o.ProductValue = e["value"].AsInt;
				outer.Add(o);
				p = o;
			}
			else {
				InnerNonConsumableProduct n = new InnerNonConsumableProduct();
				n.Subtype = e["subtype"].Value;
				JSONArray subids = e["subids"].AsArray;
				n.Subid = new string[subids.Count];
				for (int j = 0; j < subids.Count; j++)
					n.Subid[j] = subids[j].Value;
				nonCons.Add(p = n);
			}
			p.Type = type;
			p.ID = e["id"].Value;
			p.Title = e["title"].Value;
			p.Description = e["description"].Value;
			p.Price = e["price"].Value;
			p.Color = Achievement.parseColorString(e["color"].Value);
			if (p is OuterProduct)
				((OuterProduct)p).setPrice(e["price"].Value, e["currency"].Value);
		}
		innerConsumable = cons.ToArray();
		innerNonConsumable = nonCons.ToArray();
		outerProducts = outer.ToArray();
		updatePrices();
	}

	// The billing's own price and currency win for the packs it lists.
	static void updatePrices() {
		foreach (IOSProductTemplate t in IOSInAppPurchaseManager.instance.products) {
			OuterProduct o = getProdById(outerProducts, t.id) as OuterProduct;
			if (o != null)
				o.setPrice(t.price, t.currencyCode);
		}
	}

	public static Product[] getInnerConsumableProducts() {
		init();
		return innerConsumable;
	}

	public static Product[] getInnerNonConsumableProducts() {
		init();
		return innerNonConsumable;
	}

	public static void setInnerNonConsumableProducts(Product[] p) {
		innerNonConsumable = p;
	}

	public static Product getProdById(Product[] products, string id) {
		foreach (Product p in products)
			if (p.ID == id)
				return p;
		return null;
	}

	// Skins the player owns, the free one included.
	public static int getBoughtSkinCount() {
		int count = 0;
		foreach (InnerNonConsumableProduct p in getInnerNonConsumableProducts())
			if (p.Subtype == "skin" && (p.Bought || p.isFree()))
				count++;
		return count;
	}

	// A crystal pack is paid only through the billing, and its crystals come only from a paid answer.
	public static void buyProduct(Product p) {
		OuterProduct pack = p as OuterProduct;
		IOSInAppPurchaseManager.instance.buyProduct(pack.ID, delegate(ISN_Result result) {
			if (!result.IsSucceeded) {
				Debug.Log("Purchase failed: " + pack.ID);
				return;
			}
			DB.obj.getPlayerInfo().crystalsCount += (int)pack.ProductValue;
			DB.obj.getPlayerInfo().currentCrystalsCount += (int)pack.ProductValue;
			DB.obj.savePlayerInfo(true);
			UberMind.instance.analytics.outerProductBought(pack, 1);
		});
	}

	// A sale pack "discount<tier>_<id>" stands for the pack <id>: that one is returned to compare prices with, or the product itself if there is none.
	public static Product getProdForDiscount(Product p) {
		Product regular = getProdById(outerProducts, p.ID.Substring(p.ID.IndexOf('_') + 1));
		return regular != null ? regular : p;
	}

	// The smallest regular pack, which the profit of the others is measured against.
	public static OuterProduct getLowerGradeProduct() {
		OuterProduct low = null;
		foreach (OuterProduct o in outerProducts)
			if (!o.ID.StartsWith("discount") && (low == null || o.ProductValue < low.ProductValue))
				low = o;
		return low;
	}

	// "0.99" or "0,99" gives 0.99; a price that can't be read gives 0.
	public static float convertPriceToFloat(string rawPrice) {
		float price = 0;
		float.TryParse(rawPrice.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out price);
		return price;
	}

	// The packs on sale now: each regular pack, or its sale pack for the server's discount tier.
	static List<OuterProduct> packsOnSale() {
		int tier = UberMind.instance.discount.tier;
		List<OuterProduct> packs = new List<OuterProduct>();
		foreach (OuterProduct o in outerProducts) {
			if (o.ID.StartsWith("discount"))
				continue;
			Product sale = tier > 0 ? getProdById(outerProducts, "discount" + tier + "_" + o.ID) : null;
			packs.Add(sale != null ? (OuterProduct)sale : o);
		}
		return packs;
	}

	// The smallest pack on sale that gives at least the crystals needed, else the biggest.
	public static OuterProduct getPackFor(int crystalsNeeded) {
		List<OuterProduct> packs = packsOnSale();
		packs.Sort((a, b) => a.ProductValue.CompareTo(b.ProductValue));
		foreach (OuterProduct o in packs)
			if (o.ProductValue >= crystalsNeeded)
				return o;
		return packs[packs.Count - 1];
	}

	public static void popupNotEnoughCrystals() {
		PopupMassage pop = Popup.createPopup(PopupType.Message) as PopupMassage;
		pop.setTitle("notEnoughCrystals");
	}

	//--------------------------------
	// The menu's store panel
	//--------------------------------

	public void show() {
		visible = true;
		box.open(true);
	}

	public void hide() {
		visible = false;
		box.close(true);
	}

	// The box's buttons.
	public void showBonuses() {
		openSubmenu(getInnerConsumableProducts());
	}

	// Only skins with a price are sold; the free one is worn in the dressing room.
	public void showSkins() {
		openSubmenu(getSkins(true));
	}

	// The catalogue's skins, whose parts are the only cloth.
	static Product[] getSkins(bool paidOnly) {
		List<Product> skins = new List<Product>();
		foreach (InnerNonConsumableProduct p in getInnerNonConsumableProducts())
			if (p.Subtype == "skin" && !(paidOnly && p.isFree()))
				skins.Add(p);
		return skins.ToArray();
	}

	public void showDressed() {
		list = null;
		inSubmenu = true;
		box.close(false);
		dressed = Popup.createPopup(PopupType.Dressed) as PopupDressed;
		dressed.setProducts(getSkins(false));
		Menu.getMenu().getDressedScreen();
	}

	// Opens over whatever is shown; backFromCrystalShop returns to it.
	public void showCrystalShop() {
		closePopup();
		updatePrices();
		crystals = packsOnSale().ToArray();
		crystalIndex = 0;
		inCrystalShop = true;
		openPopup(crystals[0]);
	}

	void openSubmenu(Product[] products) {
		if (products.Length == 0)
			return;
		list = products;
		index = 0;
		inSubmenu = true;
		box.close(false);
		openPopup(list[0]);
	}

	void openPopup(Product p) {
		popup = Popup.createPopup(PopupType.Store) as PopupStore;
		popup.setProduct(p);
		popup.setBuyDelegate(bought);
	}

	void closePopup() {
		if (popup != null)
			popup.closeMe();
		popup = null;
	}

	// The store tutorial ends with its first purchase.
	void bought() {
		if (Tutorial.inStoreTutor) {
			Tutorial.inStoreTutor = false;
			DB.setTutorDoneByType(TutorialType.Store);
		}
	}

	public void nextProduct() {
		step(1);
	}

	public void prevProduct() {
		step(-1);
	}

	// Pages through the crystal shop or the open submenu, wrapping round; the dressing room has no pages.
	void step(int d) {
		if (popup == null)
			return;
		if (inCrystalShop) {
			crystalIndex = (crystalIndex + d + crystals.Length) % crystals.Length;
			popup.setProduct(crystals[crystalIndex]);
		}
		else {
			index = (index + d + list.Length) % list.Length;
			popup.setProduct(list[index]);
		}
	}

	public void backFromCrystalShop() {
		closePopup();
		inCrystalShop = false;
		if (inSubmenu && list != null)
			openPopup(list[index]);
	}

	public void backFromSubmenu() {
		inSubmenu = false;
		closePopup();
		if (dressed != null)
			dressed.closeMe();
		dressed = null;
		box.open(false);
		Menu.getMenu().showBackBtn();
	}
}

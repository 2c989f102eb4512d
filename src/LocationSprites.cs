// A location on the menu's map: tapped while the map is shown, it opens its levels, or, while progress hasn't reached it, offers to buy it (PopupBuyLoc).
using UnityEngine;

public class LocationSprites : MonoBehaviour {

	// 1 desert, 2 pyramid, 3 ship, 4 factory.
	public int locationId = 1;
	// The location's product in the store's catalogue (Resources/Store.json), kept among DB's bought products once bought.
	public string productId = "";
	public float selectedScale = 1.1f;

	Menu menu;
	Vector3 normalScale;

	void Awake() {
		normalScale = transform.localScale;
	}

	public void activate(Menu m) {
		menu = m;
	}

	public void deactivate() {
		menu = null;
	}

	public void returnToNormalScale() {
		transform.localScale = normalScale;
	}

	void OnMouseDown() {
		if (menu == null || Popup.countPopupInPool() > 0)
			return;
		transform.localScale = normalScale * selectedScale;
		if (isOpened()) {
			menu.levelSelect(getLevels());
		}
		else {
			PopupBuyLoc popup = Popup.createPopup(PopupType.BuyLoc) as PopupBuyLoc;
			popup.setLocIndex(locationId);
			popup.setADSDelegate(unlock);
		}
	}

	/// <summary>
	/// Bought as its catalogue product, for crystals; without enough of them a message says so.
	/// </summary>
	public void buyThisLoc() {
		Product product = Store.getProdById(Store.getInnerNonConsumableProducts(), productId);
		if (!product.canBuy(1)) {
			Store.popupNotEnoughCrystals();
			return;
		}
		product.buyProduct(1);
		menu.levelSelect(getLevels());
	}

	void unlock() {
		DB.obj.addBoughtProduct(productId);
		menu.levelSelect(getLevels());
	}

	/// <summary>
	/// Open once every level before it is completed, or when bought.
	/// </summary>
	bool isOpened() {
		return DB.obj.getPlayerInfo().levelCompleted + 1 >= LevelMainInfo.firstLevel(locationId) || DB.obj.boughtProductsHasId(productId);
	}

	/// <summary>
	/// A level is open up to the one after the last completed, or all of them in a bought location.
	/// </summary>
	LevelMainInfo[] getLevels() {
		int first = LevelMainInfo.firstLevel(locationId);
		bool bought = DB.obj.boughtProductsHasId(productId);
		LevelMainInfo[] levels = new LevelMainInfo[LevelMainInfo.locationLevelCounts()[locationId - 1]];
		for (int i = 0; i < levels.Length; i++) {
			levels[i] = new LevelMainInfo(first + i);
			levels[i].opened = bought || first + i <= DB.obj.getPlayerInfo().levelCompleted + 1;
		}
		return levels;
	}
}

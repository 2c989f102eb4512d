// A skin or a location, bought once with crystals and kept in DB's bought products; a price of "0" makes it free.
public class InnerNonConsumableProduct : Product {
	public string Subtype;
	// Skin: cloth part names by dressing slot (0 hair, 1 eyes, 2 body, 3 legs, 4 shoes); location: its location id.
	public string[] Subid;

	public bool Bought {
		get { return DB.obj.boughtProductsHasId(ID); }
	}

	public bool isFree() {
		return Price == "0";
	}

	public void saveProduct() {
		DB.obj.addBoughtProduct(ID);
	}

	// Once bought, the store's button only wears or drops it, whatever the crystals.
	public override bool canBuy(int count) {
		return Bought || base.canBuy(count);
	}

	public override void buyProduct(int count) {
		saveProduct();
		base.buyProduct(count);
	}
}

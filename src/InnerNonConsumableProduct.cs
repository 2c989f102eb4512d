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

	public override void buyProduct(int count) {
		saveProduct();
		base.buyProduct(count);
	}
}

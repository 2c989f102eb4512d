// A bonus bought with crystals (Life, SlowMo, Checkpoint); its ID names the BonusInfo field that counts the stock.
public class InnerConsumableProduct : Product {
	public int Value = 1;

	// Adds count times n to the stock and saves it.
	public void addThis(int count, int n) {
		DB.obj.setBonusInfoValue(ID, DB.obj.getBonusInfoIntegerValue(ID) + count * n);
		DB.obj.saveBonusInfo();
	}

	// One purchase gives Value of the bonus.
	public override void buyProduct(int count) {
		addThis(count, Value);
		base.buyProduct(count);
	}
}

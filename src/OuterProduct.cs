// A crystal pack sold for real money through the billing (IOSInAppPurchaseManager); ProductValue is its crystals.
public class OuterProduct : Product {
	public float ProductValue;
	public string RawPrice;
	public string CurrencyCode;

	// The shown price is the amount and currency joined by a no-break space.
	public void setPrice(string raw, string currency) {
		RawPrice = raw;
		CurrencyCode = currency;
		Price = raw + (char)160 + currency;
	}

	// Money, not crystals, pays for it, so the crystal balance never stands in the way.
	public override bool canBuy(int count) {
		return true;
	}
}

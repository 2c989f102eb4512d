// Stand-in for Stan's Assets' IOSProductTemplate: a billing product's id, price text and currency.
public class IOSProductTemplate {
	public string id, price, currencyCode;
}

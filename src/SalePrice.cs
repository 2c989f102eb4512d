/*
 * Writes the old and new price strings to two labels with setText's false flag, as
 * setNonLocalizedTitle does.
 */
using UnityEngine;

public class SalePrice : MonoBehaviour {

    public LanguageString oldPrice;
    public LanguageString newPrice;

	public void setPrices(string _old, string _new)
    {
        oldPrice.setText(_old, false);
        newPrice.setText(_new, false);
    }
}

/*
 * Popup offering to unlock a location either by purchase or by watching an ad. Start moves the
 * close button out to the parent, so closeMe must destroy it separately. Start also raises the
 * crystal counter and builds the title by substituting a rich-text fragment for each "*" in the
 * localized string.
 */
using UnityEngine;

public class PopupBuyLoc : Popup
{
    public LanguageString title;

    public Transform closeBtn;

    int locationIndex;

    Callback adsCB;

	// Use this for initialization
	void Start () {
        LanguageManager lm = LanguageManager.getLanguageManager();
        closeBtn.SetParent(transform.parent, false);
        if (CrystalCounter.obj != null)
            CrystalCounter.obj.onTop();
        string txt = lm.getLangString("buyLocOrLevel");
        txt = txt.Replace("*", "<size=50><color=#800000ff>100</color></size>");
        title.setText(txt, false);
        animatedShow();
	}

    /// <summary>
    /// Converts a location id into its array position. If no location matches, locationIndex keeps
    /// its previous value, which defaults to 0.
    /// </summary>
    public void setLocIndex(int _index)
    {
        for (int i = 0; i < Menu.getMenu().locations.Length; i++)
        {
            if (Menu.getMenu().locations[i].locationId == _index)
            {
                locationIndex = i;
                break;
            }
        }
    }

    public void setADSDelegate(Callback _adsCB)
    {
        adsCB = _adsCB;
    }

    /// <summary>
    /// Runs the caller's delegate first, then closes.
    /// </summary>
    public void adsCallback()
    {
        if (adsCB != null)
        {
            adsCB();
        }
        closeMe();
    }

    /// <summary>
    /// When no ad is ready, it opens a message popup with the "adsError" key and this popup stays
    /// open.
    /// </summary>
    public void watchADS()
    {
        if (UberMind.instance.adsManager.isReady)
        {
            UberMind.instance.adsManager.showADS(adsCallback, null);
        }
        else
        {
            PopupMassage popup = Popup.createPopup(PopupType.Message) as PopupMassage;
            popup.setTitle("adsError");
        }
    }

    public void buyLoc()
    {
        Menu.getMenu().locations[locationIndex].buyThisLoc();
        closeMe();
    }

    public void closeMe()
    {
        Destroy(closeBtn.gameObject);
        close();
    }
}

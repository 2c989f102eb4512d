/*
 * Bonus-selection popup. Start ends a running bonus-button tutorial, moves outerObjects out to its
 * parent and scales in. It locks the close button during the SlowMo or Checkpoint tutorial, then
 * clears any assigned bonuses. Only one bonus type is selected at a time: choosing it assigns up
 * to three units to the Interface, choosing it again deselects it, and zero stock opens a Store
 * popup instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupBonuses : Popup
{

    public IcoTextUI lifeCounter;
    public IcoTextUI slowMoCounter;
    public IcoTextUI checkpointCounter;

    public Counter lifeTakeCounter;
    public Counter slowMoTakeCounter;
    public Counter checkpointTakeCounter;

    public AnimatedIcon tutorArrowOk;

    public AnimatedIcon tutorArrowCheck;
    public AnimatedIcon tutorArrowSlow;
    public AnimatedIcon tutorArrowLife;

    public UnityEngine.UI.Button closeBtn;

    public Transform[] outerObjects;

    /// <summary>
    /// Empty when nothing is selected, otherwise "Life", "SlowMo" or "Checkpoint", matching the
    /// cases in fillPopup.
    /// </summary>
    string setedBonusType = string.Empty;

    /// <summary>
    /// Units currently assigned, from 0 to 3.
    /// </summary>
    int setedBonusCount = 0;

    Interface inter;

    Product[] innerProducts;

    static Dictionary<string, int> yp;
    

    void Start()
    {
        if (Tutorial.inBonusBtnTeachProcess)
        {
            Tutorial.inBonusBtnTeachProcess = false;
            DB.setTutorDoneByType(TutorialType.BonusButton);
            Interface.obj.disableTooltip();
            Interface.obj.toggleBonusBtnArrow(false);
        }
        // Reparented objects stop being children, so they are unaffected by this popup's scale
        // animation and need clearSubObjects to destroy them.
        foreach (Transform t in outerObjects)
        {
            if (t != null)
            {
                t.SetParent(transform.parent, false);
            }
        }
        animatedShowByTime();
        inter = Interface.obj;
        // In either tutorial the close button stays disabled until the taught bonus is chosen.
        if (isInSlowMoTutor())
        {
            closeBtn.interactable = false;
            tutorArrowSlow.showIcon(false);
        }
        else if (isInCheckpointTutor())
        {
            closeBtn.interactable = false;
            tutorArrowCheck.showIcon(false);
        }
        // Clears Interface assignments so they match the empty selection before the first fill.
        inter.dropBonuses();
        fillPopup();
    }

    public void buttonClick()
    {
        SoundManager.obj.playAudio("ButtonClick", ChannelType.Default);
    }

    bool isInSlowMoTutor()
    {
        if (Application.loadedLevel == 2 && !DB.getTutorDoneByType(TutorialType.UseSlowMo))
            return true;
        return false;
    }

    bool isInCheckpointTutor()
    {
        if (Application.loadedLevel == 3 && !DB.getTutorDoneByType(TutorialType.UseCheckpoint))
            return true;
        return false;
    }

    /// <summary>
    /// Caps the display at "99+", e.g. 150 shows "99+" while 99 shows "99".
    /// </summary>
    string getBonusCountString(int c)
    {
        string s = string.Empty;
        if (c > 99)
        {
            s = "99+";
        }
        else
            s = c.ToString();
        return s;
    }

    /// <summary>
    /// Shows stock for all three bonuses and zeroes the take counters. For the selected type it
    /// shows the taken amount and the remaining stock, e.g. 5 Life with 3 selected shows "2" and a
    /// take count of 3.
    /// </summary>
    void fillPopup()
    {
        string lifeBonusCount = getBonusCountString(DB.obj.getBonusInfo().Life);
        string slowMoBonusCount = getBonusCountString(DB.obj.getBonusInfo().SlowMo);
        string chekpointBonusCount = getBonusCountString(DB.obj.getBonusInfo().Checkpoint);

        lifeTakeCounter.setCount(0);
        slowMoTakeCounter.setCount(0);
        checkpointTakeCounter.setCount(0);

        int counter = 0;



        switch (setedBonusType)
        {
            case "Life":
                lifeBonusCount = getBonusCountString(DB.obj.getBonusInfo().Life - setedBonusCount);
                lifeTakeCounter.setCount(setedBonusCount);
                break;
            case "SlowMo":
                slowMoBonusCount = getBonusCountString(DB.obj.getBonusInfo().SlowMo - setedBonusCount);
                slowMoTakeCounter.setCount(setedBonusCount);
                break;
            case "Checkpoint":
                chekpointBonusCount = getBonusCountString(DB.obj.getBonusInfo().Checkpoint - setedBonusCount);
                checkpointTakeCounter.setCount(setedBonusCount);
                break;
        }


        lifeCounter.setText(lifeBonusCount);
        slowMoCounter.setText(slowMoBonusCount);
        checkpointCounter.setText(chekpointBonusCount);
    }

    /// <summary>
    /// Acts only when something is selected: it clears the Interface, removes all three highlights
    /// and refreshes the counts.
    /// </summary>
    void resetBonusCount()
    {
        if (setedBonusCount > 0 && setedBonusType.Length > 0)
        {
            setedBonusCount = 0;
            setedBonusType = string.Empty;
            inter.dropBonuses();
            lifeCounter.unactive();
            slowMoCounter.unactive();
            checkpointCounter.unactive();
            fillPopup();
        }
    }

    /// <summary>
    /// Looks up the cached inner consumable whose id is the bonus type name. It opens a Store popup
    /// whose buy delegate refreshes this popup, and does nothing if no product matches.
    /// </summary>
    public void buyBonus(BonusType type)
    {
        Store.init();
        if (innerProducts == null)
            innerProducts = Store.getInnerConsumableProducts();
        Product prod = Store.getProdById(innerProducts, type.ToString());
        if (prod != null)
        {
            PopupStore st = Popup.createPopup(PopupType.Store) as PopupStore;
            st.fromMenu = false;
            st.setProduct(prod);
            st.setBuyDelegate(buyCallback);
        }
    }

    public void buyCallback()
    {
        fillPopup();
    }

    /// <summary>
    /// Receives the product through sendMessage's object[]. Outer consumables go to
    /// Store.buyProduct. Inner ones are spent if one can be bought, otherwise the crystal purchase
    /// flow starts with this object as its receiver.
    /// </summary>
    public void callbackBuyProduct(object[] _param)
    {
        Product prod = _param[0] as Product;
        if (prod.Type == ProductType.OuterConsumable)
        {
            Store.buyProduct(prod);
        }
        else
        {
            if (prod.canBuy(1))
            {
                prod.buyProduct(1);
                fillPopup();
            }
            else
            {
                prod.buyMoreCrystal(gameObject);
            }
        }
    }

    /// <summary>
    /// Blocked in both tutorials. It assigns the smaller of the stock and 3, e.g. a stock of 2
    /// assigns 2 and a stock of 7 assigns 3.
    /// </summary>
    public void chooseLife()
    {
        if (isInSlowMoTutor() || isInCheckpointTutor())
            return;

        if (setedBonusType == "Life")
        {
            resetBonusCount();
            return;
        }
        resetBonusCount();
        if (DB.obj.getBonusInfo().Life > 0)
        {
            setedBonusType = "Life";
            if (DB.obj.getBonusInfo().Life > 2)
            {
                inter.assignBonuses(3, BonusType.Life);
                setedBonusCount = 3;
            }
            else
            {
                inter.assignBonuses(DB.obj.getBonusInfo().Life, BonusType.Life);
                setedBonusCount = DB.obj.getBonusInfo().Life;
            }
            lifeCounter.active();
            fillPopup();
            buttonClick();
        }
        else
        {
            buyLife();
        }
    }

    public void buyLife()
    {
        buyBonus(BonusType.Life);
    }

    public void buySlowMo()
    {
        buyBonus(BonusType.SlowMo);
    }

    public void buyCheckpoint()
    {
        buyBonus(BonusType.Checkpoint);
    }

    /// <summary>
    /// In the SlowMo tutorial, an active selection cannot be toggled off, and the checkpoint
    /// tutorial blocks this choice entirely. The tutorial unlock happens before the stock check.
    /// </summary>
    public void chooseSlowMo()
    {
        if ((isInSlowMoTutor() && slowMoCounter.isActive)
            || isInCheckpointTutor())
            return;

        if (setedBonusType == "SlowMo")
        {
            resetBonusCount();
            return;
        }

        resetBonusCount();

        if (isInSlowMoTutor())
        {
            closeBtn.interactable = true;
            tutorArrowSlow.hideIcon();
            tutorArrowOk.showIcon(false);
        }
        

        if (DB.obj.getBonusInfo().SlowMo > 0)
        {
            setedBonusType = "SlowMo";
            if (DB.obj.getBonusInfo().SlowMo > 2)
            {
                inter.assignBonuses(3, BonusType.SlowMo);
                setedBonusCount = 3;
            }
            else
            {
                inter.assignBonuses(DB.obj.getBonusInfo().SlowMo, BonusType.SlowMo);
                setedBonusCount = DB.obj.getBonusInfo().SlowMo;
            }
            slowMoCounter.active();
            fillPopup();
            buttonClick();
        }
        else
        {
            buySlowMo();
        }
    }

    /// <summary>
    /// Mirrors chooseSlowMo with the roles of the two tutorials swapped.
    /// </summary>
    public void chooseCheckpoint()
    {
        if ((isInCheckpointTutor() && checkpointCounter.isActive)
            || isInSlowMoTutor())
            return;

        if (setedBonusType == "Checkpoint")
        {
            resetBonusCount();
            return;
        }
        resetBonusCount();

        if (isInCheckpointTutor())
        {
            closeBtn.interactable = true;
            tutorArrowCheck.hideIcon();
            tutorArrowOk.showIcon(false);
        }

        if (DB.obj.getBonusInfo().Checkpoint > 0)
        {
            setedBonusType = "Checkpoint";
            if (DB.obj.getBonusInfo().Checkpoint > 2)
            {
                inter.assignBonuses(3, BonusType.Checkpoint);
                setedBonusCount = 3;
            }
            else
            {
                inter.assignBonuses(DB.obj.getBonusInfo().Checkpoint, BonusType.Checkpoint);
                setedBonusCount = DB.obj.getBonusInfo().Checkpoint;
            }
            checkpointCounter.active();
            fillPopup();
            buttonClick();
        }
        else
        {
            buyCheckpoint();
        }
    }

    /// <summary>
    /// Destroys the objects moved out in Start, which the popup's own Destroy no longer reaches.
    /// </summary>
    public void clearSubObjects()
    {
        foreach (Transform t in outerObjects)
        {
            if (t != null)
            {
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Ignored while a tutorial keeps the close button disabled. closeLastPopup also closes this
    /// popup through this method.
    /// </summary>
    public void closeMe()
    {
        if (!closeBtn.interactable)
            return;
        clearSubObjects();
        buttonClick();
        close();
    }
}

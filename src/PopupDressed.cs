/*
 * Wardrobe popup. setProducts builds, for each slot, the names of parts from bought or free
 * products and starts each slot at the player's default part. next/prev cycle a slot and dress the
 * player, instantiating each part on first use. closeMe closes directly when the skin is default;
 * otherwise it asks through a YesNo popup whose yes saves the skin and whose no restores the
 * defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupDressed : Popup {

    public SelectorButtons[] selectorBtns;

    public Sprite bgSprite;

    Product[] allProducts;
    /// <summary>
    /// Cache of instantiated parts keyed by name; values stay null until a part is first worn.
    /// </summary>
    Dictionary<string, GameObject> clothParts;
    /// <summary>
    /// One list per slot, in the order Hair, Eyes, Body, Legs, Shoes, as used when currIndexes is
    /// initialised.
    /// </summary>
    List<string>[] typedCloth;
    int[] currIndexes;


    public void setProducts(Product[] _prods)
    {
        allProducts = _prods;

        clothParts = new Dictionary<string, GameObject>();
        typedCloth = new List<string>[5];
        for (int i = 0; i < typedCloth.Length; i++)
        {
            typedCloth[i] = new List<string>();
        }
        currIndexes = new int[5];

        // Subid position j is the slot, so Subid arrays longer than five would index past
        // typedCloth. Empty names are skipped, and a name already seen in any product is not added
        // again.
        for (int i = 0; i < allProducts.Length; i++)
        {
            InnerNonConsumableProduct p = allProducts[i] as InnerNonConsumableProduct;
            if (p != null)
            {
                if (p.Bought || p.isFree())
                {
                    for (int j = 0; j < p.Subid.Length; j++)
                    {
                        if (p.Subid[j].Length > 0 && !clothParts.ContainsKey(p.Subid[j]))
                        {
                            clothParts.Add(p.Subid[j], null);
                            typedCloth[j].Add(p.Subid[j]);
                        }
                    }
                }
            }
        }
        // The empty Eyes entry is the "no part" option that setCloth turns into removing the
        // current eyes part.
        typedCloth[1].Add(string.Empty);
        currIndexes[0] = getCurIndexByName(RoomPlayer.obj.clothController.getDefClothPart(ClothPosition.Hair), 0);
        currIndexes[1] = getCurIndexByName(RoomPlayer.obj.clothController.getDefClothPart(ClothPosition.Eyes), 1);
        currIndexes[2] = getCurIndexByName(RoomPlayer.obj.clothController.getDefClothPart(ClothPosition.Body), 2);
        currIndexes[3] = getCurIndexByName(RoomPlayer.obj.clothController.getDefClothPart(ClothPosition.Legs), 3);
        currIndexes[4] = getCurIndexByName(RoomPlayer.obj.clothController.getDefClothPart(ClothPosition.Shoes), 4);
    }

    void toggleSelector(int _index, bool _activity)
    {
        if (_index < selectorBtns.Length)
        {
            if (selectorBtns[_index] != null && selectorBtns[_index].btns!=null)
            {
                foreach (UnityEngine.UI.Button b in selectorBtns[_index].btns)
                {
                    b.interactable = _activity;
                }
            }
        }
    }

    /// <summary>
    /// Enables the slot's buttons only when there are at least two options. Returns 0 when the name
    /// is not found.
    /// </summary>
    int getCurIndexByName(string _name, int _typeIndex)
    {
        if (typedCloth[_typeIndex].Count < 2)
        {
            toggleSelector(_typeIndex, false);
        }
        else
            toggleSelector(_typeIndex, true);
        for (int i = 0; i < typedCloth[_typeIndex].Count; i++)
        {
            if (typedCloth[_typeIndex][i] == _name)
            {
                return i;
            }
        }
        return 0;
    }

    GameObject getCloth(string _name)
    {
        if (clothParts[_name] == null)
        {
            clothParts[_name] = RoomPlayer.obj.instanceClothPart(_name);
        }
        return clothParts[_name];
    }

    void Start()
    {
        GameObject bg = Popup.getBG();
        if (bg != null)
        {
            Image bgImage = bg.GetComponent<Image>();
            if (bgImage != null)
            {
                bgImage.sprite = bgSprite;
            }
        }
        Menu.getMenu().backBtn.transform.SetParent(Menu.getMenu().transform, true);
        animatedShow();
    }

    /// <summary>
    /// An empty name removes the part. The switch maps only slots 0 and 1; any other slot falls
    /// back to Hair.
    /// </summary>
    void setCloth(int _index, int _typeIndex)
    {
        string partName = typedCloth[_typeIndex][_index];
        if (partName.Length == 0)
        {
            ClothPosition pos = ClothPosition.Hair;
            switch (_typeIndex)
            {
                case 0: pos = ClothPosition.Hair;
                    break;
                case 1: pos = ClothPosition.Eyes;
                    break;
            }
            RoomPlayer.obj.clothController.delCurPart(pos);
        }
        else
            RoomPlayer.obj.wearThisCloth(getCloth(partName));
    }

    /// <summary>
    /// Wraps forward, e.g. with 3 options index 2 becomes 0.
    /// </summary>
    public void nextCloth(int _typeIndex)
    {
        currIndexes[_typeIndex]++;
        if (currIndexes[_typeIndex] >= typedCloth[_typeIndex].Count)
            currIndexes[_typeIndex] = 0;
        setCloth(currIndexes[_typeIndex], _typeIndex);
        SoundManager.obj.playAudio("btnClick", ChannelType.Default);
    }

    /// <summary>
    /// Wraps backward from 0 to the last option.
    /// </summary>
    public void prevCloth(int _typeIndex)
    {
        currIndexes[_typeIndex]--;
        if (currIndexes[_typeIndex] < 0)
            currIndexes[_typeIndex] = typedCloth[_typeIndex].Count- 1;

        setCloth(currIndexes[_typeIndex], _typeIndex);
        SoundManager.obj.playAudio("btnClick", ChannelType.Default);
    }

    public void yesCallback()
    {
        RoomPlayer.obj.saveSkin();
        close();
    }

    public void noCallback()
    {
        RoomPlayer.obj.makeDefClothParts();
        close();
    }

    public void closeMe()
    {
        if (RoomPlayer.obj.clothController.isCurSkinIsDef())
            close();
        else
        {
            // yesCallback and noCallback are invoked on this object by name through sendMessage.
            PopupYesNo popup = createPopup(PopupType.YesNo, gameObject, "yesCallback") as PopupYesNo;
            popup.setTitle("wearThisCloth");
            popup.setNoMessage(gameObject, "noCallback");
        }
    }
}

/// <summary>
/// Buttons for one slot, enabled or disabled together by toggleSelector.
/// </summary>
[System.Serializable]
public class SelectorButtons
{
    public string name;
    public UnityEngine.UI.Button[] btns;
}

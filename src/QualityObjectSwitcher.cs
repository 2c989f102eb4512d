/*
 * Sorts the objects of this object's whole scene hierarchy into quality-tier lists by name
 * markers, then turns on the lists that match a chosen quality level. collectItems climbs from
 * this object to the root and walks every descendant depth-first. It files each object into a list
 * and deactivates each object it files. setLevelQuality later switches the matching lists back on
 * and never turns anything off, so objects of other tiers stay as collectItems left them. The
 * component on the object tagged "Menu" is reachable through the static obj property; others apply
 * the saved quality in Start when notFromPrefub is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualityObjectSwitcher : MonoBehaviour
{
    /// <summary>
    /// When true, Start applies GlobalVariables.quality itself; otherwise nothing is shown until
    /// setLevelQuality is called from outside.
    /// </summary>
    public bool notFromPrefub;

    [SerializeField]
    public  List<GameObject> lowObject;
    [SerializeField]
    public  List<GameObject> mediumObject;
    [SerializeField]
    public  List<GameObject> highObject;
    [SerializeField]
    public  List<GameObject> midHighObject;
    
    /// <summary>
    /// Lists ending in IOS hold objects whose names also carry "_NoAndroid"; collectItems fills
    /// them alongside the matching plain lists above.
    /// </summary>
    [SerializeField]
    public  List<GameObject> lowObjectIOS;
    [SerializeField]
    public  List<GameObject> mediumObjectIOS;
    [SerializeField]
	public  List<GameObject> highObjectIOS;
    [SerializeField]
	public  List<GameObject> midHighObjectIOS;
    [SerializeField]
    public List<GameObject> onlyForIOS;


    public static QualityObjectSwitcher iAm;

    /// <summary>
    /// Finds the switcher lazily on the object tagged "Menu" and caches it in iAm; with no such
    /// object or component it returns null and searches again on the next access.
    /// </summary>
    public static QualityObjectSwitcher obj
    {
        get
        {
            if (iAm == null)
            {
                GameObject menu = GameObject.FindGameObjectWithTag("Menu");
                
                if(menu != null)
                {
                    iAm = menu.GetComponent<QualityObjectSwitcher>();
                }
            }

            return iAm;
        }
    }

    private void Start()
    {
        if(notFromPrefub)
        {
            setLevelQuality(GlobalVariables.quality);
        }
    }

    public void setLevelQuality(int levelQuality)
    {
        bool iOSMode = false;

        // Level 1 shows the low list, 2 the medium list and 3 the high list; any other value shows
        // none of these three.
        switch (levelQuality)
        {
            case 1:
                arrayActivity(lowObject, true);
                break;
            case 2:
                arrayActivity(mediumObject, true);
                break;
            case 3:
                arrayActivity(highObject, true);
                break;
            default:
                break;
        }

        // Every level above 1 also shows midHighObject: level 2 gives medium plus midHigh, level 3
        // gives high plus midHigh, and a level such as 4 gives midHigh alone.
        if (levelQuality > 1)
        {
            arrayActivity(midHighObject, true);
        }

        // The iOS lists follow the same level mapping, plus onlyForIOS at every level, but only
        // when iOSMode is set.
        if (iOSMode)
        {
            switch (levelQuality)
            {
                case 1:
                    arrayActivity(lowObjectIOS, true);
                    break;
                case 2:
                    arrayActivity(mediumObjectIOS, true);
                    break;
                case 3:
                    arrayActivity(highObjectIOS, true);
                    break;
                default:
                    break;
            }

            if (levelQuality > 1)
            {
                arrayActivity(midHighObjectIOS, true);
            }

            arrayActivity(onlyForIOS, true);
        }
    }

    private void arrayActivity(List<GameObject> _arr, bool _activity)
    {
        foreach (GameObject obj in _arr)
        {
            // Empty slots and destroyed objects compare equal to null in Unity and are skipped
            // instead of throwing.
            if (obj != null)
            {
                obj.SetActive(_activity);
            }
        }
    }

    public void collectItems()
    {
        // Fresh lists replace the old ones, so collecting again does not duplicate entries.
        lowObject = new List<GameObject>();
        mediumObject = new List<GameObject>();
        highObject = new List<GameObject>();
        midHighObject = new List<GameObject>();

        lowObjectIOS = new List<GameObject>();
        mediumObjectIOS = new List<GameObject>();
        highObjectIOS = new List<GameObject>();
        midHighObjectIOS = new List<GameObject>();
        onlyForIOS = new List<GameObject>();

        Transform mapTr = transform;
        Transform rootTr = transform;

        // Climbs parents until none is left, so rootTr ends on the topmost ancestor and the search
        // covers the entire hierarchy this object belongs to.
        while (mapTr != null)
        {
            rootTr = mapTr;
            mapTr = mapTr.parent;
        }
        collectItemsRecurs(rootTr);

        Debug.Log("COLLECT PROCESS IS DONE");
    }

    /// <summary>
    /// Each object is classified before its children, and inactive children are visited too because
    /// childCount and GetChild include them.
    /// </summary>
    private void collectItemsRecurs(Transform _obj)
    {
        collectThisItem(_obj.gameObject);

        for (int i = 0; i < _obj.childCount; i++)
        {
            collectItemsRecurs(_obj.GetChild(i));
        }
    }

    private void collectThisItem(GameObject _obj)
    {

        // Markers are checked in the order _LowRes, _MidRes, _HighRes, _MidHighRes and only the
        // first match counts, so "Tree_LowRes_HighRes" lands in lowObject alone; "_MidHighRes"
        // contains neither "_MidRes" nor "_HighRes", so such objects reach their own branch.
        if (_obj.name.Contains("_LowRes"))
        {
            // Inside each tier, "_NoAndroid" diverts the object to that tier's IOS list instead of
            // the plain one.
            if(_obj.name.Contains("_NoAndroid"))
            {
                lowObjectIOS.Add(_obj);
            }
            else
            {
                lowObject.Add(_obj);
            }
            _obj.SetActive(false);
        }
        else
        if (_obj.name.Contains("_MidRes"))
        {
            if (_obj.name.Contains("_NoAndroid"))
            {
                mediumObjectIOS.Add(_obj);
            }
            else
            {
                mediumObject.Add(_obj);
            }
            _obj.SetActive(false);
        }
        else
        if (_obj.name.Contains("_HighRes"))
        {
            if (_obj.name.Contains("_NoAndroid"))
            {
                highObjectIOS.Add(_obj);
            }
            else
            {
                highObject.Add(_obj);
            }
            _obj.SetActive(false);
        }
        else
        if (_obj.name.Contains("_MidHighRes"))
        {
            if (_obj.name.Contains("_NoAndroid"))
            {
                midHighObjectIOS.Add(_obj);
            }
            else
            {
                midHighObject.Add(_obj);
            }
            _obj.SetActive(false);
        }
        else if (_obj.name.Contains("_NoAndroid"))
        {
            onlyForIOS.Add(_obj);
            _obj.SetActive(false);
        }
    }
}

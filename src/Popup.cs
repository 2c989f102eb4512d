/*
 * Base component for on-screen popups. createPopup loads a prefab by type name and parents it,
 * together with a dimming background, under the object tagged "Menu". It also increments a global
 * open-popup count and, except for a listed set of types, appends the popup to a static list.
 * Subclasses call animatedShow or animatedShowByTime to grow from zero scale with an elastic ease.
 * close plays a sound, decrements the count, fires the optional callback, destroys the background
 * and leaves the list before destroying itself. closeLastPopup treats that list as a stack and
 * closes the newest live entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Popup: MonoBehaviour
{
    /// <summary>
    /// Target of sendMessage; when null, sendMessage does nothing.
    /// </summary>
    protected GameObject messageReceiver;

    /// <summary>
    /// Method name passed to SendMessage on the receiver.
    /// </summary>
    protected string message;

    /// <summary>
    /// When non-null, the whole array reaches the receiver as one argument, so the receiving method
    /// must accept object[].
    /// </summary>
    protected object[] param;

    /// <summary>
    /// Background instance destroyed by close; createPopup assigns it even when no receiver is
    /// given.
    /// </summary>
    protected GameObject bg;

    /// <summary>
    /// Invoked by close while the popup and its background still exist.
    /// </summary>
    Callback callback;

    /// <summary>
    /// Set by createPopup; getScaleFactor picks the show-animation multiplier from it.
    /// </summary>
    protected PopupType popupType;

    protected float locScale = 1.0f;

    /// <summary>
    /// Most recently created background, from createBG or createPopup; each creation overwrites it,
    /// so getBG and clearBG reach only the latest one.
    /// </summary>
    static GameObject _bg;

    /// <summary>
    /// createPopup calls this only when a receiver is passed, so bg is also set separately there.
    /// </summary>
    public void setReceiver(GameObject _messageReceiver, GameObject _bg, string _message, object[] _param = null)
    {
        messageReceiver = _messageReceiver;
        message = _message;
        param = _param;
        bg = _bg;
    }

    public void setCallback(Callback _callback)
    {
        callback = _callback;
    }

    /// <summary>
    /// SendMessage with param delivers the object[] as a single argument, e.g.
    /// PopupBonuses.callbackBuyProduct reads the product from _param[0].
    /// </summary>
    protected void sendMessage()
    {
        if (messageReceiver == null)
            return;
        if (param != null)
            messageReceiver.SendMessage(message, param);
        else
            messageReceiver.SendMessage(message);
    }

    /// <summary>
    /// The callback runs before anything is destroyed. removeFromPool precedes Destroy so
    /// closeLastPopup cannot pick this popup again during the rest of the frame.
    /// </summary>
    protected void close()
    {
        Menu.btnSound();
        GlobalVariables.popupCreated--;
        // Clamped so an extra close cannot leave the count below zero.
        if (GlobalVariables.popupCreated < 0)
        {
            GlobalVariables.popupCreated = 0;
        }
        if (callback != null)
        {
            callback();
        }
        Destroy(bg);
        removeFromPool(this);
        Destroy(gameObject);
    }

    #region Animate show
    /// <summary>
    /// Scale is zeroed before the coroutine starts so the first frame does not draw at full size.
    /// The coroutine is started by name, so the string must match the method name.
    /// </summary>
    protected void animatedShow()
    {
        transform.localScale = Vector3.zero;
        StartCoroutine("animateScale", transform);
    }

    /// <summary>
    /// Uses the Time.time variant, whose clock follows Time.timeScale and so stops advancing while
    /// the scale is zero.
    /// </summary>
    protected void animatedShowByTime()
    {
        transform.localScale = Vector3.zero;
        StartCoroutine("animateScaleByTime", transform);
    }

    protected IEnumerator animateScaleByTime(Transform _obj)
    {
        float duration = 1f;
        float startTime = Time.time;
        SoundManager.obj.playAudio("popup", ChannelType.Default);
        float multiplier = getScaleFactor();
        Debug.Log("Resolution: "+Screen.width+"x"+Screen.height);
        Debug.Log("Popup multiplier=" + multiplier);
        // ElasticEaseOut maps elapsed time to a progress value ending at 1, then multiplies it by
        // the resolution factor on all three axes.
        while (Time.time < startTime + duration)
        {
            float delta = Ani.ElasticEaseOut(Time.time - startTime, 0f, 1f, duration);
            _obj.localScale = new Vector3(delta * multiplier, delta * multiplier, delta * multiplier);
            yield return new WaitForEndOfFrame();
        }
        // Sets the exact final scale because the last loop frame can stop short of full progress.
        // This replaces any scale set earlier, such as the doubling in createPopup.
        _obj.localScale = new Vector3(1f * multiplier, 1f * multiplier, 1f * multiplier);
    }

    protected IEnumerator animateScale(Transform _obj)
    {
        float duration = 1.0f;
        // Unscaled time lets this animation run regardless of Time.timeScale.
        float startTime = Time.unscaledTime;
        SoundManager.obj.playAudio("popup", ChannelType.Default);
        float multiplier = getScaleFactor();
        Debug.Log("Resolution: " + Screen.width + "x" + Screen.height);
        Debug.Log("Popup multiplier=" + multiplier);
        while (Time.unscaledTime<startTime + duration)
        {
            float delta = Ani.ElasticEaseOut(Time.unscaledTime - startTime, 0f, 1f, duration);
            _obj.localScale = new Vector3(delta * multiplier, delta * multiplier, delta * multiplier);
            yield return new WaitForEndOfFrame();
        }
        _obj.localScale = new Vector3(1f * multiplier, 1f * multiplier, 1f * multiplier);
        
    }
    #endregion

    /// <summary>
    /// Without a canvas argument it parents to the object tagged "Menu". The new background also
    /// becomes the shared _bg.
    /// </summary>
    public static GameObject createBG(GameObject canvas = null)
    {
        if (canvas == null)
        {
            canvas = GameObject.FindGameObjectWithTag("Menu");
        }
        GameObject newBG = Instantiate(Resources.Load("Popup/PopupBG")) as GameObject;
        newBG.transform.SetParent(canvas.transform, false);
        _bg = newBG;
        return _bg;
    }

    public static GameObject getBG()
    {
        return _bg;
    }

    /// <summary>
    /// Destroys only the most recently created background.
    /// </summary>
    public static void clearBG()
    {
        Destroy(_bg);
    }

    public static PopupProgress showProgress()
    {
        return createPopup(PopupType.Progress) as PopupProgress;
    }

    /// <summary>
    /// Loads the prefab at "Popup/Popup" plus the type name, e.g. PopupType.Store loads
    /// "Popup/PopupStore". GetComponent&lt;Popup&gt; then returns that prefab's subclass.
    /// </summary>
    public static Popup createPopup(PopupType type, GameObject _messageReceiver = null, string _message = "", object[] _param = null)
    {
        GameObject parent = GameObject.FindGameObjectWithTag("Menu");
        GameObject bg = Instantiate(Resources.Load("Popup/PopupBG")) as GameObject;
        _bg = bg;

        GameObject popup = Instantiate(Resources.Load("Popup/Popup" + type.ToString())) as GameObject;

        // The background is parented before the popup, so it becomes the earlier sibling and is
        // drawn behind it.
        bg.transform.SetParent(parent.transform, false);
        popup.transform.SetParent(parent.transform, false);

        Popup popupItem = popup.GetComponent<Popup>();
        popupItem.popupType = type;

        popupItem.bg = _bg;

        if (_messageReceiver != null)
        {
            popupItem.setReceiver(_messageReceiver, bg, _message, _param);
        }
        GlobalVariables.popupCreated++;
        // On screens wider than 2000 pixels every type except Snapshot is doubled in size.
        if (Screen.width > 2000 && type != PopupType.Snapshot)
        {
            popupItem.transform.localScale *= 2;
        }

        // Store popups are pooled only when the loaded level index is above 1. The other listed
        // types are never pooled, so closeLastPopup cannot close them.
        if (type != PopupType.BuyCrystal && type != PopupType.Dressed && (type != PopupType.Store || (type == PopupType.Store && Application.loadedLevel > 1))
            && type != PopupType.Progress && type!= PopupType.Win && type!=PopupType.Pause)
        {
            addToPool(popupItem);
        }

        return popupItem;
    }

    public static List<Popup> popupPool;

    /// <summary>
    /// Skips null entries; a destroyed Unity object compares equal to null, so stale entries are
    /// not counted.
    /// </summary>
    public static int countPopupInPool()
    {
         
        int c = 0;
        if (popupPool != null)
        {
            for (int i = 0; i < popupPool.Count; i++)
            {
                if ((popupPool[i] != null))
                {
                    c++;
                }
            }
        }
        return c;
    }

    /// <summary>
    /// Creates the list lazily and ignores duplicates.
    /// </summary>
    static void addToPool(Popup _p)
    {
        if (popupPool == null)
            popupPool = new List<Popup>();
        if (!popupPool.Contains(_p))
            popupPool.Add(_p);
    }

    static void removeFromPool(Popup _p)
    {
        if (popupPool != null)
        {
            popupPool.Remove(_p);
        }
    }

    /// <summary>
    /// Walks from the newest entry back, skipping destroyed ones, and acts only on the first live
    /// entry. If that entry is a PopupContentLoad, nothing is closed at all.
    /// </summary>
    public static void closeLastPopup()
    {
        if (popupPool != null)
        {
            for (int i = popupPool.Count - 1; i >= 0; i--)
            {
                if (popupPool[i] != null)
                {
                    if (popupPool[i].GetType() == typeof(PopupContentLoad))
                    {
                        return;
                    }
                    // Bonuses, Store and BuyLoc go through closeMe so their own cleanup runs instead of
                    // the plain close.
                    if (popupPool[i].GetType() == typeof(PopupBonuses))
                    {
                        PopupBonuses bonusPopup = popupPool[i] as PopupBonuses;

                        bonusPopup.closeMe();
                        
                    }
                    else if (popupPool[i].GetType() == typeof(PopupStore))
                    {
                        PopupStore storePopup = popupPool[i] as PopupStore;
                        storePopup.closeMe();
                       
                    }
                    else if (popupPool[i].GetType() == typeof(PopupBuyLoc))
                    {
                        (popupPool[i] as PopupBuyLoc).closeMe();
                    }
                    else
                    {
                        popupPool[i].close();
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 on screens 2000 pixels wide or less. Above that width it returns 1.2 for Store,
    /// AchievementList and LeaderBoard, 1 for Dressed and Snapshot, and 1.3 otherwise; e.g. a
    /// Message popup at 2560 pixels wide gets 1.3.
    /// </summary>
    protected float getScaleFactor()
    {
        float factor = 1f;
        if (Screen.width > 2000)
        {
            if (popupType == PopupType.Store || popupType == PopupType.AchievementList || popupType == PopupType.LeaderBoard)
            {
                factor = 1.2f;
            }
            else if (popupType == PopupType.Dressed || popupType == PopupType.Snapshot)
            {
                factor = 1f;
            }
            else if (popupType == PopupType.Snapshot)
            {
                factor = 1f;
            }
            else
            {
                factor = 1.3f;
            }
        }
        return factor;
    }

    /// <summary>
    /// Computes the screen diagonal in inches, e.g. 1536x2048 at 264 dpi gives 5.82 by 7.76 inches
    /// and a diagonal of about 9.7, so it returns true. If Screen.dpi reports 0, the divisions give
    /// infinity and the result is true.
    /// </summary>
    public static bool isTablet()
    {
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;
        float diag = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
        Debug.Log("Getting device inches: " + diag);
        return diag > 6.5f;
    }
}

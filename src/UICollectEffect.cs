/*
 * Flies a particle effect between two UI transforms and, on arrival, credits the player with
 * crystals or a bonus before calling an optional callback. getUICollectEffect instantiates the
 * prefab under the menu or interface and registers the callback; show then sets the color and
 * starts moveCor. creditReward is guarded by done, so whichever comes first, arrival or the
 * object's destruction, grants the reward and the later call does nothing. If either transform is
 * missing or disappears mid-flight, the object is destroyed at once, and OnDestroy still credits
 * the reward.
 */
using UnityEngine;
using System.Collections;

public class UICollectEffect : MonoBehaviour 
{
    public ParticleSystem particleSpirit;

    Transform from, to;
    float duration;
    EffetColorType colorType;
    int addCount;

    bool done = false;
    Callback cb;


    public void show(Transform _from, Transform _to, float _duration, EffetColorType _colorType, int _addCount)
    {
        from = _from;
        to = _to;
        duration = _duration;
        colorType= _colorType;
        addCount = _addCount;
        if (from == null || to == null)
        {
            beforeEnd(true);
            return;
        }
        // Particle color follows the reward type, for example magenta for crystals.
        particleSpirit.startColor = getColorByType(colorType);
        StartCoroutine("moveCor");
    }

    public void setDelegate(Callback _cb)
    {
        cb = _cb;
    }

    IEnumerator moveCor()
    {
        if (from == null || to == null)
        {
            beforeEnd(true);
            yield break;
        }
        particleSpirit.transform.position = from.position;
        particleSpirit.gameObject.SetActive(true);
        // Unscaled time keeps the flight moving even when the game's time scale is slowed or zero.
        float startTime = Time.unscaledTime;
        while (Time.unscaledTime - startTime < duration)
        {
            float delta = Ani.easingByString("QuadEaseInOut", Time.unscaledTime - startTime, 0, 1, duration);

            if (from == null || to == null)
            {
                beforeEnd(true);
                yield break;
            }
            // Endpoint positions are read on every frame, so the effect follows endpoints that
            // move.
            particleSpirit.transform.position = Vector3.Lerp(from.position, to.position, delta);
            yield return new WaitForEndOfFrame();
        }
        if (from == null || to == null)
        {
            beforeEnd(true);
            yield break;
        }
        particleSpirit.transform.position = to.position;
        // Stops emitting while existing particles fade out; the WaitForSeconds below counts scaled
        // time.
        particleSpirit.emissionRate = 0;
        beforeEnd();
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    void beforeEnd(bool instant = false)
    {
        if (instant)
        {
            StopCoroutine("moveCor");
            Destroy(gameObject);
        }
        else
        {
            creditReward();
        }
    }

    void creditReward()
    {
        if (!done)
        {
            done = true;
            bool needSave = false;
            if (addCount != 0)
            {
                switch (colorType)
                {
                    case EffetColorType.Crystal:
                        // Crystals raise both counters by addCount; an addCount of 0 skips the
                        // database but still calls the callback.
                        DB.obj.getPlayerInfo().crystalsCount += addCount;
                        DB.obj.getPlayerInfo().currentCrystalsCount += addCount;
                        needSave = true;
                        break;
                    case EffetColorType.Life:
                        DB.obj.getBonusInfo().Life += addCount;
                        needSave = true;
                        break;
                    case EffetColorType.Checkpoint:
                        DB.obj.getBonusInfo().Checkpoint += addCount;
                        needSave = true;
                        break;
                    case EffetColorType.SlowMo:
                        DB.obj.getBonusInfo().SlowMo += addCount;
                        needSave = true;
                        break;
                    default:
                        break;
                }
            }
            if (needSave)
            {
                // Saving happens once per effect for any of the four reward types.
                DB.obj.savePlayerInfo(true);
            }
            if (cb != null)
            {
                cb();
            }
        }
    }

    void OnDestroy()
    {
        creditReward();
    }

    //-----------------------------
    // STATIC
    //-----------------------------

    public static UICollectEffect getUICollectEffect(CollectEffectType _type, Callback _cb = null)
    {
        // The prefab path is built from the enum name, so a value X loads Popup/UICollectX; the
        // method returns null if there is no such prefab.
        GameObject prefab = Resources.Load<GameObject>("Popup/UICollect" + _type);
        if (prefab != null)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            // Parented to the menu when one exists, otherwise to the game interface.
            go.transform.parent = Menu.getMenu() != null ? Menu.getMenu().transform : Interface.obj.transform;
            UICollectEffect p = go.GetComponent<UICollectEffect>();
            p.setDelegate(_cb);
            return p;
        }
        return null;
    }

    public static void addCrystal(Transform _from, Transform _to, CollectEffectType _type, int _count, float _duration = 0.9f)
    {
        // _type picks only the prefab; the reward and its color are always crystals.
        getUICollectEffect(_type).show(_from, _to, _duration, EffetColorType.Crystal, _count);
    }

    public static Color getColorByType(EffetColorType colorType)
    {
        switch(colorType)
        {
            case EffetColorType.Crystal:
                return new Color(1, 0, 1, 1);
            case EffetColorType.Life:
                return Color.red;
            case EffetColorType.Checkpoint:
                return Color.green;
            case EffetColorType.SlowMo:
                return Color.cyan;
            default:
                return Color.yellow;
        }
    }
}

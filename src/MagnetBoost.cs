/*
 * Power-up that acts as a magnet for boostDuration seconds. It widens the pickup collider of each
 * active item listed by the interface and turns on the player's magnet effect, with a draining
 * timer. Both are undone when time runs out or another boost replaces this one.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class MagnetBoost : Boost
{
    public float boostDuration = 3;

    public override void collected()
    {
		base.collected();
        StartCoroutine("boostProcess");
    }

    IEnumerator boostProcess()
    {
        onStart();

        Player.obj.playEmotion(PlayerEmotions.Fall, 100);
        Interface.obj.setTooltip("magnetBoost");
        iterateCollectedItems(true);
        Player.obj.effects.enableMagnet();
        
        float startTime = Time.time;

        while (Time.time < startTime + boostDuration)
        {
            setProgress(1 - ((Time.time - startTime) / boostDuration));
            yield return new WaitForEndOfFrame();
        }

        setProgress(0);
        disableEffect();

        Player.obj.playEmotion(PlayerEmotions.Relieve, 100);
        Interface.obj.disableTooltip();

        yield return new WaitForSeconds(0.6f);
        onDestroy();
    }

    public override void disableEffect()
    {
        // It also turns off the player's shield, whatever enabled it.
        Player.obj.shield.disableShield();
        iterateCollectedItems(false);
        Player.obj.effects.disableMagnet();
    }
    
    /// <summary>
    /// Only items whose info object is active in the hierarchy and which still return an item are
    /// changed, and only at the start and end.
    /// </summary>
    void iterateCollectedItems(bool boost)
    {
        for (int i = 0; i < Interface.obj.collectedItem.Count; i++)
        {    
            CollectedItemInfo item = Interface.obj.collectedItem[i];
            if(item != null && item.gameObject.activeInHierarchy)
                if (item.getItem() != null)
                {
                    if (boost) item.getItem().boostColliderRadius();
                    else item.getItem().resetColliderRadius();
                }
        }
    }

}

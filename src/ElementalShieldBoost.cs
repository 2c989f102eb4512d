/*
 * Power-up that gives the player an elemental shield for shieldDuration seconds, showing a
 * draining timer, emotions and a tooltip named after the shield type, then removes itself.
 */
using UnityEngine;
using System.Collections;

public class ElementalShieldBoost : Boost
{
    public ShieldType type; 
    public float shieldDuration = 3;

    public override void collected()
    {
        base.collected();
        StartCoroutine("shieldProcess");
    }

    public override void disableEffect()
    {
        Player.obj.shield.disableShield();
    }

    IEnumerator shieldProcess()
    {
        onStart();

        Player.obj.playEmotion(PlayerEmotions.Fall, 100);
        Interface.obj.setTooltip(type.ToString() + "Shield");
        Player.obj.shield.enableShield(type);
            
            float startTime = Time.time;
            
            while(Time.time < startTime+shieldDuration)
            {
                // The fill falls from 1 to 0; with a duration of 3, one second in it is about
                // 0.67.
                setProgress(1-((Time.time-startTime)/shieldDuration));
                yield return new WaitForEndOfFrame();
            }

            setProgress(0);
            disableEffect();
            Player.obj.playEmotion(PlayerEmotions.Relieve, 100);
            Interface.obj.disableTooltip();
            
            // The object lives 0.6 seconds after the effect ends before onDestroy removes it and
            // its timer.
            yield return new WaitForSeconds(0.6f);
            onDestroy();
    }

}

/*
 * Base for timed power-ups, where only one boost runs at a time, held in the static curBoost. A
 * subclass calls onStart when its effect begins, which ends and destroys the previous boost and
 * creates a UI timer image. setProgress updates the timer's fill, and onDestroy removes both timer
 * and boost.
 */
using UnityEngine;

public class Boost : CollectedItem
{
    GameObject boostTimerObj;
    UnityEngine.UI.Image boostTimer;

    public static bool inSpeedBoost = false;
    public static Boost curBoost;

    public override void disableMe()
    {
        // Only the mesh is hidden; the object stays active so the subclass coroutine keeps
        // running.
        MeshRenderer rend = transform.GetComponent<MeshRenderer>();
        if (rend != null) rend.enabled = false;
    }

    public virtual void disableEffect() { }

    protected void onStart()
    {
        if (curBoost != null)
        {
            curBoost.disableEffect();
            curBoost.onDestroy();
        }

        curBoost = this;

        if (boostTimerObj == null)
        {
            GameObject timerPrefab = Resources.Load<GameObject>("Bonuses/BonusTimer");
            if (timerPrefab != null)
            {
                boostTimerObj = Instantiate(timerPrefab) as GameObject;
                boostTimerObj.transform.SetParent(Interface.obj.transform, false);
                boostTimerObj.name = transform.name + "_timer";
                boostTimer = boostTimerObj.GetComponent<UnityEngine.UI.Image>();

                // The timer takes the third material's color at 0.7 alpha when the renderer has
                // more than two materials.
                if (boostTimer != null && transform.renderer.materials.Length > 2)
                {
                    Color col = transform.renderer.materials[2].color;
                    col.a = 0.7f;
                    boostTimer.color = col;
                }
            }
        }
    }

    protected void setProgress(float delta)
    {
        if (boostTimer != null) boostTimer.fillAmount = delta;
    }

    protected void onDestroy()
    {
        if (boostTimerObj != null) Destroy(boostTimerObj);
        Destroy(gameObject);
    }
}

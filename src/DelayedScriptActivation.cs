/*
 * Sends each entry's message to its object once that entry's delay has passed since run, polling
 * every frame in a coroutine. Start first records the largest delay, which bounds how long polling
 * lasts, and only then may fire run immediately.
 */
using UnityEngine;
using System.Collections;

public class DelayedScriptActivation : TagTrigger
{
    public bool playOnStart;
    public DelayedScriptInfo[] scriptInfo;
    /// <summary>
    /// Largest delay; if it stays zero, run starts no coroutine, so no entry is ever sent.
    /// </summary>
    private float maxTime;

    void Start()
    {
        if (button != null)
        {
            button.setControlObj(transform);
        }

        foreach (DelayedScriptInfo info in scriptInfo)
        {
            if (info.delay > maxTime)
            {
                maxTime = info.delay;
            }
        }

        if (playOnStart)
        {
            run(transform);
        }
    }

    public override void run(Transform destructor)
    {
        if (maxTime > 0f)
        {
            StartCoroutine("screnarioBody");
        }
    }

    private IEnumerator screnarioBody()
    {
        float startTime = Time.time;
        while (Time.time <= startTime + maxTime + 0.5f)
        {
            float deltaTime = Time.time - startTime;

            foreach (DelayedScriptInfo info in scriptInfo)
            {
                if (info.obj != null && deltaTime >= info.delay)
                {
                    info.obj.SendMessage(info.message);
                    // Clearing obj marks the entry as sent, so each entry fires at most once per
                    // component lifetime, even across later runs.
                    info.obj = null;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
}

[System.Serializable]
public class DelayedScriptInfo
{
    public Transform obj;
    public float delay;
    public string message = "turnOn";
}

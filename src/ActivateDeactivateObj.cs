/*
 * Switches a set of ComplexObject entries (objects, messages, colors, materials and particles)
 * over time. It fires when a collider tagged tagActivator enters, through a linked Button, through
 * playOnStart, or through the turnOn and turnOff methods. TurnOn and TurnOff restart one coroutine
 * after setting mark to the isOn value that entries must still have to need turning. Each frame,
 * the coroutine turns any pending entry whose delay has passed. It stops once no entry is pending
 * or after 10 seconds.
 */
using UnityEngine;
using System.Collections;


public class ActivateDeactivateObj : ObjActivator {
    public string tagActivator = string.Empty;
    public ObjectWithBool[]   objectsActivate;
    public ObjectWithStringDelay[] objectsMessage;
    public ObjectWithColor[] changeColors;
    public ObjectWithMaterial[] changeMaterials;
    public ObjectWithParticle[] playParticles;
    public Button button;
    public bool playOnStart;
    public bool playOnce;
    /// <summary>
    /// False while turning on, so entries still off get turned; true while turning off.
    /// </summary>
    private bool mark = false;

    private bool done = false;

    void Start()
    {
        if (button != null)
        {
            button.setControlObj(this.transform, true);
        }

        if (playOnStart)
            TurnOn(null);
    }

    void turnOn()
    {
        TurnOn(null);
    }
    void turnOff()
    {
        TurnOff();
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {
        // With playOnce set, only the first TurnOn runs; TurnOff has no such limit.
        if (done && playOnce)
            return;
        done = true;

        StopCoroutine("turnOnProcess");
        mark = false;
        StartCoroutine("turnOnProcess");
    }

    private void TurnOff()
    {
        StopCoroutine("turnOnProcess");
        mark = true;
        StartCoroutine("turnOnProcess");
    }

     

     void OnTriggerEnter(Collider other)
     {
         if (other.tag == tagActivator)
         {
             turnOn();
         }
     }    

    

    IEnumerator turnOnProcess()
    {
        float startTime = Time.time;

        while (Time.time < startTime+10)
        {
            // This local hides the field of the same name. It is reset every frame and cleared by
            // checkComObj whenever any entry is still pending.
            bool done = true;
            float curTime = Time.time - startTime;
            checkComObj(objectsActivate, curTime, ref done);
            checkComObj(objectsMessage, curTime, ref done);
            checkComObj(changeColors, curTime, ref done);
            checkComObj(changeMaterials, curTime, ref done);
            checkComObj(playParticles, curTime, ref done);
            if (done)
                break;
            yield return new WaitForEndOfFrame();
        }
    }

    void checkComObj(ComplexObject[] comObjs, float curTime, ref bool done)
    {
        foreach (ComplexObject obj in comObjs)
        {
            if (obj.obj != null)
            {
                if (obj.isOn == mark)
                {
                    done = false;

                    // Delay is measured from the start of the coroutine, so an entry with delay 2
                    // is turned on the first frame at least 2 seconds in.
                    if (obj.delay <= curTime)
                    {
                        obj.turn();
                    }
                }
            }
        }
    }
}

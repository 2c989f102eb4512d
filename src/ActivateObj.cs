/*
 * Sets listed objects active or inactive, after an optional delay, when a collider with the chosen
 * tag enters, when TurnOn is called, or through a linked Button. For a ground trap, a player who
 * enters while the shield type is GroundTraps does not fire it. Instead checkShield is set, and
 * OnTriggerStay fires the trap once if the shield changes while the player is still inside.
 */
using UnityEngine;
using System.Collections;

public class ActivateObj : ObjActivator {
    public bool activation = true; //true - включить указанные и/или выключить указанные, false - отключить указанные и/или включить указанные
    public float delay = 0;
    public GameObject[] obj; //объекты кторые надо включить
    public GameObject[] deactivateObj; //объекты которые надо выключить
    /// <summary>
    /// This field hides the inherited tag property within this class, and the trigger comparison
    /// uses it.
    /// </summary>
    public string tag = "Player"; //тэг,на который можно наткунуться
    public Button button;
    public bool isGroundTrap;

    private bool checkShield = false;
    private bool done = false;

    void Start()
    {
        if (button != null)
        {
            button.setControlObj(this.transform);
        }
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {

        // With a delay, the coroutine waits that many seconds and then activates; calling TurnOn
        // again starts another coroutine.
        if (delay > 0)
            StartCoroutine("delayCoroutine");
        else
            activate();
    }

    private void turnOn()
    {
        TurnOn();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == tag)
        {
            if (isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps)
            {
                checkShield = true;
            }
            else
                TurnOn(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            checkShield = false;
    }

    void OnTriggerStay(Collider other)
    {
        if (checkShield && !done)
        {
            if (other.tag == "Player" && Player.obj.shield.type != ShieldType.GroundTraps)
            {
                // done is set only on this path, so the shield-deferred activation happens once,
                // while direct entries can fire repeatedly.
                done = true;
                checkShield = false;
                TurnOn(other);
            }
        }
    }

    IEnumerator delayCoroutine()
    {
        yield return new WaitForSeconds(delay);
        activate();
    }

    private void activate()
    {
        foreach (GameObject go in obj)
        {
            if (go != null)
            {
                // Entries in obj take the activation value, while entries in deactivateObj are
                // always switched off.
                go.SetActive(activation);
            }
        }

        foreach (GameObject go in deactivateObj)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }
}

/*
 * Forwards a message when something with the configured tag enters, after an optional random
 * delay. TurnOn chooses immediate or delayed sending, send applies the tag, once and facing
 * checks, and sendToObj delivers the message to obj or to the entering object itself. Ground traps
 * are held back while a shielded player is inside, and fire from OnTriggerStay once the shield
 * changes.
 */
using System;
using UnityEngine;
using System.Collections;

public class TagSendMessage : ObjActivator
{
    /// <summary>
    /// This tag field hides the inherited Component.tag, so the comparisons below use the
    /// configured value, not this object's own tag.
    /// </summary>
    public string tag, message;
    public GameObject obj;
    /// <summary>
    /// A value of -999 means no argument; any other value is sent as the message's float parameter.
    /// </summary>
    public float floatVar = -999f;
    public bool justForward;
    public bool once = true;
    public float[] randomDelay;
    public Button button;
    [TooltipAttribute("Send message with object who triggered this.")]
    public bool withTarget;
    public bool isGroundTrap;
    /// <summary>
    /// Set when a shielded player enters a ground trap and cleared on exit; OnTriggerStay fires the
    /// trap only while it is set.
    /// </summary>
    private bool checkShield;

    protected bool done;

    void Start()
    {
        if (button != null)
        {
            button.setControlObj(transform);
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag == tag)
        {
            if (isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps)
            {
                checkShield = true;
                return;
            }

            TurnOn(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            checkShield = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        // done is set after TurnOn (which returns early once done is set with once), so the
        // trap fires here and cannot fire twice even if both paths run in one frame.
        if (checkShield && !done && other.tag == "Player" && Player.obj.shield.type != ShieldType.GroundTraps)
        {
            checkShield = false;
            TurnOn(other);
            done = true;
        }
    }

    private void turnOn()
    {
        TurnOn();
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {
        if (once && done) { return; }
        if (other == null)
        {
            // Without a collider the player is used, so if tag is not the player's tag, send
            // delivers nothing.
            other = Player.obj.collider;
        }

        if (randomDelay.Length > 0)
        {
            // Range is exclusive at the top, so every entry is equally likely; a zero entry or a
            // checkpoint restore sends immediately.
            float delay = randomDelay[UnityEngine.Random.Range(0, randomDelay.Length)];
            if (delay == 0 || fromCheckpoint)
            {
                send(other, fromCheckpoint);                
            }
            else
            {
                StartCoroutine(delayCor(delay, other));
            }
        }
        else
        {
            send(other, fromCheckpoint);
        }
    }

    IEnumerator delayCor(float delay, Collider other)
    {
        yield return new WaitForSeconds(delay);
        send(other);
    }

    public virtual void send(Collider other, bool fromCheckpoint = false)
    {
        if (other.tag == tag)
        {
            // done is set before the facing check, so with once a rejected angle still uses up the
            // trigger.
            done = true;
            if (justForward && Vector3.Angle(transform.forward, other.transform.forward) > 10)
            {
                return;
            }

            if (obj != null)
            {
                sendToObj(obj, other);
            }
            else
            {
                sendToObj(other.gameObject, other);
            }
        }
    }

    private void sendToObj(GameObject _obj, Collider _other = null)
    {
        if (withTarget)
        {
            _obj.SendMessage(message, _other);

        }
        else
        {
            if (floatVar != -999f)
            {
                if (_obj.activeInHierarchy)
                {
                    _obj.SendMessage(message, floatVar);
                }
            }
            else
            {
                if (_obj.activeInHierarchy)
                {
                    _obj.SendMessage(message);
                }
            }
        }
    }

    private void ColliderEnable()
    {
        collider.enabled = true;
    }
}

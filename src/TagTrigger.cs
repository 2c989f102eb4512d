/*
 * Base for the triggers above: a tagged trigger or collision, a TurnOn call or the private turnOn
 * calls run, which subclasses override. Contacts pass the activating transform to run, while
 * TurnOn and turnOn pass this object's own transform.
 */
using UnityEngine;

public class TagTrigger : ObjActivator
{
    public string tagActivator = "Player";
    public Button button;
    public bool isGroundTrap;

    /// <summary>
    /// Only gates OnTriggerStay; the enter and collision paths fire on every matching contact.
    /// </summary>
    private bool pDone;
    private bool checkShield;

    private void turnOn()
    {
        run(transform);
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {
        turnOn();
    }

    private void turnOff()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == tagActivator)
        {
            // A shielded player entering a ground trap sets checkShield instead, and the trap
            // fires from OnTriggerStay once the shield type changes while the player stays inside.
            if (isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps)
            {
                checkShield = true;
                return;
            }

            pDone = true;
            run(other.transform);
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.tag == tagActivator)
        {
            if (isGroundTrap && coll.collider.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps)
            {
                checkShield = true;
                return;
            }

            pDone = true;
            run(coll.collider.transform);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (checkShield && !pDone && other.tag == "Player" && Player.obj.shield.type != ShieldType.GroundTraps)
        {
            pDone = true;
            checkShield = false;
            run(other.transform);
        }
    }

    public virtual void run(Transform destructor)
    {
        Debug.Log("Need override in " + transform.name);
    }
}

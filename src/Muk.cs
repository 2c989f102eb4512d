/*
 * Routes the different kinds of death for a character to its RagDoll component, passing the body's
 * current velocity wherever the ragdoll takes one.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Muk : MonoBehaviour
{
    /// <summary>
    /// Found in Start; a death method called before Start needs grabDoll to be called first.
    /// </summary>
    private RagDoll doll;
    [HideInInspector]
    public bool isDie = false;

    //------------------------------
    // MonoBehaviour
    //------------------------------

    // Use this for initialization
    void Start()
    {
        this.grabDoll();
    }

    //------------------------------
    // Muk
    //------------------------------

    public void grabDoll()
    {
        this.doll = this.GetComponent<RagDoll>();
    }

    public void electricDie()
    {
        this.doll.electricDie();
    }

    public void burnDie()
    {
        this.doll.burnDoll(this.getVeloc());
    }

    public void explosionDie(Vector3 veloc)
    {
        this.doll.turnOn(veloc);
    }

    public void die()
    {
        // Only die sets isDie and freezes the body after the ragdoll turns on; the other death
        // methods do not.
        this.doll.turnOn(this.getVeloc());
        this.disableMe();
    }

    private Vector3 getVeloc()
    {
        Vector3 veloc = Vector3.zero;
        // Falls back to zero velocity when there is no Rigidbody.
        if (transform.rigidbody != null)
        {
            veloc = transform.rigidbody.velocity;
        }
        return veloc;
    }

    private void disableMe()
    {
        isDie = true;
        if (rigidbody != null)
        {
            rigidbody.isKinematic = true;
        }
        if (collider != null)
        {
            collider.enabled = false;
        }
    }
}

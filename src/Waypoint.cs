/*
 * Trigger zone: when a collider tagged TagActivator enters, it sends "addWaypoint" with itself to
 * target; when target enters, it sends "removeWaypoint" and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public string TagActivator;
    public GameObject target;
    public float timeToStay;
    public bool once = true;
    List<GameObject> activators;

    // Use this for initialization
    void Start()
    {
        if (once)
        {
            // The list is created only when once is set, and OnTriggerEnter reads it only under
            // the same flag.
            activators = new List<GameObject>();
        }
    }

    void OnTriggerEnter(Collider other)
    {      
        if (other.tag == TagActivator)
        {
            if (once)
            {
                if (activators.Contains(other.gameObject))
                {
                    return;
                }
                activators.Add(other.gameObject);
            }
            target.SendMessage("addWaypoint", this);
        }
        else
        {
            // This branch runs only for colliders without TagActivator, so a target carrying that
            // tag is treated as an activator instead.
            if (other.gameObject == target)
            {
              
                target.SendMessage("removeWaypoint", this);
                Destroy(gameObject);
            }
        }
    }
}

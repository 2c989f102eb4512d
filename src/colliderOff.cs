/*
 * When an object tagged tagActivator touches this one, by trigger or by collision, makes each
 * listed object kinematic and disables its collider, as makeStatic and disableCollider allow;
 * objects lacking the component are skipped, and a repeated touch changes nothing further.
 */
using UnityEngine;

public class colliderOff : MonoBehaviour
{
    public GameObject [] colObjs;
    public bool makeStatic;
    
    public string tagActivator = "Player";
    public bool disableCollider = true; 
        
    void OnTriggerEnter(Collider other) 
    {
        if (other.tag == tagActivator)
        {
            turnOn();
        }                
    }	
    
    void OnCollisionEnter(Collision coll) 
    {    
        if (coll.collider.tag == tagActivator)
        {
            turnOn();
        }
    }
    
    private void turnOn()
    {
        foreach (GameObject g in colObjs)
        {
            if(makeStatic && g.rigidbody != null)
            {
                g.rigidbody.isKinematic = true;
            }
            
            if(g.collider != null && disableCollider)
            {
                g.collider.enabled = false;
            }
        }
    }
}

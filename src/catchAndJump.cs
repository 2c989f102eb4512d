/*
 * Lifts a player through a trigger zone at a fixed upward speed, and can push it forward when it
 * leaves. Entering caches the player's Rigidbody, the first stay callback starts catchJump, and
 * leaving clears inTrigg, which ends the lift loop.
 */
using UnityEngine;
using System.Collections;

public class catchAndJump : MonoBehaviour
{
    public float maxLift = 2;
    public float maxVelocity;
    private Rigidbody rigid;    
    private bool inTrigg;
    private float topLine;
            
    void Start() 
    {    
        topLine = this.transform.position.y + this.renderer.bounds.size.y / 2;        
    }	
    
    void OnTriggerEnter (Collider other) 
    {
        if (other.tag == "Player")
        {
            rigid = other.rigidbody;
        }
    }
    
    void OnTriggerStay (Collider other) 
    {
        if (other.tag == "Player")
        {
            // inTrigg stops the repeated stay callbacks from starting another catchJump while one
            // is already running.
            if (!inTrigg)
            {
                inTrigg = true;                
                StartCoroutine("catchJump");
            }            
            else if (!inTrigg)
            {
                Vector3 vel = rigid.velocity;                
                vel.z = 0;
                rigid.velocity = vel;
            }
        }
    }
    
    void OnTriggerExit (Collider other) 
    {
        if (other.tag == "Player")
        {
            
            inTrigg = false;                        
        }
    }
    
    IEnumerator catchJump()
    {
        Vector3 vel = Vector3.zero;
        
        while (inTrigg)
        {
            vel = rigid.velocity;
            // Only y is forced each frame, so with maxLift 2 the player rises at 2 units per
            // second while x and z keep their values.
            vel.y = maxLift;
            rigid.velocity = vel;
            
            Debug.Log("Up");
            yield return new WaitForEndOfFrame();
        }
        
        // A maxVelocity of 0 skips the forward push; any other value sets z velocity once, after
        // the player leaves.
        if (maxVelocity != 0)
        {
            Debug.Log("Forward");
            vel = rigid.velocity;
            vel.z = maxVelocity;
            rigid.velocity = vel;
        }
        
        
        
    }
}

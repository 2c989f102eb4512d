/*
 * Switches the player's spring off while it touches this object and on again when the contact
 * ends, by sending messages to the colliding object tagged Player.
 */
using UnityEngine;

public class Wall : MonoBehaviour 
{
    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.gameObject.SendMessage("DeactivateSpring");
        }
    }
    
    void OnCollisionExit(Collision other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.gameObject.SendMessage("ActivateSpring");
        }
    }
}

/*
 * When the player enters, pushes the cloth at the player's position with the player's velocity
 * scaled by velocityMultiplier, spread over radius.
 */
using UnityEngine;


public class ClothTear : MonoBehaviour
{
    public InteractiveCloth cloth;
    public float velocityMultiplier = 500f;
    public float radius = 1.5f;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            cloth.AddForceAtPosition(other.rigidbody.velocity * velocityMultiplier, other.transform.position, radius);
        }
    }
}

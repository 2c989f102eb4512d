/*
 * When the player enters, pushes the cloth at the player's position with its velocity times
 * velocityMultiplier, spread over radius.
 */
using UnityEngine;

public class Test : MonoBehaviour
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

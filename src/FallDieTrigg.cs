/*
 * Calls fallDie on the Player component of any collider tagged Player that enters this trigger.
 */
using UnityEngine;

public class FallDieTrigg : MonoBehaviour {
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            Player player = other.GetComponent<Player>();
            player.fallDie();
        }
    }
}

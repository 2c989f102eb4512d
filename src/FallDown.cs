/*
 * The first Player-tagged collider to enter makes the parent's rigidbody non-kinematic, so physics
 * takes over. Later entries do nothing.
 */
using UnityEngine;

public class FallDown : MonoBehaviour {
    bool done = false;
    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player" && !done) {
            done = true;
            transform.parent.rigidbody.isKinematic = false;
        }
    }
}

/*
 * Enables this object's collider at start if a random roll falls below enablePercent.
 */
using UnityEngine;

public class RandomTrigger : MonoBehaviour {

    [Range(0f, 1f)]
	public float enablePercent = 1f;

    void Start() {
        float rand = Random.Range(0f, 0.99f);

        // This only ever turns the collider on, so a failed roll leaves it in its starting state.
        if (rand < enablePercent && collider != null) {
            collider.enabled = true;
        }
    }

}

/*
 * Calls go on the Player component of any object tagged Player that enters this trigger.
 */
using UnityEngine;

public class LevelTrigg : MonoBehaviour {

	public int level;

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Player") {
			Player p = other.GetComponent<Player>();
			p.go();
		}
	}
}

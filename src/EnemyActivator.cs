/*
 * Wakes its parent enemy once: on the first Player-tagged collider it sends ActivateEnemy with
 * that collider to the parent, then switches itself off.
 */
using UnityEngine;

public class EnemyActivator : MonoBehaviour {

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			transform.parent.gameObject.SendMessage("ActivateEnemy", other);
			gameObject.SetActive(false);
		}
	}
}

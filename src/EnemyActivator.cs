using UnityEngine;

public class EnemyActivator : MonoBehaviour {

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			// Sent without an argument, so the receiver must accept no Collider parameter.
			transform.parent.gameObject.SendMessage("ActivateEnemy");
			// Disabled after the first player contact so activation happens once.
			gameObject.SetActive(false);
		}
	}
}

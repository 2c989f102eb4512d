/*
 * When a Player-tagged collider enters or leaves this trigger, looks up the parent's DestroyBridge
 * once and caches it.
 */
using UnityEngine;

public class BridgeHole : MonoBehaviour {
	private DestroyBridge bridge;

	void setBridge(){
		if(bridge == null){
			bridge = transform.parent.GetComponent<DestroyBridge>();
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Player"){
			setBridge();
		}
	}

	void OnTriggerExit(Collider other){
		if(other.gameObject.tag == "Player"){
			setBridge();
		}
	}
}

/*
 * Sets the player's underwaterStopper flag while the player is inside this trigger and clears it
 * on exit, caching the Player component.
 */
using UnityEngine;

public class UnderwaterForceTrig : MonoBehaviour{
	
	Player player;
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			if(player == null){
				player = other.GetComponent<Player>();
			}
			
			player.underwaterStopper = true;
		}	
	}
	
	void OnTriggerExit(Collider other){
		if(other.tag == "Player"){
			if(player == null){
				player = other.GetComponent<Player>();
			}
			
			player.underwaterStopper = false;
		}	
	}
}

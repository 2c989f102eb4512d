using UnityEngine;

/// <summary>
/// While a Player-tagged collider is inside and disableControll is set, this trigger keeps calling
/// disableControll on that player, then calls enableControll when it leaves.
/// </summary>
public class ControlTrigg : MonoBehaviour {

	private Player player;
	public bool disableControll = false;
	public bool jump = false;

	void OnTriggerEnter ( Collider other ){

		if (other.gameObject.tag == "Player") {
			// The Player from the first entry is cached and used for every later event.
			if (player == null) {
					player = other.GetComponent<Player> ();
			}
			if (jump) {
			}
			
			if (disableControll) {
				player.disableControll ();
			}
		}
	}


	
	void OnTriggerStay ( Collider other ){
		if (other.gameObject.tag == "Player") {
			if (player == null) {
				player = other.GetComponent<Player> ();
			}
						
			if (jump) {
			}

			if (disableControll) {
				player.disableControll ();
			}
		}
	}

	void OnTriggerExit ( Collider other ){
			if (other.gameObject.tag == "Player" && disableControll) {
					player.enableControll ();
			}
	}

}

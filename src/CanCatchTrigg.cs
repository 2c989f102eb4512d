/*
 * Switches catching off while the player is inside this trigger and back on after leaving, telling
 * the aura each time.
 */
using UnityEngine;
public class CanCatchTrigg : MonoBehaviour
{
	private Player player;
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			if (this.player == null)
			{
				this.player = other.GetComponent<Player>();
			}
			this.player.canCatch = false;
			this.player.aura.resetCanCatch();
		}
	}
	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			this.player.canCatch = true;
			this.player.aura.resetCanCatch();
		}
	}
}

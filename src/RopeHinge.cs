/*
 * A trigger zone that offers its hinge to the player's RopeController on entry. On exit it takes
 * the hinge back, unless the player is dead.
 */
using UnityEngine;

public class RopeHinge : MonoBehaviour
{
	public Rigidbody hinge;
	public bool	isFromAss = false;
	public ObjectWithString [] messageInfo;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			RopeController ropeController = other.gameObject.GetComponent<RopeController>();
			ropeController.SetRopeHinge(hinge, isFromAss, messageInfo);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			Player player = Player.getPlayer();
			if (!player.isDie)
				other.gameObject.SendMessage("EraseRopeHinge");
		}
	}
}

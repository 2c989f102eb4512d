/*
 * A trigger zone that sends a named message, with the touching collider, to a target transform
 * when a collider with a listed tag touches it. Once mode fires from OnTriggerStay and then
 * deactivates itself; otherwise it fires on enter, and on exit if outMessage is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAura : MonoBehaviour {

	public Transform obj;
	public string message;
	public string outMessage;
	public List<string> tag;
	public bool afterParent;
	public bool once = true;
	public bool isGroundTrap;

	bool activated;

	private Player player;
	bool checkShield = false;

	void OnTriggerEnter( Collider other )
	{
		if( !once )
		{
			triggPlayer( other );
		}
	}

	void OnTriggerExit( Collider other )
	{
		if( !once && outMessage.Length > 0 )
		{
			triggPlayer( other, true );
		}
	}

	void OnTriggerStay( Collider other )
	{
		if( !activated && once )
		{
			triggPlayer( other );
		}
	}

	void triggPlayer( Collider other, bool exit = false )
	{
		if( tag.Contains( other.tag ) )
		{	
			if( isGroundTrap && other.tag == "Player")
			{
				// A player whose shield type is GroundTraps is ignored by ground-trap zones.
				if( Player.obj.shield.type == ShieldType.GroundTraps )
				{
					return;
				}
			}
			string message = exit ? outMessage : this.message;
			// The target is the parent, or the grandparent with afterParent, unless obj is
			// assigned.
			Transform obj = afterParent ? transform.parent.parent : transform.parent;
			if( this.obj != null )
			{
				obj = this.obj;
			}
			if( player == null )
			{
				// The first Player found is cached and reused for later colliders.
				player = other.GetComponent<Player>();
			}
			// Without a Player the message always goes out; with one, only while it is active.
			if( player == null )
			{
				obj.SendMessage( message, other );
			}
			else if( player.active )
			{
				activated = true;
				obj.SendMessage( message, other );
			}
			// Once mode turns the zone off only after a message was sent.
			if( once && ( player == null || player.active ) )
			{
				gameObject.SetActive( false );
			}
		}
	}
}

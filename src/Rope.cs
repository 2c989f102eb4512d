/*
 * Handles one segment of a rope or chain when the player touches it, through either a collision or
 * a trigger. Every contact runs catchRope and then coolCatchRope. catchRope starts a slide along
 * the parent RopeLine on slide ropes, and coolCatchRope attaches the player with setRope on other
 * ropes. The parent's RopeLine is looked up once and cached in line. A collision turns the
 * collider into a trigger, and OnTriggerExit turns it back into a solid collider.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
	public		bool		isChain;
	
	private		Player		player;
	private		Vector3		buffer;
	private		bool		isSlideRope;
	private		RopeLine	line;
	private		bool 		push;
	private		bool 		enabledRope = true;
	[HideInInspector]public bool		playerLimits = true;

	public void setSlide(bool _isSlide) { isSlideRope = _isSlide;	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			if (isSlideRope)
			{
				if (line == null)
					line = transform.parent.GetComponent<RopeLine>();
				line.stopPlayerSlide();
				player = null;
			}
			// This undoes the switch to trigger made in OnCollisionEnter, so the segment blocks
			// the player again once they leave.
			collider.isTrigger = false;
		}
	}

	public void makeMeNotRope()
	{
		transform.tag = "Untagged";
		enabledRope = false;
	}

	void OnCollisionEnter(Collision coll)
	{
		// As a trigger, the segment lets the player pass through it while they hold on.
		collider.isTrigger = true;
		catchRope(coll.gameObject);
		coolCatchRope(coll.gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		catchRope(other.gameObject);
		coolCatchRope(other.gameObject);
	}

	/// <summary>
	/// Runs its checks only while line is still null. Once the RopeLine is cached, later catches do
	/// nothing here. If canCatch is false, it returns before breakInTarget.
	/// </summary>
	private void ropeCatched()
	{
		if (line == null)
		{
			if (transform.parent == null)
				return;
			line = transform.parent.GetComponent<RopeLine>();
			if (line != null)
			{
				if (!line.canCatch)
					return;
				if (line.breakInStart)
					line.breakInTarget();
			}
		}
	}

	private void chainRopeCatched()
	{
		ChainRope chainRope = transform.parent.GetComponent<ChainRope>();
		if (chainRope != null)
			chainRope.catched();
	}

	/// <summary>
	/// A segment with no parent, or whose parent has neither a RopeLine nor a ChainRope, counts as
	/// ready.
	/// </summary>
	private bool getReady()
	{
		if (line == null)
		{
			if (transform.parent == null)
				return true;
			line = transform.parent.GetComponent<RopeLine>();
		}
		if (line == null)
		{
			ChainRope chainRope = transform.parent.GetComponent<ChainRope>();
			if (chainRope != null)
				return chainRope.isRopeReady();
		}
		else
		{
			return line.isRopeReady();
		}
		return true;
	}

	private void coolCatchRope(GameObject other)
	{
		if (other.tag == "Player" && enabledRope)
		{
			player = other.GetComponent<Player>();
			// A player already on a rope is not attached again by each further segment they touch.
			if (player.isOnRope())
				return;
			if (isChain)
				chainRopeCatched();
			else
				ropeCatched();
			if (getReady() && !isSlideRope)
				player.setRope(this, playerLimits);
		}
	}

	private void catchRope(GameObject other)
	{
		if (other.tag == "Player" && enabledRope)
		{
			player = other.GetComponent<Player>();
			if (isChain)
				chainRopeCatched();
			else
				ropeCatched();
			if (getReady() && isSlideRope)
			{
				if (line != null)
				{
					if (!player.rigidbody.isKinematic)
						rigidbody.velocity = player.rigidbody.velocity * 2f;
					line.startPlayerSlide(player);
				}
			}
		}
	}
}

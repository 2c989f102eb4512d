/*
 * When the player enters this trigger, it breaks a rope at chainIndex or weakens one link of a
 * chain and makes the player let go.
 */
using UnityEngine;

public class RopeBreakTrigg : MonoBehaviour
{
	public		Transform 			rope;
	public		bool				isChain;
	public		int					chainIndex	= 1;
	public bool activateSpring;

	private		HingeJoint			chain;
	private		RopeLine			line;
	private		ConfigurableJoint	joint;

	void Start()
	{
		if (!isChain)
			line = rope.GetComponent<RopeLine>();
		else
			joint = rope.FindChild("PartOfChain" + chainIndex).GetComponent<ConfigurableJoint>();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			if (!isChain)
			{
				line.breakByIndex(chainIndex);
			}
			else
			{
				// With a breakForce of 1, almost any load on this joint breaks it.
				joint.breakForce = 1f;
				Player player = other.GetComponent<Player>();
				player.throwRope();
			}
		}
	}
}

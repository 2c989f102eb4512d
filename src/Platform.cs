using UnityEngine;

/// <summary>
/// The moving part of a MovedPlatform. When its run ends (MovedPlatform sets throwHim) it throws
/// the player standing on it forward and up with throwVelocity, z turned to the way he faces.
/// </summary>
public class Platform : MonoBehaviour
{
	public bool throwHim;
	public Vector3 throwVelocity = new Vector3(0f, 14f, 7.5f);

	private Player player; // standing on it

	void OnCollisionEnter(Collision coll)
	{
		if (coll.transform.tag == "Player") player = coll.transform.GetComponent<Player>();
	}

	void OnCollisionExit(Collision coll)
	{
		if (coll.transform.tag == "Player") player = null;
	}

	void LateUpdate()
	{
		if (!throwHim) return;
		throwHim = false;
		if (player == null || player.isDie) return;
		Vector3 v = throwVelocity;
		if (player.reverce) v.z = -v.z;
		player.rigidbody.velocity = v;
		player.playEmotion(PlayerEmotions.Jump, 50);
	}
}

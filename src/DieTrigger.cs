using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The deadly part of a trap or weapon, by trigger or by collision. The player (killPlayer) dies
/// through the DieScenario beside it and Die.respawnPlayer, unless a Life bonus takes the hit; an
/// enemy (killEnemy, and not when the trigger is an enemy's own weapon, isEnemy) dies through the
/// scenario and Die.killThisEnemy. Each victim dies once.
/// </summary>
public class DieTrigger : MonoBehaviour
{
	public Spline soulPath; // where a Life resurrection carries the player's soul
	public bool killPlayer = true;
	public bool killEnemy = true;
	public bool isEnemy;

	private List<Transform> victims = new List<Transform>();

	void OnTriggerEnter(Collider other)
	{
		kill(other.transform, other.transform.position, other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero);
	}

	void OnCollisionEnter(Collision coll)
	{
		kill(coll.transform, coll.contacts.Length > 0 ? coll.contacts[0].point : coll.transform.position, coll.relativeVelocity);
	}

	void kill(Transform victim, Vector3 contactPoint, Vector3 velocity)
	{
		if (victims.Contains(victim)) return;
		bool isPlayer = victim.tag == "Player";
		if (isPlayer)
		{
			Player player = Player.obj;
			if (!killPlayer || player.isDie || player.immortal || GlobalVariables.eternalLife || Bonus.inLifeProcess) return;
			if (Interface.obj.hasLife()) Interface.obj.runBonus(gameObject);
			if (Bonus.inLifeProcess) return; // the life took the hit
		}
		else if (victim.tag != "Enemy" || !killEnemy || isEnemy) return;
		victims.Add(victim);
		runScenario(victim, contactPoint, velocity);
		if (isPlayer) Die.respawnPlayer();
		else Die.killThisEnemy(victim, contactPoint);
	}

	void runScenario(Transform victim, Vector3 contactPoint, Vector3 velocity)
	{
		DieScenario scenario = GetComponent<DieScenario>();
		if (scenario != null) scenario.runScenario(victim, contactPoint, velocity);
	}
}

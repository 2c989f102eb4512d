using UnityEngine;
using System.Collections;

/// <summary>
/// The life bonus: when the player is killed it brings him back instead of the reload. His soul
/// flies along the killing DieTrigger's soulPath (or 2 units straight up when it has none) and he
/// comes back alive at its end, immortal for a moment. From a slot it uses up one of the stock;
/// runADSBonus does the same for a watched ad, on an object of its own, for free.
/// </summary>
public class Life : Bonus
{
	private float flyTime = 1.5f; // the soul's flight
	private float immortalTime = 2f; // after coming back
	private bool fromADS;

	public void runADSBonus(GameObject obj)
	{
		fromADS = true;
		activate(obj);
	}

	// Set before the coroutine, so a DieTrigger sees at once that the life took the hit.
	protected override void runBonus()
	{
		inLifeProcess = true;
		StartCoroutine("lifeProcess");
	}

	private IEnumerator lifeProcess()
	{
		Player player = Player.obj;
		// After an ad the death scene is already counting down to the reload.
		Interface.obj.GetComponent<Die>().StopCoroutine("dieScene");

		if (!fromADS)
		{
			DB.obj.getBonusInfo().Life--;
			DB.obj.saveBonusInfo();
			UberMind.instance.analytics.bonusUsed(BonusType.Life.ToString(), Application.loadedLevel, Interface.obj.getLevelTime());
		}

		bool reverce = player.reverce;
		Vector3 from = player.transform.position;
		if (!player.isDie)
		{
			player.stop(); // off the rope, hook and ledge
			player.prepareToDie(); // frozen, without collider and animator
		}
		player.hide();
		Instantiate(Resources.Load<GameObject>("Bonuses/SoulPuff"), from, Quaternion.identity);

		DieTrigger trap = source != null ? source.GetComponent<DieTrigger>() : null;
		Spline path = trap != null ? trap.soulPath : null;
		Vector3 to = path != null ? path.GetPositionOnSpline(1f) : from + Vector3.up * 2f;
		// The hidden player is carried along, so the camera follows the soul.
		float startTime = Time.time;
		while (Time.time < startTime + flyTime)
		{
			float delta = (Time.time - startTime) / flyTime;
			player.transform.position = path != null ? path.GetPositionOnSpline(delta) : Vector3.Lerp(from, to, delta);
			yield return null;
		}
		player.transform.position = to;

		// A death scenario run before an ad may have hidden the player or made him a rag doll.
		player.gameObject.SetActive(true);
		player.tag = "Player";
		player.show();
		player.resetPlayerBuffs();
		player.reverce = reverce;
		player.immortal = true;
		player.go();
		player.rigidbody.velocity = Vector3.zero;
		player.StartCoroutine(mortalAgain(player, immortalTime));

		inLifeProcess = false;
		bonusInProcess = false;
		if (fromADS) Destroy(gameObject);
		else destroy(true);
	}

	// Runs on the player, since this bonus leaves at once.
	private static IEnumerator mortalAgain(Player player, float time)
	{
		yield return new WaitForSeconds(time);
		player.immortal = false;
	}
}

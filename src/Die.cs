using UnityEngine;
using System.Collections;

public class Die : MonoBehaviour {
	ADSBtn adsBtn;

	/// <summary>
	/// Needs an object tagged Menu carrying Die; the lookup throws otherwise.
	/// </summary>
	public static void respawnPlayer(){
		Die die = GameObject.FindWithTag ("Menu").GetComponent<Die>();
		die.respScript ();
	}

	public static void killThisEnemy(Transform enemyObj, Vector3 epicenter, float impuls = 0){

		Enemy enemy = enemyObj.GetComponent<Enemy> ();
		if (enemy != null) {
						enemy.Die (epicenter, impuls);
		} else {
						Muk muk = enemyObj.GetComponent<Muk> ();
						if (muk != null) {
								muk.die ();
						}		
		}
	}
	
	public void respScript(){
		DB.obj.getPlayerInfo().dieCount ++;
		UberMind.instance.analytics.playerDied(Application.loadedLevel, Interface.obj.getLevelTime());

		StartCoroutine("dieScene");

	}
	
	IEnumerator dieScene() {
		// Waiting a frame lets the current frame finish before the player is prepared to die.
		yield return new WaitForEndOfFrame ();

		Player player = Player.getPlayer ();
		player.prepareToDie ();

		// Past the deaths allowed without one, an ad may bring the player back, once a level.
		if (DB.obj.getPlayerInfo().dieCount > GlobalVariables.dieCountBeforeADS && !DB.obj.isAdsWatchedForLevel(Application.loadedLevel))
			adsBtn = UberMind.instance.adsManager.getAdsBtn(resurrect, null);

		// The death plays out for three seconds, and an ad that plays to its end, before the level reloads.
		yield return new WaitForSeconds(3);
		while (ADSManager.inADS)
			yield return null;

		LevelLoader.obj.reload ();
	}

	void resurrect() {
		DB.obj.adsWatchedForLevel(Application.loadedLevel);
		Destroy(adsBtn.gameObject);
		Interface.obj.runADSresurect();
	}
}

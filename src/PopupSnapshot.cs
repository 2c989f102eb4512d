/*
 * Shows a screenshot of the finished level with its stats and offers to share it on Facebook.
 * Start turns UberMind's captured texture into a sprite and runs showCor, a flash transition that
 * reveals the picture and then either requests a new capture or goes straight to showing the
 * buttons. post handles login, a one-time login reward and image sharing, and the popup closes
 * when sharing calls back. setLevelInfo fills the stats and must run before showCor ends, because
 * it sets haveSnapshot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupSnapshot : Popup {

	public Image snapshot;


	public LanguageString title;
	public Timer time;
	public Counter buttonsCount;
	public LanguageString starCount;
	public GameObject artefact;
	public AnimatedButtonMove panel;
	public Image flash;
	public AnimatedButtonScale postBtn;
	public AnimatedButtonScale closeBtn;

	Sprite spr;
	bool inPostProces;
	bool haveSnapshot;

	void Start () {

		if (UberMind.instance.shot != null) {
			Texture2D tx = UberMind.instance.shot;
			// The sprite spans the whole texture with a centered pivot.
			spr = Sprite.Create(tx, new Rect (0, 0, tx.width, tx.height), new Vector2 (0.5f, 0.5f));

			// Prefixes the title with the level number.
			title.stringStart = LevelEnd.currentLevelEnd.levelIndex + ". ";
			title.locationIndex = LevelEnd.currentLevelEnd.locationIndex;
			title.levelIndex = LevelEnd.currentLevelEnd.levelIndex;
			
			StartCoroutine("showCor");
		}
		else
			closeMe();
	}

	IEnumerator showCor() {

		// Unscaled time keeps the flash running even when the game's time scale is slowed or zero.
		float startTime = Time.unscaledTime;
		float duration = 0.3f;

		while (Time.unscaledTime < startTime + duration) {

			float delta = 0;

			delta = Ani.easingByString("QuadEaseIn", Time.unscaledTime - startTime, 0, 1,duration) ;


			Color c = flash.color;
			c.a = delta;
			flash.color = c;

			yield return new WaitForEndOfFrame();
		}

		// The picture is swapped in while the flash is fully opaque, which hides the change.
		snapshot.gameObject.SetActive(true);
		snapshot.sprite = spr;
		yield return new WaitForEndOfFrame ();

		startTime = Time.unscaledTime;
		duration = 0.5f;
		while (Time.unscaledTime < startTime + duration) {

			float delta = 0;

			delta = Ani.easingByString("QuadEaseOut", Time.unscaledTime - startTime, 0, 1,duration) ;


			Color c = flash.color;
			c.a = 1 - delta;
			flash.color = c;

			yield return new WaitForEndOfFrame();
		}

		flash.gameObject.SetActive(false);

		// Without an existing snapshot, the panel slides in and a capture is requested once its
		// move has finished; snapshotCallback then shows the buttons.
		if (!haveSnapshot) {
			panel.show();
			yield return new WaitForSeconds(panel.duration);
			UberMind.instance.snapshot(snapshotCallback);

		}
		else
			snapshotCallback();


		}

	public void setLevelInfo(LevelInfo info, bool _haveSnapshot) {
		haveSnapshot = _haveSnapshot;
		time.setTime(info.time);
		starCount.setText("<size=60>x</size>" + info.stars, false);

		buttonsCount.setTotal(LevelEnd.currentLevelEnd.totalButtons);
		buttonsCount.setCount(info.buttons);

		if (info.artefact.Length > 0)
			artefact.SetActive(true);

	}

	public void snapshotCallback() {
		postBtn.show();
		closeBtn.show();
	}

	public void shareCallback() {
		inPostProces = false;
		closeMe();
	}

	public void post() {

		// A second tap while a share is running is ignored.
		if (inPostProces) {
			Debug.Log ("SNAPSHOT IN PROCESS");
			return;
		}

			if (UberMind.instance.social.isFBinit) {
				if (UberMind.instance.social.isLoggedIn) {
					
				// The Facebook reward is granted once per player, tracked by isFacebookLogin;
				// onFBlogin grants the same reward.
				if (!DB.obj.isFacebookLogin()) {
					DB.obj.setFacebookLogin(true);
					DB.obj.getPlayerInfo().crystalsCount += GlobalVariables.fbCrystalCount;
					DB.obj.getPlayerInfo().currentCrystalsCount += GlobalVariables.fbCrystalCount;
					DB.obj.savePlayerInfo (true);
				}

				postBtn.hide();
				closeBtn.hide();
				if (UberMind.instance.shot != null) {
				inPostProces = true;
				
				Texture2D tx = UberMind.instance.shot;
				tx.name = GlobalVariables.gameName;


				// inPostProces stays true until shareCallback clears it and closes the popup.
				UberMind.instance.social.shareImage(tx, title.getText(), shareCallback);
				}
				else
					closeMe();

			} else
				UberMind.instance.social.login (onFBlogin);
		}else
			Debug.Log ("FACEBOOK IS NOT INIT");
	}

	public void onFBlogin () {
		// post is retried only on the first login; a player already flagged as logged in has to
		// tap again.
		if (!DB.obj.isFacebookLogin()) {
			DB.obj.setFacebookLogin(true);
			DB.obj.getPlayerInfo().currentCrystalsCount += GlobalVariables.fbCrystalCount;
			DB.obj.getPlayerInfo().crystalsCount += GlobalVariables.fbCrystalCount;
			DB.obj.savePlayerInfo (true);

			post();
		}
	}

	public void closeMe() {
		close ();
	}
}

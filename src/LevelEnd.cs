/*
 * Ends a level when the player reaches it. It scores the run, updates the saved level and player
 * records, achievement flags and analytics, then runs a coroutine for the victory camera, the
 * cinematic, an optional prize popup and the win popup. Start loads the previous result into
 * oldInfo, which levelComplete compares against to decide whether to save. cinematicDone and
 * disableWait are callbacks that release the coroutine's waits.
 */
using UnityEngine;
using System.Collections;

public class LevelEnd : MonoBehaviour {
	
	public Transform camPoint;
	public int locationIndex = 1;
	public int levelIndex = 1;
	public float coolLevelTime = 90f;
	public int totalButtons = 50;
	public Artefact artefact;
	public bool dropInfoOnStart;
	public float popupNow = 0f;
	
	private LevelInfo oldInfo;
	private float afterCinematicWait = 1f;
	
	/// <summary>
	/// Set in Start to the most recently started instance.
	/// </summary>
	public static LevelEnd currentLevelEnd;
	
	private bool cinCompleted;
	
	/// <summary>
	/// Holds finishScenario while the prize popup is open; disableWait clears it.
	/// </summary>
	[HideInInspector]
	public bool wait;
	
	void Start () {
		currentLevelEnd = this;
		
		// Clears saved progress for this level before reading it, so the run is scored as if the
		// level had never been completed.
		if(dropInfoOnStart) {
			DB.obj.dropLevelInfo(locationIndex, levelIndex);
		}
		oldInfo = DB.obj.getLevelInfo(locationIndex, levelIndex);
		// An artefact saved on an earlier run is deactivated in the scene.
		if(oldInfo.artefact.Length > 0 && artefact != null) {
			artefact.deactivate();
		}
	}
	
	#region trigger
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player") {
			levelComplete();
		}
	}
	#endregion
	
	#region level complete
	public void levelComplete() {
		Player p = Player.getPlayer();
		
		// A dead player cannot finish the level.
		if(p.isDie) return;
		
		p.stop();
		Interface.obj.started = false;
		
		//Let's play fan fare
		SoundManager.obj.playWinTheme();
		
		LevelInfo info = new LevelInfo();
		
		info.buttons = Interface.obj.getButtonsCount();
		info.time = Interface.obj.getLevelTime();
		
		// The artefact counts if it was collected now or saved before, and secretsFind rises only
		// on the first find. Because && binds tighter than ||, a null artefact makes both sides
		// false.
		if(artefact != null && Interface.obj.isArtefactCollected() || 
		  (oldInfo.artefact.Length > 0 && artefact != null)) {
			info.artefact = artefact.artefactName;
			if(oldInfo.artefact.Length == 0) {
				DB.obj.getPlayerInfo().secretsFind++;
			}
		}
		else {
			info.artefact = string.Empty;
		}
		
		int buttonRating = 50; 	//rating for each button
		int timeRating = 10;	//rating for each second
		int artefactRating = 500; 
		
		// Scores 50 per button plus 10 per whole second under coolLevelTime, floored at zero. For
		// example, 40 buttons in 80 s against a 90 s limit gives 2000 + 100 = 2100. Finishing over
		// time subtracts points.
		int score = info.buttons * buttonRating + (int) (coolLevelTime - info.time) * timeRating;
		if(score < 0) score = 0;
		
		// maxScore counts buttons only, so time left over can push coef above 1.
		int maxScore = totalButtons * buttonRating;
		
		float coef = 1f*score / maxScore;
		
		// Three stars need every button and a coef of at least 1. With totalButtons 50 (maxScore
		// 2500), 2100 gives a coef of 0.84 and two stars; a coef from 0.5 to under 0.8 gives one
		// star.
		if(coef >= 1f && info.buttons >= totalButtons) {
			info.stars = 3;
		}
		else if(coef >= 0.8f) {
			info.stars = 2;
		}
		else if(coef >= 0.5f) {
			info.stars = 1;
		}
		else {
			info.stars = 0;
		}
		
		info.score = score;
		// The artefact rating is added after the stars are chosen, so it raises the score but not
		// the star count.
		if(info.artefact.Length > 0) {
			info.score += artefact.rating;
		}
		
		DB.obj.getPlayerInfo().totalGameplay += info.time;
		
		// Saves only if stars improve, or if stars tie and the score is equal or higher.
		// totalScore swaps the level's old score for the new one, so each level counts once in the
		// total.
		if(info.stars > oldInfo.stars || (info.stars == oldInfo.stars && info.score >= oldInfo.score)) {
			// A saved score and time of zero mean the level was never completed before; a finish
			// scored zero still saves its time, so replaying it counts the level only once.
			if(oldInfo.score == 0 && oldInfo.time == 0) {
				DB.obj.getPlayerInfo().levelCompleted ++;
			}
			
			DB.obj.getPlayerInfo().totalScore -= oldInfo.score;
			DB.obj.getPlayerInfo().totalScore += info.score;
			
			GameCenterManager.ReportScore(DB.obj.getPlayerInfo().totalScore, GlobalVariables.leaderboardID);
			
			// levelPerfectCompleted grows only the first time a level reaches three stars.
			if(info.stars == 3 && oldInfo.stars < 3) {
				DB.obj.getPlayerInfo().levelPerfectCompleted++;
			}
			
			DB.obj.saveLevelInfo(locationIndex, levelIndex, info);
		}
		
		// Runs after saveLevelInfo, so the location scans read the new result.
		checkLevelPassAchievements();
		
		DB.obj.setLastCompletedLevel(Application.loadedLevel);
		
		DB.obj.savePlayerInfo(true);
		
		// Clears an artefact found on an earlier run, so analytics and the win popup below report
		// only a find made on this run.
		if(oldInfo.artefact.Length > 0) {
			info.artefact = string.Empty;
		}
		
		//analytics
		bool prizeCollected = false;
		PrizeSpawn prizeSp = transform.GetComponent<PrizeSpawn>();
		if(prizeSp != null && prizeSp.prizeCollected) {
			prizeCollected = true;
		}
		UberMind.instance.analytics.levelCompleted(Application.loadedLevel, info.stars, info.time, info.buttons, info.artefact.Length > 0, prizeCollected, info.score);
		
		// Started by name, with info passed as the coroutine's argument.
		StartCoroutine("finishScenario", info);
	}
	
	/// <summary>
	/// Recomputes the pass and perfect flags for locations 1 to 4 from the saved level records.
	/// Factory flags drop to zero unless the matching ship flags are set. The game-completed flags
	/// depend on desert, pyramid and factory, and are only ever set to 1 here.
	/// </summary>
	private void checkLevelPassAchievements() {
		checkLocationPass(1, GlobalVariables.desertLevelCount, ref DB.obj.getPlayerInfo().desertPassed, ref DB.obj.getPlayerInfo().perfectDesertPassed);
		checkLocationPass(2, GlobalVariables.pyramidLevelCount, ref DB.obj.getPlayerInfo().pyramidPassed, ref DB.obj.getPlayerInfo().perfectPyramidPassed);
		checkLocationPass(3, GlobalVariables.shipLevelCount, ref DB.obj.getPlayerInfo().shipPassed, ref DB.obj.getPlayerInfo().perfectShipPassed);
		checkLocationPass(4, GlobalVariables.factoryLevelCount, ref DB.obj.getPlayerInfo().factoryPassed, ref DB.obj.getPlayerInfo().perfectFactoryPassed);
		
		if(DB.obj.getPlayerInfo().shipPassed == 0) {
			DB.obj.getPlayerInfo().factoryPassed = 0;
		}
		if(DB.obj.getPlayerInfo().perfectShipPassed == 0) {
			DB.obj.getPlayerInfo().perfectFactoryPassed = 0;
		}
		
		PlayerInfo playerInfo = DB.obj.getPlayerInfo();
		if(playerInfo.desertPassed > 0 && playerInfo.pyramidPassed > 0 && playerInfo.factoryPassed > 0) {
			DB.obj.getPlayerInfo().gameCompleted = 1;
		}
		if(playerInfo.perfectDesertPassed > 0 && playerInfo.perfectPyramidPassed > 0 && playerInfo.perfectFactoryPassed > 0) {
			DB.obj.getPlayerInfo().perfectGameCompleted = 1;
		}
	}
	
	/// <summary>
	/// Skips the scan once both flags are 1. Otherwise, a missing or zero-score level stops the
	/// scan and clears both flags, while any level under three stars clears only perfect. Level
	/// indices run from 1 to levelsCount.
	/// </summary>
	private void checkLocationPass(int _locIndex, int levelsCount, ref int param, ref int perfectParam) {
		if(param == 1 && perfectParam == 1) return;
		
		bool passed = true;
		bool perfect = true;
		for(int i = 1; i <= levelsCount; i++) {
			LevelInfo inf = DB.obj.getLevelInfo(_locIndex, i);
			if(inf == null) { //level with such index does not exists
				passed = false;
				perfect = false;
				break;
			}
			
			if(inf.score == 0) { //level does not completed
				passed = false;
				perfect = false;
				break;
			}
			
			if(inf.stars < 3) { //level not passed perfect
				perfect = false;
			}
		}
		
		param = passed ? 1 : 0;
		perfectParam = perfect ? 1 : 0;
	}
	#endregion
	
	#region cinematic
	public void cinematicDone() {
		cinCompleted = true;
	}
	
	public void disableWait() {
		wait = false;
	}
	#endregion
	
	#region scenario
	/// <summary>
	/// If popupNow &gt; 0, it waits that long and treats the cinematic as done with no extra pause.
	/// Otherwise it waits 1 s, starts the player's victory cinematic, waits for cinematicDone, then
	/// waits 1 s more.
	/// </summary>
	private IEnumerator finishScenario(LevelInfo info) {
		Interface.obj.disableInterface();
		
		Camera2D.obj.seLookPoint(camPoint);
		if(popupNow > 0) {
			yield return new WaitForSeconds(popupNow);
			cinCompleted = true;
			afterCinematicWait = 0f;
		}
		else {
			yield return new WaitForSeconds(1f);
			
			cinCompleted = false;
			
			Player.obj.setVictoryCinematic(gameObject);

			afterCinematicWait = 1f;
		}
		
		//wait
		while(!cinCompleted) {
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(afterCinematicWait);
		
		// Ambience and per-object sounds are muted before any popup appears.
		SoundManager.obj.mutePlayer(ChannelType.Ambience);
		SoundObject.mute = true;
		
		PrizeSpawn prizeSpawn = transform.GetComponent<PrizeSpawn>();
		// A collected prize shows its popup first, and the coroutine loops until the popup's
		// callback calls disableWait.
		if(prizeSpawn != null && prizeSpawn.prizeCollected) {
			wait = true;
			PopupPrize popupPrize = Popup.createPopup(PopupType.Prize, null, string.Empty, null) as PopupPrize;
			popupPrize.setCallback(new Callback(disableWait));
			popupPrize.setPrize(prizeSpawn.getPrize());
			while(wait) {
				yield return new WaitForEndOfFrame();
			}
		}
		
		UberMind.instance.sendPlayerInfo();
		
		yield return new WaitForSeconds(0.35f);
		
		UberMind.instance.snapshot();
		
		yield return new WaitForSeconds(0.15f);
		
		PopupWin popup = Popup.createPopup(PopupType.Win, gameObject, string.Empty, null) as PopupWin;
		popup.title.locationIndex = locationIndex;
		popup.title.levelIndex = levelIndex;
		popup.setInfo(info, oldInfo, totalButtons);
		
		// The picture is shown only when info still names the artefact, which after the earlier
		// clearing means it was found on this run.
		if(artefact != null && info.artefact.Length > 0) {
			popup.setPicAndColor(Resources.Load<Sprite>("Artefacts/" + artefact.artefactName), artefact.color);
		}
	}
	#endregion
}

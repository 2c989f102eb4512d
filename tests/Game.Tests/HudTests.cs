// Tests of the HUD and level flow, bonuses, boosts and shields, collectibles and the level end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UIButton = UnityEngine.UI.Button;
using Xunit;

// The objects of a level scene these jobs need, as the level scenes hold them: the HUD canvas, the player, the camera
// rig and the checkpoint ghost. LevelScene.load(n) registers them as scene n and loads it.
public static class LevelScene {
	public static GameObject add(Transform parent, string name, params Type[] comps) {
		GameObject go = new GameObject(name, comps);
		if(parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T add<T>(Transform parent, string name) where T : Component {
		return add(parent, name, typeof(T)).GetComponent<T>();
	}

	// A button bound by name to a method of the target, as a scene binds it.
	public static UIButton button(Transform parent, string name, GameObject target, string method) {
		UIButton b = add<UIButton>(parent, name);
		b.onClick.persistentCalls.Add(new PersistentCall { target = target, method = method });
		return b;
	}

	// The HUD canvas tagged Menu with the scene's DB, Die and Interface: Go, pause, the bonus popup button, timer,
	// buttons counter, three bonus slots (each a button with its picture), the tooltip and its icon.
	public static Interface hud() {
		GameObject c = Scenes.canvas();
		c.AddComponent<Die>();
		Interface inter = c.AddComponent<Interface>();
		Transform t = c.transform;
		inter.goBtn = button(t, "Go", c, "go").gameObject;
		inter.pauseBtn = button(t, "Pause", c, "pause").gameObject;
		inter.pauseBtn.AddComponent<Image>();
		inter.pauseBtn.SetActive(false);
		inter.bonusPopupBtn = button(t, "BonusPopupBtn", c, "openBonusPopup").gameObject;
		add<AnimatedIcon>(inter.bonusPopupBtn.transform, "Arrow").gameObject.SetActive(false);
		inter.timer = add<Timer>(t, "Timer");
		inter.timer.label = add<Text>(inter.timer.transform, "Label");
		inter.buttonsCounter = add<Counter>(t, "ButtonsCounter");
		inter.buttonsCounter.label = add<Text>(inter.buttonsCounter.transform, "Label");
		inter.buttonsIco = add(t, "ButtonsIco");
		inter.bonusPlace = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			inter.bonusPlace[i] = button(t, "Bonus" + i, c, "tapBonusBtn").gameObject;
			add<Image>(inter.bonusPlace[i].transform, "Ico");
			inter.bonusPlace[i].SetActive(false);
		}
		inter.tooltip = add(t, "Tooltip", typeof(Text), typeof(LanguageString)).GetComponent<LanguageString>();
		inter.tooltip.gameObject.SetActive(false);
		inter.tooltipIcon = add<AnimatedIcon>(t, "TooltipIcon");
		return inter;
	}

	// The player tagged Player with the components Player looks up, its auras, weapon, shield, effects and rag doll.
	public static Player player() {
		GameObject go = add(null, "Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource), typeof(Controll),
			typeof(PlayerSpring), typeof(RopeController), typeof(PlayerSoundController), typeof(PlayerClothController));
		go.tag = "Player";
		go.rigidbody.isKinematic = true;
		go.GetComponent<RopeController>().hook = add(go.transform, "Hook");
		doll(go);
		Player p = go.AddComponent<Player>();
		p.weapon = add(go.transform, "Weapon").transform;
		p.aura = add<AuraManager>(go.transform, "Auras");
		p.aura.ground = add(p.aura.transform, "Ground", typeof(Aura), typeof(SphereCollider)).GetComponent<Aura>();
		p.aura.side = add(p.aura.transform, "Side", typeof(Aura), typeof(SphereCollider)).GetComponent<Aura>();
		p.aura.cap = add(p.aura.transform, "Cap", typeof(Aura), typeof(SphereCollider)).GetComponent<Aura>();
		p.shield = add(go.transform, "Shield", typeof(MeshRenderer), typeof(PlayerShield)).GetComponent<PlayerShield>();
		p.effects = add<PlayerEffects>(go.transform, "Effects");
		p.effects.magnet = add<ParticleSystem>(p.effects.transform, "Magnet");
		p.effects.fireFeets = add<ParticleSystem>(p.effects.transform, "FireFeets");
		p.effects.magnet.gameObject.SetActive(false);
		p.effects.fireFeets.gameObject.SetActive(false);
		return p;
	}

	// A rig with the rag doll's parts, each with a kinematic "Bone" that burning or electrocution shows, and its effects.
	public static RagDoll doll(GameObject go) {
		RagDoll d = go.AddComponent<RagDoll>();
		d.model = HazardLevel.obj("Model", go.transform).transform;
		Dictionary<string, Transform> parts = new Dictionary<string, Transform> { { "pelvis", HazardLevel.obj("pelvis", go.transform).transform } };
		foreach(string p in "ribcage:pelvis head:ribcage lThigh:pelvis lCalf:lThigh lFoot:lCalf rThigh:pelvis rCalf:rThigh rFoot:rCalf lUpperarm:ribcage lForearm:lUpperarm lPalm:lForearm rUpperarm:ribcage rForearm:rUpperarm rPalm:rForearm cape:ribcage".Split(' '))
			parts[p.Split(':')[0]] = HazardLevel.obj(p.Split(':')[0], parts[p.Split(':')[1]]).transform;
		foreach(KeyValuePair<string, Transform> p in parts) {
			p.Value.localPosition = Vector3.up * 0.1f;
			typeof(RagDoll).GetField(p.Key).SetValue(d, p.Value);
			HazardLevel.off(HazardLevel.obj("Bone", p.Value, typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody))).rigidbody.isKinematic = true;
		}
		d.flame = HazardLevel.ps("Flame", go.transform);
		d.poison = HazardLevel.ps("Poison", go.transform);
		d.electric = HazardLevel.ps("Electric", go.transform);
		return d;
	}

	// The camera rig (Camera2D) with its camera tagged MainCamera.
	public static Camera2D camera() {
		Camera2D rig = add<Camera2D>(null, "CameraRig");
		GameObject cam = add(rig.transform, "Camera", typeof(Camera), typeof(BoxCollider));
		cam.tag = "MainCamera";
		rig.subCamera = cam.transform;
		return rig;
	}

	// The checkpoint ghost tagged Respawn: its own rag doll (the silhouette) with a model, root bone and particles.
	public static CheckpointInstantController ghost() {
		GameObject go = add(null, "CheckpointInstant");
		go.tag = "Respawn";
		doll(go);
		CheckpointInstantController g = go.AddComponent<CheckpointInstantController>();
		g.rootBone = add(go.transform, "RootBone");
		g.magicDust = add<ParticleSystem>(go.transform, "MagicDust");
		g.flare = add<ParticleSystem>(go.transform, "Flare");
		return g;
	}

	// A pickup as levels hold it: a holder tagged collectedItem with CollectedItemInfo and an Animator, and under it
	// the item (T) with its sphere trigger and mesh.
	public static T pickup<T>(string name, Vector3 at) where T : CollectedItem {
		GameObject holder = add(null, name, typeof(CollectedItemInfo), typeof(Animator));
		holder.tag = "collectedItem";
		holder.transform.position = at;
		return add(holder.transform, "Item", typeof(SphereCollider), typeof(MeshRenderer), typeof(T)).GetComponent<T>();
	}

	// The level's end trigger (LevelEnd) for level 1-levelIndex with its camera point, and the level's artefact.
	public static LevelEnd end(int levelIndex, int totalButtons, string artefact) {
		LevelEnd e = add(null, "LevelEnd", typeof(BoxCollider), typeof(LevelEnd)).GetComponent<LevelEnd>();
		e.levelIndex = levelIndex;
		e.totalButtons = totalButtons;
		e.camPoint = add(e.transform, "CamPoint").transform;
		if(artefact == null) return e;
		e.artefact = pickup<Artefact>(artefact, Vector3.zero);
		e.artefact.artefactName = artefact;
		e.artefact.glow = add(e.artefact.transform, "Glow", typeof(MeshRenderer)).transform;
		e.artefact.particles = add<ParticleSystem>(e.artefact.transform, "Particles");
		return e;
	}

	// Registers scene n as a level with these objects (and what more adds) and loads it.
	public static void load(int n, Action more = null) {
		Host.scenes[n] = () => {
			hud();
			player();
			camera();
			ghost();
			if(more != null) more();
		};
		Host.LoadLevel(n);
	}
}

public class HudTests {
	static Interface inter { get { return Interface.obj; } }

	static void noErrors() { Assert.Empty(Host.exceptions); }

	// Clicks a button: a child of the named object, as a player taps it.
	static void click(string name, string button) {
		GameObject.Find(name).transform.Find(button).GetComponent<UIButton>().onClick.Invoke();
	}

	// The level opens with the bonus popup, which the HUD's bonus button opens again; Go starts the timer and the
	// run; the pause button stops time under PopupPause, its play button brings time back; the timer stopped and started
	// again counts from zero; the Cancel key pauses too.
	[Fact]
	public void LevelStartsPausesAndResumes() {
		Host.Reset();
		LevelScene.load(5);
		Host.Run(0.5f);
		Assert.NotNull(GameObject.Find("PopupBonuses(Clone)"));
		click("PopupBonuses(Clone)", "Close");
		Host.Frame();
		Assert.Null(GameObject.Find("PopupBonuses(Clone)"));
		click("Canvas", "BonusPopupBtn");
		click("PopupBonuses(Clone)", "Close");
		Host.Frame();
		click("Canvas", "Go");
		Assert.False(inter.bonusPopupBtn.activeSelf || inter.goBtn.activeSelf);
		Assert.True(inter.started && Player.obj.active);
		Host.Run(2f);
		Assert.InRange(inter.getLevelTime(), 1.9f, 2.1f);
		Assert.Equal(Timer.formatTime(inter.getLevelTime()), inter.timer.label.text);
		click("Canvas", "Pause");
		Assert.Equal(0f, Time.timeScale);
		Host.Run(1f);
		Assert.InRange(inter.getLevelTime(), 1.9f, 2.1f);
		click("PopupPause(Clone)", "Play");
		Host.Run(0.6f);
		Assert.True(Time.timeScale == 1f && GameObject.Find("PopupPause(Clone)") == null);
		inter.timer.stopTimer();
		inter.timer.startTimer();
		Host.Run(0.5f);
		Assert.InRange(inter.getLevelTime(), 0.4f, 0.6f);
		MenuTests.press("Cancel");
		Assert.True(inter.paused && GameObject.Find("PopupPause(Clone)") != null);
		noErrors();
	}

	// What the saved data holds when the level opens, as earlier runs left it.
	static void saved(Action<DB> set) {
		DB db = Scenes.canvas().GetComponent<DB>();
		set(db);
		db.savePlayerInfo(true);
	}

	static void stock(int life, int slowMo, int checkpoint) {
		saved(db => {
			db.setBonusInfoValue("Life", life);
			db.setBonusInfoValue("SlowMo", slowMo);
			db.setBonusInfoValue("Checkpoint", checkpoint);
		});
	}

	// The popup shows the stock; picking slow-mo fills two slots from a stock of two; after Go the bonus button
	// slows time for a while, uses up one of the stock and frees its slot.
	[Fact]
	public void PickedSlowMoSlowsTimeAndIsUsedUp() {
		Host.Reset();
		stock(5, 2, 0);
		LevelScene.load(5);
		Host.Run(0.5f);
		DB db = DB.obj;
		PopupBonuses popup = UnityEngine.Object.FindObjectOfType<PopupBonuses>();
		Assert.Equal("5", popup.lifeCounter.text.text);
		Assert.Equal("2", popup.slowMoCounter.text.text);
		Assert.Equal("0", popup.checkpointCounter.text.text);
		click("PopupBonuses(Clone)", "Life");
		Assert.Equal("2", popup.lifeCounter.text.text);
		Assert.Equal(3, popup.lifeTakeCounter.getCount());
		Assert.True(inter.bonusPlace[2].GetComponent<Life>() != null);
		click("PopupBonuses(Clone)", "Life");
		Assert.Equal("5", popup.lifeCounter.text.text);
		Assert.False(inter.bonusPlace[0].activeSelf);
		click("PopupBonuses(Clone)", "Life");
		click("PopupBonuses(Clone)", "SlowMo");
		Assert.Equal("5", popup.lifeCounter.text.text);
		Assert.Equal("0", popup.slowMoCounter.text.text);
		Assert.True(inter.bonusPlace[1].activeSelf && !inter.bonusPlace[2].activeSelf);
		click("PopupBonuses(Clone)", "Close");
		click("Canvas", "Go");
		Host.Frame();
		Assert.NotNull(inter.bonusPlace[1].GetComponent<SlowMo>().ico.sprite);
		click("Canvas", "Bonus1");
		Host.Run(1f);
		Assert.Equal(0.3f, Time.timeScale);
		Assert.Equal(1, db.getBonusInfo().SlowMo);
		Host.Run(3.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(inter.bonusPlace[0].activeSelf && !inter.bonusPlace[1].activeSelf && !Bonus.isBonusInProcess);
		Assert.Null(inter.bonusPlace[1].GetComponent<Bonus>());
		noErrors();
	}

	// A checkpoint can't be put in the first 2 s of the run; then the bonus button puts the ghost where the
	// player stands, uses up one of the stock and frees its slot.
	[Fact]
	public void CheckpointBonusPutsTheGhost() {
		Host.Reset();
		stock(0, 0, 2);
		LevelScene.load(5);
		Host.Run(0.5f);
		click("PopupBonuses(Clone)", "Checkpoint");
		click("PopupBonuses(Clone)", "Close");
		click("Canvas", "Go");
		Host.Run(1f);
		click("Canvas", "Bonus1");
		Host.Frame();
		CheckpointInstantController ghost = CheckpointInstantController.obj;
		Assert.False(ghost.active);
		Host.Run(1f);
		click("Canvas", "Bonus1");
		Host.Frame();
		Assert.True(ghost.active);
		Assert.Equal(Player.obj.transform.position, ghost.transform.position);
		Assert.Equal(1, DB.obj.getBonusInfo().Checkpoint);
		Assert.True(inter.bonusPlace[0].activeSelf && !inter.bonusPlace[1].activeSelf);
		noErrors();
	}

	// The player runs into a pickup.
	static void touch(Component item) {
		item.SendMessage("OnTriggerEnter", Player.obj.collider);
	}

	// The player runs into a speed boost: it flies to him and goes; his speed rises to 1.5 with fire at his feet, a
	// tooltip and a draining timer on the HUD; after 3.7 s he is back to normal speed, then the boost and timer go.
	[Fact]
	public void SpeedBoostSpeedsThePlayerUpForAWhile() {
		Host.Reset();
		SpeedBoost boost = null;
		LevelScene.load(1, () => boost = LevelScene.pickup<SpeedBoost>("SpeedBoost", new Vector3(0f, 0f, 3f)));
		Host.Run(0.5f);
		click("Canvas", "Go");
		Player p = Player.obj;
		touch(boost);
		Host.Run(0.45f);
		Assert.Equal(1.5f, p.speedMultiplier);
		Assert.True(p.effects.fireFeets.gameObject.activeSelf && inter.tooltip.gameObject.activeSelf);
		Assert.Equal(LanguageManager.getLanguageManager().getLangString("maxSpeed"), inter.tooltip.GetComponent<Text>().text);
		Image timer = GameObject.Find("Item_timer").GetComponent<Image>();
		Host.Run(1.5f);
		Assert.False(boost.renderer.enabled);
		Assert.InRange(timer.fillAmount, 0.45f, 0.6f);
		Host.Run(1.8f);
		Assert.Equal(1f, p.speedMultiplier);
		Assert.False(p.effects.fireFeets.gameObject.activeSelf || Boost.inSpeedBoost);
		Host.Run(0.7f);
		Assert.True(boost == null && timer == null);
		Assert.False(inter.tooltip.gameObject.activeSelf);
		noErrors();
	}

	// A magnet widens every pickup's reach six times; a ground-trap shield picked up then ends the magnet (reach
	// back) and holds off a ground trap the player stands in, which springs once the shield is gone.
	[Fact]
	public void MagnetWidensReachAndShieldHoldsTrapsOff() {
		Host.Reset();
		MagnetBoost magnet = null;
		ElementalShieldBoost shield = null;
		ButtonCollect coin = null;
		LevelScene.load(1, () => {
			magnet = LevelScene.pickup<MagnetBoost>("Magnet", Vector3.zero);
			shield = LevelScene.pickup<ElementalShieldBoost>("Shield", Vector3.zero);
			shield.type = ShieldType.GroundTraps;
			coin = LevelScene.pickup<ButtonCollect>("Button", Vector3.zero);
			coin.GetComponent<SphereCollider>().radius = 0.5f;
		});
		Host.Run(0.5f);
		click("Canvas", "Go");
		Player p = Player.obj;
		touch(magnet);
		Host.Frame();
		Assert.Equal(3f, coin.GetComponent<SphereCollider>().radius);
		Assert.True(p.effects.magnet.gameObject.activeSelf);
		touch(shield);
		Host.Frame();
		Assert.Equal(0.5f, coin.GetComponent<SphereCollider>().radius);
		Assert.False(p.effects.magnet.gameObject.activeSelf);
		Assert.True(p.shield.type == ShieldType.GroundTraps && p.shield.renderer.enabled);
		GameObject door = LevelScene.add(null, "Door");
		ActivateObj trap = LevelScene.add<ActivateObj>(null, "Trap");
		trap.isGroundTrap = true;
		trap.obj = new GameObject[] { door };
		door.SetActive(false);
		trap.SendMessage("OnTriggerEnter", p.collider);
		trap.SendMessage("OnTriggerStay", p.collider);
		Assert.False(door.activeSelf);
		Host.Run(3f);
		Assert.Equal(ShieldType.None, p.shield.type);
		trap.SendMessage("OnTriggerStay", p.collider);
		Assert.True(door.activeSelf);
		Host.Run(0.7f);
		Assert.True(magnet == null && shield == null);
		noErrors();
	}

	// A slow-mo boost eases time down to 0.3 and back; a death in the middle ends it at once.
	[Fact]
	public void SlowMoBoostSlowsTimeUntilDeath() {
		Host.Reset();
		SlowMoBoost slow = null;
		LevelScene.load(1, () => slow = LevelScene.pickup<SlowMoBoost>("SlowMo", Vector3.zero));
		Host.Run(0.5f);
		click("Canvas", "Go");
		touch(slow);
		Host.Run(1f);
		Assert.Equal(0.3f, Time.timeScale);
		LevelScene.add(null, "Spikes", typeof(DieTrigger)).SendMessage("OnTriggerEnter", Player.obj.collider);
		Host.Frame();
		Host.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(slow == null);
		noErrors();
	}

	// Buttons the player runs into fly to him and go, adding their rating to the HUD counter and the player's
	// total and marking their holders collected; the artefact is noted; a coin follows him and is gone in 4 s.
	[Fact]
	public void CollectiblesAreCountedAndKept() {
		Host.Reset();
		ButtonCollect one = null, five = null;
		Artefact scarab = null;
		Coin coin = null;
		LevelScene.load(1, () => {
			one = LevelScene.pickup<ButtonCollect>("Button", new Vector3(0f, 0f, 2f));
			five = LevelScene.pickup<ButtonCollect>("BigButton", new Vector3(0f, 0f, 4f));
			five.rating = 5;
			scarab = LevelScene.end(1, 10, "Scarab").artefact;
			GameObject holder = LevelScene.add(null, "CoinHolder");
			coin = LevelScene.add(holder.transform, "Coin", typeof(Animator), typeof(SphereCollider), typeof(MeshRenderer), typeof(Coin)).GetComponent<Coin>();
			coin.followParticle = LevelScene.add<ParticleSystem>(holder.transform, "Follow");
			coin.boomParticle = LevelScene.add<ParticleSystem>(holder.transform, "Boom");
			holder.transform.position = new Vector3(0f, 0f, 8f);
		});
		Host.Run(0.5f);
		click("Canvas", "Go");
		touch(one);
		touch(five);
		touch(five);
		Host.Frame();
		Assert.Equal(6, inter.getButtonsCount());
		Assert.Equal("6", inter.buttonsCounter.label.text);
		Assert.Equal(6, DB.obj.getPlayerInfo().buttonsCount);
		Assert.Equal(new[] { 0, 1 }, CollectedItemInfo.getCollectedIndexes());
		Assert.False(inter.isArtefactCollected());
		touch(scarab);
		Assert.True(inter.isArtefactCollected());
		touch(coin);
		Host.Run(0.6f);
		Assert.False(one.gameObject.activeSelf || five.gameObject.activeSelf || scarab.gameObject.activeSelf);
		Assert.True(coin.transform.parent.position.z < 8f);
		Host.Run(3.8f);
		Assert.True(coin == null);
		noErrors();
	}

	// A player whose record of level 1-5 is one star (300) reaches its end with both buttons and the artefact in
	// 5 s: the record becomes 3 stars and 2*50 + 84*10 + 500, the total score swaps one for the other, the HUD goes;
	// after the victory dance the win popup counts up, shows the stars and the artefact and flies the crystals of the
	// two new stars and the artefact (2 + 5) to the counter; Next opens level 6.
	[Fact]
	public void LevelEndSavesTheRecordAndShowsTheWin() {
		Host.Reset();
		saved(db => {
			LevelInfo old = new LevelInfo();
			old.stars = 1; old.score = 300;
			db.saveLevelInfo(1, 5, old);
			db.getPlayerInfo().levelCompleted = 1;
			db.getPlayerInfo().totalScore = 300;
			db.saveAchievemntStat("firstSteps", (int)AchievementStat.Collected);
		});
		LevelEnd end = null;
		LevelScene.load(5, () => {
			end = LevelScene.end(5, 2, "Scarab");
			LevelScene.pickup<ButtonCollect>("Button", Vector3.zero);
			LevelScene.pickup<ButtonCollect>("Button2", Vector3.zero);
		});
		Host.scenes[6] = Host.scenes[5];
		Host.Run(0.5f);
		click("PopupBonuses(Clone)", "Close");
		click("Canvas", "Go");
		foreach(ButtonCollect b in UnityEngine.Object.FindObjectsOfType<ButtonCollect>()) touch(b);
		touch(end.artefact);
		Host.Run(5f);
		touch(end);
		LevelInfo record = DB.obj.getLevelInfo(1, 5);
		Assert.Equal(3, record.stars);
		Assert.Equal(1440, record.score);
		Assert.Equal("Scarab", record.artefact);
		Assert.Equal(1440, DB.obj.getPlayerInfo().totalScore);
		Assert.Equal(1, DB.obj.getPlayerInfo().levelCompleted);
		Assert.Equal(1, DB.obj.getPlayerInfo().secretsFind);
		Assert.False(inter.started || inter.timer.gameObject.activeSelf);
		Host.Run(1.1f);
		Player.obj.SendMessage("cinematicDone");
		Host.Run(1.6f);
		PopupWin win = UnityEngine.Object.FindObjectOfType<PopupWin>();
		Assert.Equal(LanguageManager.getLanguageManager().getLangString("level_1_5"), win.title.GetComponent<Text>().text);
		Host.Run(6f);
		Assert.Equal("1440", win.score.label.text);
		Assert.Equal("2/2", win.buttons.label.text);
		Assert.True(win.stars[2].gameObject.activeSelf && win.artefact.gameObject.activeSelf && win.artefact.pic.sprite != null);
		Assert.Equal(7, DB.obj.getPlayerInfo().currentCrystalsCount);
		Assert.Equal("7", CrystalCounter.obj.label.text);
		click("PopupWin(Clone)", "Next");
		Host.Frame();
		Assert.Equal(6, Application.loadedLevel);
		noErrors();
	}

	// Before Go the back key closes the bonus popup; an OS pause opens the pause popup at once, its map button
	// locked until two levels are passed; its Reload reloads the level, which gives back the picked bonuses unasked.
	[Fact]
	public void BackKeyOsPauseAndReloadKeepingBonuses() {
		Host.Reset();
		stock(0, 2, 0);
		LevelScene.load(5, () => LevelScene.end(5, 10, null));
		Host.Run(0.5f);
		click("PopupBonuses(Clone)", "SlowMo");
		MenuTests.press("Cancel");
		Assert.Null(GameObject.Find("PopupBonuses(Clone)"));
		click("Canvas", "Go");
		Host.Pause(true);
		PopupPause pause = UnityEngine.Object.FindObjectOfType<PopupPause>();
		Assert.True(inter.paused && pause.instantShow);
		Host.Frame();
		Assert.False(pause.mapBtn.interactable);
		click("PopupPause(Clone)", "Reload");
		Host.Run(0.5f);
		Assert.Null(GameObject.Find("PopupBonuses(Clone)"));
		Assert.True(inter.bonusPlace[1].GetComponent<SlowMo>() != null && !inter.bonusPlace[2].activeSelf);
		Assert.Equal(1f, Time.timeScale);
		noErrors();
	}

	// In the slow-mo lesson (level 2) the popup can't be closed and only slow-mo can be picked; picking it
	// unlocks the close button, and a second tap can't drop it.
	[Fact]
	public void SlowMoLessonLocksThePopupUntilPicked() {
		Host.Reset();
		stock(3, 3, 3);
		LevelScene.load(2);
		Host.Run(0.5f);
		Assert.False(inter.bonusPopupBtn.activeSelf);
		PopupBonuses popup = UnityEngine.Object.FindObjectOfType<PopupBonuses>();
		click("PopupBonuses(Clone)", "Life");
		click("PopupBonuses(Clone)", "Close");
		Assert.False(popup.closeBtn.interactable || inter.bonusPlace[0].activeSelf);
		Assert.True(popup.tutorArrowSlow.gameObject.activeSelf);
		click("PopupBonuses(Clone)", "SlowMo");
		click("PopupBonuses(Clone)", "SlowMo");
		Assert.True(popup.closeBtn.interactable && inter.bonusPlace[2].activeSelf);
		click("PopupBonuses(Clone)", "Close");
		Host.Frame();
		Assert.Null(GameObject.Find("PopupBonuses(Clone)"));
		noErrors();
	}

	// The last desert level finished with fewer stars than its record keeps the record, and its stars, earned
	// before, give no crystals; with every desert level done in 3 stars the desert counts as passed, perfectly; the
	// popup comes without the dance (popupNow); a tap during the count-up shows the end at once, with no crystals for an
	// artefact of "0" (none), the next goes to the menu.
	[Fact]
	public void SlowerFinishKeepsRecordAndPassesTheDesert() {
		Host.Reset();
		saved(db => {
			LevelInfo done = new LevelInfo();
			done.stars = 3; done.score = 2000;
			for(int i = 1; i <= 10; i++) db.saveLevelInfo(1, i, done);
			db.getPlayerInfo().levelCompleted = 10;
			db.saveAchievemntStat("desertWalker", (int)AchievementStat.Collected);
		});
		Host.scenes[0] = () => { };
		LevelEnd end = null;
		LevelScene.load(10, () => { end = LevelScene.end(10, 2, "0"); end.popupNow = 0.5f; });
		Host.Run(0.5f);
		click("PopupBonuses(Clone)", "Close");
		click("Canvas", "Go");
		touch(end.artefact);
		Host.Run(5f);
		touch(end);
		Assert.Equal(2000, DB.obj.getLevelInfo(1, 10).score);
		Assert.Equal(10, DB.obj.getPlayerInfo().levelCompleted);
		Assert.Equal(1, DB.obj.getPlayerInfo().desertPassed);
		Assert.Equal(1, DB.obj.getPlayerInfo().perfectDesertPassed);
		Host.Run(1.1f);
		PopupWin win = UnityEngine.Object.FindObjectOfType<PopupWin>();
		Host.Run(2.5f);
		Assert.NotEqual("1340", win.score.label.text);
		click("PopupWin(Clone)", "Map");
		Host.Frame();
		Host.Frame();
		Assert.Equal("1340", win.score.label.text);
		Assert.True(win.stars[1].gameObject.activeSelf && !win.stars[2].gameObject.activeSelf);
		Assert.Equal(Vector3.one, win.stars[1].transform.localScale);
		Assert.Equal(0, DB.obj.getPlayerInfo().currentCrystalsCount);
		click("PopupWin(Clone)", "Map");
		Host.Frame();
		Assert.Equal(0, Application.loadedLevel);
		noErrors();
	}
}

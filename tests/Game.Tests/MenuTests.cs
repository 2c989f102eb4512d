// Tests of the main menu, the level map and locations, the options, localisation and tutorials.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
	// The menu scene as the game holds it: the Menu-tagged canvas with DB and Menu, the camera rig with a point
	// for each screen, the buttons, the store box with the tutorial arrows, the desert (1) and pyramid (2)
	// locations, a level page of five buttons, the options panel and the crystal counter.
	internal static Menu menu() {
		Menu m = null;
		Host.Build(() => {
			GameObject canvas = Scenes.canvas();
			m = canvas.AddComponent<Menu>();
			MenuCamera rig = new GameObject("Rig").AddComponent<MenuCamera>();
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.SetParent(rig.transform);
			CameraPoint[] points = (CameraPoint[])Enum.GetValues(typeof(CameraPoint));
			rig.viewPoints = new CameraPointWithName[points.Length];
			for(int i = 0; i < points.Length; i++) {
				rig.viewPoints[i] = new CameraPointWithName();
				rig.viewPoints[i].name = points[i];
				rig.viewPoints[i].point = new GameObject(points[i].ToString()).transform;
				rig.viewPoints[i].point.position = new Vector3(i * 10f, 0f, 0f);
			}
			m.fadeScene = ui("Fade", canvas).AddComponent<Image>();
			m.backBtn = ui("Back", canvas);
			m.box = ui("Box", canvas).AddComponent<AnimatedButtonScale>();
			m.GCBtn = ui("GC", canvas).AddComponent<AnimatedButtonScale>();
			GameObject fb = ui("FB", canvas);
			fb.AddComponent<Image>();
			fb.AddComponent<UnityEngine.UI.Button>();
			fb.AddComponent<FBbtn>();
			m.menuBtns = new AnimatedButton[] { ui("Play", canvas).AddComponent<AnimatedButtonScale>(), fb.AddComponent<AnimatedButtonScale>() };
			m.achievTutorArrow = icon("AchievArrow", canvas);
			m.achievTutorArrow2 = icon("AchievArrow2", canvas);
			m.storePanel = ui("Store", canvas).AddComponent<Store>();
			StoreBox box = ui("StoreBox", canvas).AddComponent<StoreBox>();
			box.gameObject.AddComponent<Animator>();
			box.gameObject.AddComponent<AnimatedButtonScale>();
			box.tooltip = icon("Tooltip", canvas);
			box.tooltip.gameObject.AddComponent<Text>();
			box.tooltip.gameObject.AddComponent<LanguageString>();
			box.storeTutorArrow = icon("StoreArrow", canvas);
			box.potionTutorArrow = icon("PotionArrow", canvas);
			m.storePanel.box = box;
			m.locations = new LocationSprites[] { location("Desert", 1, canvas), location("Pyramid", 2, canvas) };
			m.levelManager = ui("Levels", canvas).AddComponent<LevelManager>();
			m.levelManager.levelBtns = new GameObject[5];
			for(int i = 0; i < 5; i++) {
				GameObject b = ui("Level" + i, m.levelManager.gameObject);
				bind(b.AddComponent<UnityEngine.UI.Button>().onClick, m.levelManager, "runLevel", i.ToString());
				GameObject title = ui("Title", b);
				title.AddComponent<Text>();
				title.AddComponent<LanguageString>();
				m.levelManager.levelBtns[i] = b;
			}
			m.levelNavBtns = new GameObject[] { ui("Next", canvas), ui("Prev", canvas) };
			OptionsPanel o = m.optionsPanel = ui("Options", canvas).AddComponent<OptionsPanel>();
			o.gameObject.SetActive(false);
			o.musicSlider = slider("Music", o, "OnMusicSliderChange", 1f);
			o.soundSlider = slider("Sound", o, "OnSoundSliderChange", 1f);
			o.gpuSlider = slider("GPU", o, "OnGPUSliderChange", 2f);
			o.gpuIcons = new GameObject[] { ui("Low", o.gameObject), ui("Mid", o.gameObject), ui("High", o.gameObject) };
			o.eternalLife = ui("EternalLife", o.gameObject).AddComponent<Toggle>();
			bind(o.eternalLife.onValueChanged, o, "OnEternalLifeChanged");
			ui("Label", o.eternalLife.gameObject).SetActive(false);
			o.eternalLife.gameObject.SetActive(false);
			GameObject counter = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Popup/CrystalCounter"));
			counter.transform.SetParent(canvas.transform, false);
		});
		Host.Run(0.2f);
		return m;
	}

	static GameObject ui(string name, GameObject parent) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static AnimatedIcon icon(string name, GameObject parent) {
		GameObject go = ui(name, parent);
		go.SetActive(false);
		return go.AddComponent<AnimatedIcon>();
	}

	static LocationSprites location(string name, int id, GameObject parent) {
		LocationSprites l = ui(name, parent).AddComponent<LocationSprites>();
		l.locationId = id;
		l.productId = name;
		return l;
	}

	static Slider slider(string name, OptionsPanel panel, string method, float max) {
		Slider s = ui(name, panel.gameObject).AddComponent<Slider>();
		s.maxValue = max;
		s.wholeNumbers = max > 1f;
		bind(s.onValueChanged, panel, method);
		return s;
	}

	static void bind(UnityEventBase e, Component target, string method, string argument = null) {
		PersistentCall call = new PersistentCall();
		call.target = target.gameObject;
		call.method = method;
		call.argument = argument;
		e.persistentCalls.Add(call);
	}

	internal static void press(string button) {
		Host.SetButton(button, true);
		Host.Frame();
		Host.SetButton(button, false);
		Host.Frame();
	}

	static void click(GameObject go, string child) {
		go.transform.Find(child).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
	}

	static string text(Component c) {
		return c.GetComponent<Text>().text;
	}

	static PlayerInfo player() {
		return DB.obj.getPlayerInfo();
	}

	// Progress saved before the menu loads, as a finished level leaves it, past the achievements tutorial.
	static void progress(int levelCompleted, int crystals = 0, bool pastTutorial = true) {
		Host.Reset();
		DB db = Scenes.canvas().GetComponent<DB>();
		db.getPlayerInfo().levelCompleted = levelCompleted;
		db.getPlayerInfo().currentCrystalsCount = crystals;
		db.savePlayerInfo(false);
		if(pastTutorial) DB.setTutorDoneByType(TutorialType.Achievements);
		PlayerPrefs.Save();
		Host.Reset(true);
	}

	// Each screen's button flies the camera to its point, Back flies it home; Back on the default screen asks before quitting and Yes quits.
	[Fact]
	public void MenuScreensBackAndExit() {
		Host.Reset();
		Menu m = menu();
		Transform rig = Camera.main.transform.parent;
		foreach(Action screen in new Action[] { () => m.startGame(), m.achievements, m.store, m.options }) {
			screen();
			Host.Run(2.5f);
			Assert.Equal(new Vector3((int)m.getState() * 10f, 0f, 0f), rig.position);
			Assert.True(m.backBtn.activeSelf);
			press("Cancel");
			Host.Run(2.5f);
			Assert.Equal(CameraPoint.Default, m.getState());
			Assert.Equal(Vector3.zero, rig.position);
		}
		press("Cancel");
		press("Cancel");
		PopupYesNo exit = UnityEngine.Object.FindObjectOfType<PopupYesNo>();
		Assert.Equal("Выйти из игры?", text(exit.title));
		Assert.Equal(1, Popup.countPopupInPool());
		click(exit.gameObject, "Yes");
		Assert.True(Host.quitRequested);
		Assert.Empty(Host.exceptions);
	}

	// Resume plays the level after the progress; with every level done, the one after the last entered, wrapping to the first.
	[Theory]
	[InlineData(5, 0, 6)]
	[InlineData(43, 26, 27)]
	[InlineData(43, 43, 1)]
	public void ResumePlaysTheLevelAfterProgress(int completed, int lastEntered, int expected) {
		progress(completed);
		PlayerPrefs.SetInt("lastCompletedLevel", lastEntered);
		Host.scenes[expected] = () => { };
		Menu m = menu();
		m.resumeGame();
		Host.Frame();
		Assert.Equal(expected, Application.loadedLevel);
	}

	// Back closes the top popup before it steps back; a return from a level with toMap starts on the map at once.
	[Fact]
	public void BackClosesThePopupFirstAndToMapStartsOnTheMap() {
		Host.Reset();
		Menu.toMap = true;
		Menu m = menu();
		Assert.Equal(CameraPoint.Map, m.getState());
		Assert.Equal(new Vector3(10f, 0f, 0f), Camera.main.transform.parent.position);
		Assert.False(Menu.toMap);
		Host.Run(1f);
		Store.popupNotEnoughCrystals();
		press("Cancel");
		Assert.Equal(0, Popup.countPopupInPool());
		Assert.Equal(CameraPoint.Map, m.getState());
		press("Cancel");
		Assert.Equal(CameraPoint.Default, m.getState());
	}

	// On the map an open location shows its levels page by page, open up to the one after progress; a level button plays it.
	[Fact]
	public void MapShowsALocationsLevelsPageByPage() {
		progress(3);
		Host.scenes[4] = () => { };
		Menu m = menu();
		m.startGame();
		Host.Run(2.5f);
		m.locations[0].SendMessage("OnMouseDown");
		Host.Run(2.5f);
		Assert.Equal(CameraPoint.Levels, m.getState());
		Assert.True(m.levelNavBtns[0].activeSelf);
		GameObject[] btns = m.levelManager.levelBtns;
		Assert.Equal("4. Барханы", text(btns[3].transform.Find("Title")));
		Assert.True(btns[3].GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.False(btns[4].GetComponent<UnityEngine.UI.Button>().interactable);
		m.nextPage();
		Assert.Equal("6. Зыбучие пески", text(btns[0].transform.Find("Title")));
		m.nextPage();
		Assert.Equal("10. Врата пустыни", text(btns[4].transform.Find("Title")));
		m.prevPage();
		btns[4].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.Frame();
		Assert.Equal(0, Application.loadedLevel);
		btns[3].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.Frame();
		Assert.Equal(4, Application.loadedLevel);
		Assert.Empty(Host.exceptions);
	}

	// A location past progress offers itself for 100 crystals or an ad; too few crystals are told so.
	[Fact]
	public void LockedLocationIsBoughtWithCrystalsOrAnAd() {
		progress(2, 150);
		Menu m = menu();
		m.startGame();
		Host.Run(2.5f);
		LocationSprites pyramid = m.locations[1];
		pyramid.SendMessage("OnMouseDown");
		PopupBuyLoc popup = UnityEngine.Object.FindObjectOfType<PopupBuyLoc>();
		Host.Run(0.1f);
		Assert.Contains(">100<", text(popup.title));
		click(popup.gameObject, "Buy");
		Host.Run(2.5f);
		Assert.Equal(50, player().currentCrystalsCount);
		Assert.True(DB.obj.boughtProductsHasId("Pyramid"));
		Assert.Contains(UnityEngine.Cloud.Analytics.UnityAnalytics.events, e => e.name == "InnerProductBought");
		Assert.Equal(CameraPoint.Levels, m.getState());
		Assert.True(m.levelManager.levelBtns[4].GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.True(popup == null && popup.closeBtn == null);

		progress(2);
		m = menu();
		m.startGame();
		Host.Run(2.5f);
		m.locations[1].SendMessage("OnMouseDown");
		popup = UnityEngine.Object.FindObjectOfType<PopupBuyLoc>();
		click(popup.gameObject, "Buy");
		Host.Frame();
		Assert.Equal("Не хватает кристаллов", text(UnityEngine.Object.FindObjectOfType<PopupMassage>().title));
		Assert.False(DB.obj.boughtProductsHasId("Pyramid"));
		press("Cancel");
		m.locations[1].SendMessage("OnMouseDown");
		press("Cancel");
		Assert.Null(UnityEngine.Object.FindObjectOfType<PopupBuyLoc>());
		Assert.Null(GameObject.Find("Close"));
		m.locations[1].SendMessage("OnMouseDown");
		popup = UnityEngine.Object.FindObjectOfType<PopupBuyLoc>();
		click(popup.gameObject, "ADS");
		Assert.True(ADSManager.inADS);
		Host.Run(1.2f);
		Assert.True(DB.obj.boughtProductsHasId("Pyramid"));
		Assert.Equal(CameraPoint.Levels, m.getState());
		Assert.Empty(Host.exceptions);
	}

	// The map opens a point per completed level and the next, puts the player's pin on it and one friend pin a level, three an area, coloured by area.
	[Fact]
	public void MapPinsThePlayerAndFriends() {
		progress(2);
		MapController map = null;
		Host.Build(() => {
			Scenes.canvas();
			map = new GameObject("Map").AddComponent<MapController>();
			map.levelPoints = new GameObject[5];
			for(int i = 0; i < 5; i++) {
				map.levelPoints[i] = new GameObject("Point" + i);
				map.levelPoints[i].transform.position = new Vector3(i, 0f, 0f);
				map.levelPoints[i].SetActive(false);
			}
			map.myPin = pin("MyPin");
			map.friendPin = pin("FriendPin");
			map.pyramidColor = Color.red;
			map.factoryColor = Color.blue;
		});
		Host.Frame();
		Assert.True(map.levelPoints[2].activeSelf);
		Assert.False(map.levelPoints[3].activeSelf);
		Assert.Equal(new Vector3(2f, 0f, 0f), map.myPin.transform.position);
		foreach(int level in new[] { 2, 0, 0, 1, 3, 4, 12, 60 }) {
			SocialUser friend = new SocialUser();
			friend.progress = level;
			UberMind.instance.social.socialUsers.Add(friend);
		}
		Host.Run(0.6f);
		MapMark[] pins = Array.FindAll(UnityEngine.Object.FindObjectsOfType<MapMark>(), p => p.name == "FriendPin(Clone)");
		Assert.Equal(5, pins.Length);
		Assert.Equal(3, Array.FindAll(pins, p => p.colorSprite.color == map.desertColor).Length);
		Assert.Equal(new Vector3(4f, 0f, 0f), Array.Find(pins, p => p.colorSprite.color == Color.red).transform.position);
		Assert.Equal(new Vector3(4f, 0f, 0f), Array.Find(pins, p => p.colorSprite.color == Color.blue).transform.position);
	}

	static MapMark pin(string name) {
		MapMark p = new GameObject(name).AddComponent<MapMark>();
		p.mainSprite = p.gameObject.AddComponent<SpriteRenderer>();
		p.colorSprite = new GameObject("Color").AddComponent<SpriteRenderer>();
		p.colorSprite.transform.SetParent(p.transform);
		p.gameObject.SetActive(false);
		return p;
	}

	// The options screen shows the saved options; sliders set the music and sound volumes and the quality, kept for the next run.
	[Fact]
	public void OptionsAreAppliedAndSaved() {
		Host.Reset();
		Menu m = menu();
		m.options();
		Host.Run(2.5f);
		OptionsPanel o = m.optionsPanel;
		Assert.True(o.gameObject.activeSelf);
		Assert.Equal(0.7f, o.musicSlider.value);
		Assert.Equal(1f, o.gpuSlider.value);
		Assert.False(o.eternalLife.gameObject.activeSelf);
		o.musicSlider.value = 0.3f;
		o.gpuSlider.value = 2f;
		o.soundSlider.value = 0.5f;
		Host.Frame();
		AudioSource[] channels = SoundManager.obj.GetComponents<AudioSource>();
		AudioSource music = channels[channels.Length - 1];
		Assert.Equal("MainTheme", music.clip.name);
		Assert.Equal(0.3f, music.volume, 3);
		Assert.Equal(0.5f, channels[(int)ChannelType.Default].volume, 3);
		Assert.True(SoundManager.obj.isChannelPlaying(ChannelType.Default));
		Assert.True(o.gpuIcons[2].activeSelf);
		Assert.False(o.gpuIcons[1].activeSelf);
		m.stepBack();
		Assert.False(o.gameObject.activeSelf);
		Host.Quit();

		Host.Reset(true);
		m = menu();
		Assert.Equal(0.3f, GlobalVariables.musicVolume);
		Assert.Equal(0.5f, DB.obj.getOptionsInfo().soundVolume);
		Assert.Equal(3, DB.getQualityLevel());
	}

	// The eternal-life toggle shows only once the tape cheat (left, right six times, left) is on; it sets eternal life.
	[Fact]
	public void EternalLifeToggleShowsOnlyWithCheats() {
		Host.Reset();
		Menu m = menu();
		GameObject left = null, right = null;
		Host.Build(() => {
			left = new GameObject("MenuRoom_RecorderTapeL");
			left.AddComponent<RotateObject>();
			right = new GameObject("MenuRoom_RecorderTapeR");
			right.AddComponent<RotateObject>();
		});
		Host.Frame();
		left.SendMessage("OnMouseDown");
		for(int i = 0; i < 6; i++) right.SendMessage("OnMouseDown");
		left.SendMessage("OnMouseDown");
		Assert.True(GlobalVariables.useCheats);
		m.options();
		Host.Run(2.5f);
		Toggle toggle = m.optionsPanel.eternalLife;
		Assert.True(toggle.gameObject.activeSelf);
		Assert.True(toggle.transform.GetChild(0).gameObject.activeSelf);
		toggle.isOn = true;
		Assert.True(GlobalVariables.eternalLife);
		toggle.isOn = false;
		Assert.False(GlobalVariables.eternalLife);
	}

	// A text by key shows in the current language (with its line breaks), a level title by its location and index; a missing key shows itself and is reported.
	[Fact]
	public void TextsShowInTheLanguageAndAMissingKeyShowsItself() {
		Host.Reset();
		Scenes.canvas();
		PopupMassage popup = Popup.createPopup(PopupType.Message) as PopupMassage;
		popup.setTitle("buyLocOrLevel");
		Assert.Equal("Откройте локацию за * кристаллов\nили посмотрите рекламу", text(popup.title));
		popup.setTitle("As it is", false);
		Assert.Equal("As it is", text(popup.title));
		popup.setTitle("noSuchKey");
		Assert.Equal("noSuchKey", text(popup.title));
		Assert.Contains("No ru string for key noSuchKey", Host.log);
		popup.title.locationIndex = 2;
		popup.title.levelIndex = 3;
		Host.Frame();
		Assert.Equal("Коридоры фараона", text(popup.title));
	}

	// Every key the code asks for resolves in the default language: fixed keys, level titles, achievements, bonus descriptions and shields.
	[Fact]
	public void EveryKeyTheCodeAsksForResolves() {
		Host.Reset();
		Scenes.canvas();
		var keys = new System.Collections.Generic.List<string> { "score", "buyLocOrLevel", "contentLoading", "exitGame", "eraseCheckpointConfirm",
			"confirmBuyProduct", "wearThisCloth", "adsConfirm", "adsError", "shareSuccess", "shareError", "dailyBonus", "lockedTreasure", "unlockAfter",
			"TapOnChest", "checkAchievements", "collectAchievementsRewards", "skinTutorial", "storeTutorStep_1", "storeTutorStep_2", "bonusBtnPopup",
			"simpleJump", "swimTutorial", "skipVideo", "magnetBoost", "maxSpeed", "notEnoughCrystals", "buyMoreCrystals", "CrystalDescription" };
		foreach(string bonus in new[] { "Life", "SlowMo", "Checkpoint" }) keys.Add(bonus + "Description");
		foreach(ShieldType shield in Enum.GetValues(typeof(ShieldType))) if(shield != ShieldType.None) keys.Add(shield + "Shield");
		foreach(Achievement a in UberMind.instance.achievementsManager.achievements) keys.AddRange(new[] { a.title, a.description, a.preDescription });
		for(int level = 1; level <= GlobalVariables.totalLevelCount; level++) {
			LevelMainInfo info = new LevelMainInfo(level);
			keys.Add("level_" + info.locationIndex + "_" + info.levelIndex);
		}
		LanguageManager lang = LanguageManager.getLanguageManager();
		Assert.Empty(keys.FindAll(k => lang.getLangString(k) == k));
	}

	// A tutorial level: the Menu-tagged canvas with the HUD's tooltip, the player, and a hint trigger with its icon.
	static TeachJump teach(TutorialType type, bool teachBonus, out Collider hero) {
		TeachJump t = null;
		Collider c = null;
		Host.Build(() => {
			GameObject canvas = Scenes.canvas();
			Interface hud = canvas.AddComponent<Interface>();
			hud.enabled = false;
			GameObject tip = ui("Tooltip", canvas);
			tip.AddComponent<Text>();
			hud.tooltip = tip.AddComponent<LanguageString>();
			GameObject p = new GameObject("Player");
			p.tag = "Player";
			p.AddComponent<Controll>().enabled = false;
			p.AddComponent<RopeController>().enabled = false;
			Player player = p.AddComponent<Player>();
			player.weapon = new GameObject("Weapon").transform;
			player.enabled = false;
			c = p.AddComponent<CapsuleCollider>();
			t = new GameObject("Teach").AddComponent<TeachJump>();
			t.tutorType = type;
			t.teachBonus = teachBonus;
			t.icon = icon("Hint", canvas);
		});
		Host.Frame();
		hero = c;
		return t;
	}

	// Entering the hint trigger slows time to 0.01 and shows the hint; leaving it brings time back, hides the hint and records the tutorial done.
	[Fact]
	public void TeachJumpSlowsTimeAndShowsTheHint() {
		Host.Reset();
		Collider hero;
		TeachJump t = teach(TutorialType.Swim, false, out hero);
		t.SendMessage("OnTriggerEnter", hero);
		Host.Run(0.15f);
		Assert.InRange(Time.timeScale, 0.2f, 0.9f);
		Assert.True(Tutorial.inTeachProcess);
		Assert.Equal("Смахните вверх, чтобы прыгнуть", text(Interface.obj.tooltip));
		Assert.True(t.icon.gameObject.activeSelf);
		Host.Run(0.3f);
		Assert.Equal(0.01f, Time.timeScale);
		t.SendMessage("OnTriggerExit", hero);
		Host.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Tutorial.inTeachProcess);
		Assert.False(t.icon.gameObject.activeSelf);
		Assert.True(DB.getTutorDoneByType(TutorialType.Swim));
		Assert.Empty(Host.exceptions);
	}

	// A hint whose tutorial is done doesn't come back; the bonus hint waits for a bonus and leaves the recording to it.
	[Fact]
	public void DoneHintsStayAwayAndTheBonusHintWaitsForABonus() {
		Host.Reset();
		DB.setTutorDoneByType(TutorialType.UseSlowMo);
		Collider hero;
		Assert.False(teach(TutorialType.UseSlowMo, true, out hero).gameObject.activeSelf);
		Host.Reset();
		TeachJump t = teach(TutorialType.UseCheckpoint, true, out hero);
		t.SendMessage("OnTriggerEnter", hero);
		t.SendMessage("OnTriggerExit", hero);
		Host.Run(1f);
		Assert.True(Tutorial.inBonusTeachProcess);
		Assert.Equal(0.01f, Time.timeScale);
		Bonus.bonusInProcess = true;
		Host.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Tutorial.inBonusTeachProcess);
		Assert.False(DB.getTutorDoneByType(TutorialType.UseCheckpoint));
	}

	// The menu's tutorial arrows: achievements to collect point at the achievements screen, then at its list; crystals after the slow-mo
	// tutorial point at the store, then at the bonuses; a second skin points at the dressing room. Other screens wait meanwhile.
	[Fact]
	public void MenuTutorialArrowsLeadThePlayer() {
		progress(1, 0, false);
		Menu m = menu();
		Assert.True(Tutorial.inAchievTutor);
		Assert.True(m.achievTutorArrow.gameObject.activeSelf);
		Assert.Equal("Загляните в достижения: там ждут награды", text(Tutorial.tooltip));
		m.startGame();
		Assert.Equal(CameraPoint.Default, m.getState());
		m.achievements();
		Host.Run(0.5f);
		Assert.False(m.achievTutorArrow.gameObject.activeSelf);
		Assert.True(m.achievTutorArrow2.gameObject.activeSelf);
		Assert.Equal("Соберите награды за достижения", text(Tutorial.tooltip));

		progress(1, 5);
		DB.setTutorDoneByType(TutorialType.UseSlowMo);
		m = menu();
		Assert.True(Tutorial.inStoreTutor);
		StoreBox box = m.storePanel.box;
		Assert.True(box.storeTutorArrow.gameObject.activeSelf);
		Assert.Equal("Загляните в магазин", text(Tutorial.tooltip));
		m.options();
		Assert.Equal(CameraPoint.Default, m.getState());
		m.store();
		Host.Run(1f);
		Assert.Equal(CameraPoint.Shop, m.getState());
		Assert.False(box.storeTutorArrow.gameObject.activeSelf);
		Assert.True(box.potionTutorArrow.gameObject.activeSelf);

		progress(3);
		InnerNonConsumableProduct skin = new InnerNonConsumableProduct();
		skin.ID = "Desert";
		skin.Subtype = "skin";
		skin.Price = "0";
		Store.setInnerNonConsumableProducts(new Product[] { skin, Store.getInnerNonConsumableProducts()[0] });
		m = menu();
		Assert.True(Tutorial.inSkinTutor);
		Assert.True(m.storePanel.box.storeTutorArrow.gameObject.activeSelf);
		m.getDressedScreen();
		Host.Run(0.5f);
		Assert.False(Tutorial.inSkinTutor);
		Assert.False(m.storePanel.box.storeTutorArrow.gameObject.activeSelf);
		Assert.True(DB.getTutorDoneByType(TutorialType.Skin));
		Assert.Empty(Host.exceptions);
	}

	// The path hint fades in over 0.7 s of real time when the player enters, and out when he leaves.
	[Fact]
	public void TutorialPathFadesInAndOut() {
		Host.Reset();
		TutorialPath path = new GameObject("Path").AddComponent<TutorialPath>();
		path.lineMaterials = new LineRenderer[] { path.gameObject.AddComponent<LineRenderer>() };
		path.targetRenderers = new SpriteRenderer[] { new GameObject("Target").AddComponent<SpriteRenderer>() };
		GameObject hero = new GameObject("Player");
		hero.tag = "Player";
		Collider c = hero.AddComponent<CapsuleCollider>();
		Host.Frame();
		Assert.Equal(0f, path.targetRenderers[0].color.a);
		Time.timeScale = 0.01f;
		path.SendMessage("OnTriggerEnter", c);
		Host.Run(0.35f);
		Assert.InRange(path.lineMaterials[0].material.GetColor("_TintColor").a, 0.3f, 0.7f);
		Host.Run(0.4f);
		Assert.Equal(1f, path.targetRenderers[0].color.a);
		path.SendMessage("OnTriggerExit", c);
		Host.Run(0.8f);
		Assert.Equal(0f, path.lineMaterials[0].material.GetColor("_TintColor").a);
	}
}

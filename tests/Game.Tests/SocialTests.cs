// Tests of achievements, Facebook, the leaderboard, analytics and push.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SocialTests {
	// The menu scene's canvas: the Menu-tagged canvas with the scene's DB and its Menu (kept disabled: only what it holds and opens is used), its Facebook button and the crystal counter.
	static Menu menu() {
		GameObject c = Scenes.canvas();
		Menu m = c.AddComponent<Menu>();
		m.enabled = false;
		GameObject fb = new GameObject("FB", typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button), typeof(AnimatedButtonScale), typeof(FBbtn));
		fb.transform.SetParent(c.transform, false);
		m.menuBtns = new AnimatedButton[] { fb.GetComponent<AnimatedButtonScale>() };
		UberMind.createCrystalCounter();
		return m;
	}

	static T popup<T>() where T : Popup { return Object.FindObjectsOfType<T>().Single(); }
	static UnityEngine.UI.Button button(Component root, string path) { return root.transform.Find(path).GetComponent<UnityEngine.UI.Button>(); }

	// New stats queue one popup per completed achievement, shown one after another; the menu's counter shows the rewards waiting, the list puts them first, and a reward is paid once.
	[Fact]
	public void AchievementsPopUpOneByOneAndPayTheirRewardOnce() {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			Menu m = menu();
			PlayerInfo info = DB.obj.getPlayerInfo();
			AchievCounter badge = new GameObject("AchievCounter", typeof(Text)).AddComponent<AchievCounter>();
			badge.label = badge.GetComponent<Text>();
			Host.Frame();
			Assert.Equal(Vector3.zero, badge.transform.localScale);
			Assert.Equal(13, UberMind.instance.achievementsManager.achievements.Length);
			info.levelCompleted = 1;
			info.jumpCount = 620;
			AchievementsManager.checkForNewAchievement();
			Assert.Equal(2, UberMind.instance.achievementsManager.avaliableAchiveCount);
			Host.Run(1.2f);
			PopupAchievement first = popup<PopupAchievement>();
			Assert.Equal("Первые шаги", StoreTests.text(first, "Title"));
			button(first, "Ok").onClick.Invoke();
			Host.Frame();
			PopupAchievement second = popup<PopupAchievement>();
			Assert.Equal("Попрыгунчик", StoreTests.text(second, "Title"));
			button(second, "Ok").onClick.Invoke();
			Host.Frame();
			Assert.Empty(Object.FindObjectsOfType<PopupAchievement>());
			Assert.Equal("2", badge.label.text);

			m.showAchievements();
			Host.Run(1.2f);
			PopupAchievementList list = popup<PopupAchievementList>();
			AchievemntRow[] rows = list.GetComponentsInChildren<AchievemntRow>();
			Assert.Equal(new[] { "Первые шаги", "Попрыгунчик", "Странник пустыни" }, rows.Take(3).Select(r => r.title.GetComponent<Text>().text));
			Assert.Equal("500/500", rows[1].progressCount.text);
			rows[0].crystalsBtn.onClick.Invoke();
			rows[0].crystalsBtn.onClick.Invoke();
			Host.Run(1.5f);
			Assert.Equal(5, info.crystalsCount);
			Assert.Equal("1", badge.label.text);
			Assert.Equal((int)AchievementStat.Collected, DB.obj.getAchievementStat("firstSteps"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// Another player of the game, signed in with Facebook: registered with the server, its player info and profile sent as the game sends them.
	static void otherPlayer(GameServer s, string fbID, string name, int score) {
		string id = post(s, "reqtype", "registerDevice", "devID", "other-" + fbID, "devType", "1", "devLang", "ru").GetProperty("user_id").GetString();
		post(s, "reqtype", "savePlayerInfo", "playerID", id, "progress", "4", "score", "" + score, "lastPushID", "0", "fbID", fbID);
		post(s, "reqtype", "sendFacebookInfo", "fbID", fbID, "fbName", name, "fbEmail", "", "fbFriends", "", "score", "" + score, "progress", "4");
	}
	static JsonElement post(GameServer s, params string[] kv) {
		Dictionary<string, string> form = new Dictionary<string, string>();
		for(int i = 0; i < kv.Length; i += 2) form[kv[i]] = kv[i + 1];
		using(HttpClient c = new HttpClient(new HttpClientHandler { UseProxy = false }))
			return JsonDocument.Parse(c.PostAsync("http://127.0.0.1:" + s.port + "/gapi", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result).RootElement;
	}

	// The stand-in Facebook user.
	static void facebookUser(string id) {
		Environment.SetEnvironmentVariable("FB_USER_ID", id);
		Environment.SetEnvironmentVariable("FB_USER_NAME", id == null ? null : "Ann");
	}

	// A completed achievement is saved, so the next run neither queues it again nor forgets it; a collected one goes to the end of the list with its check; rows show progress (play time in minutes) and the pre-description until done.
	[Fact]
	public void AchievementStatesSurviveARunAndOrderTheList() {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			menu();
			Host.Frame();
			DB.obj.getPlayerInfo().levelCompleted = 3;
			DB.obj.getPlayerInfo().jumpCount = 500;
			DB.obj.getPlayerInfo().totalGameplay = 1530.5f;
			AchievementsManager.checkForNewAchievement();
			DB.obj.saveAchievemntStat("firstSteps", (int)AchievementStat.Collected);
			Host.Quit();

			Host.Reset(true);
			Menu m = menu();
			Host.Frame();
			AchievementsManager.checkForNewAchievement();
			UberMind.instance.achievementsManager.calculateAvaliableAchievCount();
			Host.Run(1.2f);
			Assert.Empty(Object.FindObjectsOfType<PopupAchievement>());
			Assert.Equal(1, UberMind.instance.achievementsManager.avaliableAchiveCount);
			Achievement first = UberMind.instance.achievementsManager.getAchievementByID("firstSteps");
			Assert.Equal(100f, first.progress);
			Assert.Equal(new Color(1f, 200 / 255f, 0f, 1f), first.color);
			Assert.NotNull(first.img);

			m.showAchievements();
			Host.Run(1.2f);
			AchievemntRow[] rows = popup<PopupAchievementList>().GetComponentsInChildren<AchievemntRow>();
			Assert.Equal("Попрыгунчик", rows[0].title.GetComponent<Text>().text);
			AchievemntRow last = rows.Last();
			Assert.Equal("Пройден первый уровень", last.description.GetComponent<Text>().text);
			Assert.True(last.check.gameObject.activeSelf);
			Assert.False(last.crystalsBtn.interactable);
			AchievemntRow marathon = rows.Single(r => r.title.GetComponent<Text>().text == "Марафонец");
			Assert.Equal("Проведите в игре час", marathon.description.GetComponent<Text>().text);
			Assert.Equal("25/60", marathon.progressCount.text);
			Assert.Equal(1530f / 3600f, marathon.progress.fillAmount, 4);
			Assert.False(marathon.crystalsBtn.interactable);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// The room's badges show the earned achievements; tapping one opens its popup, but not while another popup is open.
	[Fact]
	public void EarnedBadgesShowAndOpenTheirAchievement() {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			menu();
			DB.obj.saveAchievemntStat("sailor", (int)AchievementStat.UnCollected);
			AchievementsBadgeManager shelf = new GameObject("Badges").AddComponent<AchievementsBadgeManager>();
			AchievementBadge[] badges = new[] { "sailor", "jumper" }.Select(id => {
				AchievementBadge b = new GameObject(id).AddComponent<AchievementBadge>();
				b.ID = id;
				b.transform.SetParent(shelf.transform);
				b.gameObject.SetActive(false);
				return b;
			}).ToArray();
			Host.Run(0.1f);
			Assert.True(badges[0].gameObject.activeSelf);
			Assert.False(badges[1].gameObject.activeSelf);
			Assert.Same(badges[0], shelf.getBadgeByID("sailor"));

			Popup.createPopup(PopupType.Message);
			badges[0].SendMessage("OnMouseDown");
			Assert.Empty(Object.FindObjectsOfType<PopupAchievement>());
			popup<PopupMassage>().closeMe();
			badges[0].SendMessage("OnMouseDown");
			Host.Frame();
			Assert.Equal("Мореход", popup<PopupAchievement>().title.GetComponent<Text>().text);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// The menu's Facebook button logs in, the profile goes to the server, friends come back with avatars, and the first login pays crystals, which fly to the counter.
	[Fact]
	public void FacebookLoginLoadsFriendsWithAvatarsAndPaysOnce() {
		GameServer server = Scenes.server();
		facebookUser("1001");
		try {
			Host.Reset();
			otherPlayer(server, "2002", "Bob", 900);
			Menu m = menu();
			GameObject fb = m.menuBtns[0].gameObject;
			GameObject plus = new GameObject("PlusCrystal", typeof(FBPlusCrystal));
			SpriteRenderer ava = new GameObject("Ava", typeof(SpriteRenderer), typeof(FBAva)).GetComponent<SpriteRenderer>();
			Host.Run(0.5f);
			Assert.True(fb.activeSelf && plus.activeSelf);
			m.loginFB();
			Host.Run(0.5f);
			Assert.Equal(0, DB.obj.getPlayerInfo().currentCrystalsCount);
			Host.Run(1.5f);
			Assert.False(fb.activeSelf || plus.activeSelf);
			Assert.Equal("1001|Ann||0", DB.obj.getFBProfile());
			SocialUser bob = UberMind.instance.social.socialUsers.Single();
			Assert.Equal("Bob", bob.name);
			Assert.Equal(900, bob.score);
			Assert.NotNull(bob.pic);
			Assert.Same(bob.pic, ava.sprite);
			Assert.Equal(GlobalVariables.fbCrystalCount, DB.obj.getPlayerInfo().crystalsCount);
			Assert.Equal(GlobalVariables.fbCrystalCount, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); facebookUser(null); }
	}

	// A cancelled login pays nothing and loads nobody; on the next run an unchanged profile is not sent again, friends load straight away, and the first-login crystals are not paid twice.
	[Fact]
	public void CancelledLoginPaysNothingAndAnUnchangedProfileIsNotSentAgain() {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			otherPlayer(server, "2002", "Bob", 900);
			Menu m = menu();
			Host.Run(0.5f);
			m.loginFB();
			Host.Run(1f);
			Assert.Contains("User cancelled login", Host.log);
			Assert.True(m.menuBtns[0].gameObject.activeSelf);
			Assert.Empty(UberMind.instance.social.socialUsers);
			Assert.False(DB.obj.isFacebookLogin());

			facebookUser("1001");
			m.loginFB();
			Host.Run(1.5f);
			Assert.Contains("sendFacebookInfo", server.requests);
			Host.Quit();

			server.requests.Clear();
			Host.Reset(true);
			m = menu();
			Host.Run(0.5f);
			m.loginFB();
			Host.Run(1.5f);
			Assert.Equal(new[] { "getFBFriends" }, server.requests.Where(r => r.Contains("FB") || r.Contains("Facebook")));
			Assert.Equal("Bob", UberMind.instance.social.socialUsers.Single().name);
			Assert.Equal(GlobalVariables.fbCrystalCount, DB.obj.getPlayerInfo().crystalsCount);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); facebookUser(null); }
	}

	// The level's snapshot zone takes a shot after its delay; the win popup's snapshot popup shows it, and posting logs in, pays the first login once and shares it.
	[Fact]
	public void SnapshotZoneShotIsSharedAfterLogin() {
		GameServer server = Scenes.server();
		facebookUser("1001");
		try {
			Host.Reset();
			GameObject canvas = Scenes.canvas();
			canvas.AddComponent<Interface>().enabled = false;
			LevelEnd end = new GameObject("LevelEnd").AddComponent<LevelEnd>();
			end.levelIndex = 2;
			SnapshotTrigg zone = new GameObject("SnapshotZone").AddComponent<SnapshotTrigg>();
			zone.fromToDelay = new Vector2(0.5f, 0.5f);
			Collider player = new GameObject("Player", typeof(BoxCollider)).GetComponent<Collider>();
			player.tag = "Player";
			Host.Run(0.5f);
			zone.SendMessage("OnTriggerEnter", player);
			Host.Run(0.3f);
			Assert.Null(UberMind.instance.shot);
			Host.Run(0.3f);
			Assert.Equal(Screen.width, UberMind.instance.shot.width);

			LevelInfo info = new LevelInfo();
			info.time = 75f; info.stars = 2; info.buttons = 40;
			PopupSnapshot snap = Popup.createPopup(PopupType.Snapshot) as PopupSnapshot;
			snap.setLevelInfo(info, false);
			Host.Run(1.5f);
			Assert.True(snap.snapshot.gameObject.activeSelf);
			Assert.Equal("2. Песчаная тропа", snap.title.GetComponent<Text>().text);
			button(snap, "Post").onClick.Invoke();
			Host.Run(1f);
			Assert.Contains(Host.log, l => l == "LOGGED ID: 1001");
			Assert.Equal("Снимок опубликован", popup<PopupMassage>().title.GetComponent<Text>().text);
			Assert.True(snap == null);
			Assert.Empty(Object.FindObjectsOfType<PopupProgress>());
			Assert.Equal(GlobalVariables.fbCrystalCount, DB.obj.getPlayerInfo().crystalsCount);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); facebookUser(null); }
	}

	// The menu's leaderboard has a row per Facebook friend the server knows, with name, score and avatar, once each after coming back from a level.
	[Fact]
	public void LeaderBoardListsFriendsWithScoresAndAvatars() {
		GameServer server = Scenes.server();
		facebookUser("1001");
		try {
			Host.Reset();
			otherPlayer(server, "2002", "Bob", 900);
			otherPlayer(server, "3003", "Eve", 1500);
			MenuTests.menu().loginFB();
			Host.Run(2f);
			Host.scenes[4] = () => { };
			Host.LoadLevel(4);
			Menu m = MenuTests.menu();
			Host.Run(1f);
			m.showLeaderBoard();
			Host.Frame();
			PlayerRow[] rows = popup<PopupLeaderBoard>().innerContent.GetComponentsInChildren<PlayerRow>();
			Assert.Equal(new[] { "Bob", "Eve" }, rows.Select(r => r.name.text));
			Assert.Equal(new[] { "Очки: 900", "Очки: 1500" }, rows.Select(r => r.score.text));
			Assert.Equal(80, rows[1].img.sprite.texture.width);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); facebookUser(null); }
	}

	// Level scene 4 as it holds its end: the HUD (kept disabled), the player, the camera rig and the LevelEnd zone.
	static LevelEnd levelEnd(int buttons, float time) {
		LevelEnd end = null;
		Host.scenes[4] = () => {
			Interface hud = Scenes.canvas().AddComponent<Interface>();
			hud.enabled = false;
			hud.timer = new GameObject("Timer", typeof(Text), typeof(Timer)).GetComponent<Timer>();
			hud.timer.label = hud.timer.GetComponent<Text>();
			hud.buttonsCounter = new GameObject("Buttons", typeof(Text), typeof(Counter)).GetComponent<Counter>();
			hud.buttonsCounter.label = hud.buttonsCounter.GetComponent<Text>();
			hud.pauseBtn = new GameObject("Pause");
			hud.buttonsIco = new GameObject("ButtonsIco");
			GameObject p = new GameObject("Player", typeof(CapsuleCollider), typeof(Animator), typeof(RopeController));
			p.tag = "Player";
			p.GetComponent<RopeController>().enabled = false;
			Player player = p.AddComponent<Player>();
			player.enabled = false;
			player.weapon = new GameObject("Weapon").transform;
			Camera2D rig = new GameObject("CameraRig").AddComponent<Camera2D>();
			rig.enabled = false;
			rig.subCamera = new GameObject("Camera", typeof(Camera), typeof(BoxCollider)).transform;
			rig.subCamera.tag = "MainCamera";
			rig.subCamera.SetParent(rig.transform);
			end = new GameObject("LevelEnd").AddComponent<LevelEnd>();
			end.levelIndex = 2;
			end.popupNow = 30f;
		};
		Host.LoadLevel(4);
		Host.Frame();
		Interface.obj.buttonsCounter.setCount(buttons);
		Interface.obj.timer.setTime(time);
		return end;
	}

	// A level completed with a new record reports the total score to Game Center and a LevelCompeted event with its fields to analytics.
	[Fact]
	public void LevelEndReportsTheScoreToGameCenterAndAnalytics() {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			UberMind.init();
			LevelEnd end = levelEnd(40, 80.6f);
			end.SendMessage("OnTriggerEnter", Player.obj.collider);
			Assert.Equal((2090L, "best_dreamers"), GameCenterManager.reportedScores.Single());
			(string name, IDictionary<string, object> data) e = UnityAnalytics.events.Single();
			Assert.Equal("LevelCompeted", e.name);
			Assert.Equal(new Dictionary<string, object> { { "level_id", "level_4" }, { "stars", 2 }, { "time", 80f }, { "buttons", 40 }, { "score", 2090 }, { "found_artefact", false }, { "found_prize", false } }, e.data);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// The first start registers for push and keeps the server's token; the next start keeps the last push the server reports and gives its id; registerPush schedules a local notification.
	[Fact]
	public void PushTokenIsSentAndTheLastPushKept() {
		GameServer server = Scenes.server();
		try {
			Scenes.start();
			Host.LoadLevel(0);
			Host.Run(2f);
			Assert.Contains("sendDeviceToken", server.requests);
			Assert.StartsWith("gcm-", DB.obj.getDeviceToken());
			server.addPush(DB.obj.getDeviceId(), "Новый уровень ждёт", "level5");
			Host.Quit();

			server.requests.Clear();
			Scenes.start(true);
			Host.LoadLevel(0);
			Host.Run(3.5f);
			Assert.DoesNotContain("sendDeviceToken", server.requests);
			Assert.Equal("reportLastActivity", server.requests.Last());
			Assert.Equal(1, UberMind.instance.localPush.getLastPushID());
			Assert.StartsWith("1|Новый уровень ждёт|level5|", DB.obj.getLastPush());

			LocalPUSH.registerPush("Сундук открыт", DateTime.Now.AddSeconds(60.5));
			Assert.Equal(("Runaround", "Сундук открыт", 61), SA_Singleton<AndroidNotificationManager>.instance.scheduled.Single());
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// Each event goes through AnalyticsManager to Unity Analytics with its own fields (times floored); a bought crystal pack is a transaction, priced 0 when its price does not parse.
	[Fact]
	public void EveryAnalyticsEventReachesTheBackEndWithItsFields() {
		Host.Reset();
		Scenes.canvas();
		AnalyticsManager a = UberMind.instance.analytics;
		Host.Frame();
		Assert.Equal(GlobalVariables.unityProjectID, UnityAnalytics.projectId);
		a.adsViewed("Unlock");
		a.levelRestarted(5, 12.7f);
		a.leaveGameFromLevel(6);
		a.playerDied(7, 3.9f);
		a.bonusUsed("Life", 8, 20.2f);
		a.productBought(new Product { ID = "Life" }, 3);
		OuterProduct pack = new OuterProduct { ID = "crystals_100" };
		pack.setPrice("0.99", "USD");
		a.outerProductBought(pack, 1);
		pack.setPrice("n/a", "USD");
		a.outerProductBought(pack, 1);
		Assert.Equal(new[] { "ADSViewed", "LevelRestarted", "LeaveGameFromLevel", "PlayerDied", "BonusUsed", "InnerProductBought" }, UnityAnalytics.events.Select(e => e.name));
		Assert.Equal(new object[] { "Unlock", "level_5", 12f, "level_6", "level_7", 3f, "level_8", "Life", 20f, "Life", 3 },
			UnityAnalytics.events.SelectMany(e => e.data.Values));
		Assert.Equal(new[] { ("crystals_100", 0.99m, "USD"), ("crystals_100", 0m, "USD") }, UnityAnalytics.transactions);
		Assert.Empty(Host.exceptions);
	}

	// Only a push with an id and a text is kept, and its id is given at once; a failed token upload keeps the device's own token.
	[Fact]
	public void OnlyARealPushIsKeptAndAFailedTokenUploadKeepsTheOwnToken() {
		Host.Reset();
		Scenes.canvas();
		LocalPUSH local = new GameObject("Push").AddComponent<LocalPUSH>();
		local.setLastPush(SimpleJSON.JSON.Parse("{\"id\":\"0\",\"text\":\"Hi\"}"));
		local.setLastPush(SimpleJSON.JSON.Parse("{\"id\":\"4\"}"));
		local.setLastPush(SimpleJSON.JSON.Parse("{\"success\":\"false\",\"error\":\"no push for this device\"}"));
		Assert.Equal("", DB.obj.getLastPush());
		Assert.Equal(0, local.getLastPushID());
		local.setLastPush(SimpleJSON.JSON.Parse("{\"id\":\"5\",\"text\":\"Hi\"}"));
		Assert.Equal(5, local.getLastPushID());

		MyPUSH push = new GameObject("Push").AddComponent<MyPUSH>();
		DB.obj.setDeviceToken("gcm-own");
		push.tokenCallback(SimpleJSON.JSON.Parse("{\"success\":\"false\",\"error\":\"unknown devID\"}"));
		push.tokenCallback(SimpleJSON.JSON.Parse("{\"dev_token\":\"srv\"}"));
		Assert.Equal("gcm-own", DB.obj.getDeviceToken());
	}
}

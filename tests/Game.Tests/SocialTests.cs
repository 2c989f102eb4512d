// Tests of achievements (J11), Facebook (J13), the leaderboard (J14), analytics (J16) and push (J17).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Linq;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

public class SocialTests {
	// The menu scene's canvas: the Menu-tagged canvas with the scene's DB and its Menu (kept disabled: only what it holds and opens is used), and the crystal counter.
	static Menu menu() {
		GameObject c = Scenes.canvas();
		Menu m = c.AddComponent<Menu>();
		m.enabled = false;
		UberMind.createCrystalCounter();
		return m;
	}

	static T popup<T>() where T : Popup { return Object.FindObjectsOfType<T>().Single(); }
	static UnityEngine.UI.Button button(Component root, string path) { return root.transform.Find(path).GetComponent<UnityEngine.UI.Button>(); }
	static string text(Component root, string path) { return root.transform.Find(path).GetComponent<Text>().text; }

	// J11: new stats queue one popup per completed achievement, shown one after another; the list puts them first, and the crystal reward is paid once.
	[Fact]
	public void AchievementsPopUpOneByOneAndPayTheirRewardOnce() {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			Menu m = menu();
			PlayerInfo info = DB.obj.getPlayerInfo();
			Host.Frame();
			Assert.Equal(13, UberMind.instance.achievementsManager.achievements.Length);
			info.levelCompleted = 1;
			info.jumpCount = 620;
			AchievementsManager.checkForNewAchievement();
			UberMind.instance.achievementsManager.calculateAvaliableAchievCount();
			Host.Run(1.2f);
			PopupAchievement first = popup<PopupAchievement>();
			Assert.Equal("Первые шаги", text(first, "Title"));
			button(first, "Ok").onClick.Invoke();
			Host.Frame();
			PopupAchievement second = popup<PopupAchievement>();
			Assert.Equal("Попрыгунчик", text(second, "Title"));
			button(second, "Ok").onClick.Invoke();
			Host.Frame();
			Assert.Empty(Object.FindObjectsOfType<PopupAchievement>());
			Assert.Equal(2, UberMind.instance.achievementsManager.avaliableAchiveCount);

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
			Assert.Equal(1, UberMind.instance.achievementsManager.avaliableAchiveCount);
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

	// The stand-in Facebook user; avatars (https) go through the server too, which refuses them, so nothing leaves loopback.
	static void facebookUser(string id) {
		Environment.SetEnvironmentVariable("FB_USER_ID", id);
		Environment.SetEnvironmentVariable("FB_USER_NAME", id == null ? null : "Ann");
		Environment.SetEnvironmentVariable("HTTPS_PROXY", id == null ? null : Environment.GetEnvironmentVariable("HTTP_PROXY"));
	}

	// J13: the menu's Facebook button logs in, the profile goes to the server, friends come back with avatars, and the first login pays crystals.
	[Fact]
	public void FacebookLoginLoadsFriendsWithAvatarsAndPaysOnce() {
		GameServer server = Scenes.server();
		facebookUser("1001");
		try {
			Host.Reset();
			otherPlayer(server, "2002", "Bob", 900);
			Menu m = menu();
			GameObject fb = new GameObject("FB", typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button), typeof(AnimatedButtonScale), typeof(FBbtn));
			fb.transform.SetParent(m.transform, false);
			m.menuBtns = new AnimatedButton[] { fb.GetComponent<AnimatedButtonScale>() };
			SpriteRenderer ava = new GameObject("Ava", typeof(SpriteRenderer), typeof(FBAva)).GetComponent<SpriteRenderer>();
			Host.Run(0.5f);
			Assert.True(fb.activeSelf);
			m.loginFB();
			Host.Run(2f);
			Assert.False(fb.activeSelf);
			Assert.Equal("1001|Ann||0", DB.obj.getFBProfile());
			SocialUser bob = UberMind.instance.social.socialUsers.Single();
			Assert.Equal("Bob", bob.name);
			Assert.Equal(900, bob.score);
			Assert.NotNull(bob.pic);
			Assert.Same(bob.pic, ava.sprite);
			Assert.Equal(GlobalVariables.fbCrystalCount, DB.obj.getPlayerInfo().crystalsCount);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); facebookUser(null); }
	}

	// J13: the level's snapshot zone takes a shot after its delay; the win popup's snapshot popup shows it, and posting logs in, pays the first login once and shares it.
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

	// J14: the leaderboard has a row per Facebook friend the server knows, with name, score and avatar.
	[Fact]
	public void LeaderBoardListsFriendsWithScoresAndAvatars() {
		GameServer server = Scenes.server();
		facebookUser("1001");
		try {
			Host.Reset();
			otherPlayer(server, "2002", "Bob", 900);
			otherPlayer(server, "3003", "Eve", 1500);
			Scenes.canvas();
			UberMind.init();
			Host.Run(0.5f);
			UberMind.instance.social.login();
			Host.Run(1f);
			Popup.createPopup(PopupType.LeaderBoard);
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
			hud.bonusPlace = new GameObject[0];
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

	// J14, J16: a level completed with a new record reports the total score to Game Center and a LevelCompeted event with its fields to analytics.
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

	// J17: the first start registers for push and keeps the server's token; the next start keeps the last push the server reports and gives its id; registerPush schedules a local notification.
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
}

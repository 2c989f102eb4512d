// Tests of the start, the saved data and the sync with the game server.
using System;
using UnityEngine;
using Xunit;

public class StartTests {
	// Scene 0 goes to the splash (after the levels) and back; the second time the quality is read and UberMind starts its
	// services.
	[Fact]
	public void StartGoesThroughTheSplashAndStartsUberMind() {
		GameServer server = Scenes.server();
		try {
			Scenes.start();
			PlayerPrefs.SetInt("QualityLevel", 3);
			Host.LoadLevel(0);
			Host.Frame();
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<SplashScene>());
			Assert.Equal(GlobalVariables.totalLevelCount + 1, Application.loadedLevel);
			Host.Run(1f);
			Assert.Equal(0, Application.loadedLevel);
			Assert.Contains("3", Host.log);
			UberMind mind = UberMind.instance;
			Assert.NotNull(GameObject.Find("Level(Clone)"));
			foreach(Type service in new[] { typeof(FPSDisplay), typeof(LocalPUSH), typeof(ADSManager), typeof(DiscountManager), typeof(AchievementsManager), typeof(AnalyticsManager), typeof(AssetBundleManager), typeof(WebController) })
				Assert.NotNull(mind.GetComponent(service));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// Player stats, bonus stock, options, level records, bought products, tutorial flags and dates come back on the next run.
	[Fact]
	public void SavedDataComesBackOnTheNextRun() {
		Host.Reset();
		DB db = Scenes.canvas().GetComponent<DB>();
		Assert.Equal("Player", db.getPlayerInfo().name);
		db.getPlayerInfo().crystalsCount = 42;
		db.getPlayerInfo().totalGameplay = 12.5f;
		db.setBonusInfoValue("Life", 3);
		db.getOptionsInfo().musicVolume = 0.25f;
		db.savePlayerInfo(true);
		db.saveOptionsInfo();
		LevelInfo record = new LevelInfo();
		record.stars = 3; record.time = 41.5f; record.artefact = "Scarab"; record.score = 900;
		db.saveLevelInfo(2, 5, record);
		db.addBoughtProduct("Street");
		DB.setTutorDoneByType(TutorialType.UseSlowMo);
		DateTime unlock = new DateTime(2026, 12, 24, 10, 0, 0);
		db.setUnlockDate(unlock);
		Host.Quit();

		Host.Reset(true);
		db = Scenes.canvas().GetComponent<DB>();
		Assert.Equal(42, db.getPlayerInfo().crystalsCount);
		Assert.Equal(12.5f, db.getPlayerInfo().totalGameplay);
		Assert.Equal("Player", db.getPlayerInfo().name);
		Assert.Equal(3, db.getBonusInfoIntegerValue("Life"));
		Assert.Equal(0.25f, db.getOptionsInfo().musicVolume);
		LevelInfo back = db.getLevelInfo(2, 5);
		Assert.Equal(3, back.stars); Assert.Equal(41.5f, back.time); Assert.Equal("Scarab", back.artefact); Assert.Equal(900, back.score);
		Assert.True(db.boughtProductsHasId("Street"));
		Assert.False(db.boughtProductsHasId("Desert"));
		Assert.True(DB.getTutorDoneByType(TutorialType.UseSlowMo));
		Assert.False(DB.getTutorDoneByType(TutorialType.Swim));
		Assert.Equal(unlock, db.getUnlockDate(true));
	}

	// A first start registers the device, keeps its ids and applies the server's bundle version and URL; the next start only sends the player info.
	[Fact]
	public void FirstStartRegistersTheDeviceAndTheNextOnlyReports() {
		GameServer server = Scenes.server();
		try {
			server.bundleVersion = 7;
			server.bundleURL = "http://bundles.test/v7/";
			Scenes.start();
			Host.LoadLevel(0);
			Host.Run(2f);
			Assert.Equal(new[] { "registerDevice", "savePlayerInfo" }, server.requests.GetRange(0, 2));
			Assert.True(DB.obj.getPlayerId() > 0);
			Assert.StartsWith(SystemInfo.deviceUniqueIdentifier, DB.obj.getDeviceId());
			Assert.Equal(7, DB.obj.getBundleVersion());
			Assert.Equal("http://bundles.test/v7/", DB.obj.getBundleURL());
			int id = DB.obj.getPlayerId();
			Host.Quit();

			server.requests.Clear();
			server.bundleURL = "";
			Scenes.start(true);
			Host.LoadLevel(0);
			Host.Run(1.5f);
			Assert.Empty(server.requests);
			Host.Run(2f);
			Assert.Equal("savePlayerInfo", server.requests[0]);
			Assert.DoesNotContain("registerDevice", server.requests);
			Assert.Equal(id, DB.obj.getPlayerId());
			Assert.Equal("http://bundles.test/v7/", DB.obj.getBundleURL());
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}
}

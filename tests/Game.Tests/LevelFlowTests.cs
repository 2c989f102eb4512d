// Tests of levels from asset bundles, level navigation and the cut-scenes and intro video.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;
using UButton = UnityEngine.UI.Button;

public class LevelFlowTests {
	// A new run past the splash, with the game server up while body runs.
	static void run(Action<GameServer> body) {
		GameServer server = Scenes.server();
		try {
			Host.Reset();
			LoadLevel.firshEntry = false;
			body(server);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// A folder holding one bundle (a zip of the given name/text pairs), as the server serves it.
	static string bundleFolder(string bundle, params string[] files) {
		string folder = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		using(ZipArchive zip = ZipFile.Open(Path.Combine(folder, bundle), ZipArchiveMode.Create))
			for(int i = 0; i < files.Length; i += 2)
				using(StreamWriter w = new StreamWriter(zip.CreateEntry(files[i]).Open())) w.Write(files[i + 1]);
		return folder;
	}

	// The splash and intro video scenes, after the levels.
	const int Splash = 44, Video = 45;

	// A scene as the game has them: the canvas with DB, Die and the HUD (kept still, with its timer) that buttons go under,
	// and the level loader; its level is a blank placeholder, or the named prefab of a bundle.
	static void scene(int index, int videoIndex = 0, BundleName bundle = BundleName.None) {
		Host.scenes[index] = () => {
			GameObject c = Scenes.canvas();
			c.AddComponent<Die>();
			Interface hud = c.AddComponent<Interface>();
			hud.enabled = false;
			hud.timer = new GameObject("Timer").AddComponent<Timer>();
			LoadLevel l = new GameObject("LoadLevel").AddComponent<LoadLevel>();
			l.splashIndex = Splash;
			l.videoIndex = videoIndex;
			l.bundleName = bundle;
			if(bundle == BundleName.None) l.prefub = new GameObject("Level" + index);
			else l.prefubName = "Level" + index;
		};
	}

	// The player as a level or cut-scene holds it (body, collider, the Animator its state machine drives), kept still.
	static Player player() {
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<Animator>();
		Player p = go.AddComponent<Player>();
		p.weapon = new GameObject("Weapon").transform;
		p.enabled = false;
		return p;
	}

	// Frames go on while a download runs (it takes real time): runs them until done, 10 s at most.
	static void untilDownloaded(Func<bool> done) {
		for(System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew(); !done() && w.ElapsedMilliseconds < 10000;) Host.Frame();
		Assert.True(done());
	}

	static void click(Component c) { c.GetComponent<UButton>().onClick.Invoke(); }
	static string lang(string key) { return LanguageManager.getLanguageManager().getLangString(key); }
	static bool loaded(int level) { return Application.loadedLevel == level && GameObject.Find("Level" + level + "(Clone)") != null; }

	// Sees the loading popup while a frame runs (a quick download closes it in the frame it starts).
	class PopupWatch : MonoBehaviour {
		public PopupContentLoad seen;
		void LateUpdate() { if((object)seen == null) seen = FindObjectOfType<PopupContentLoad>(); }
	}

	// Loads a level scene and runs frames until its level is in; returns the loading popup it showed, if any.
	static PopupContentLoad loadLevel(int level, int expected) {
		Host.LoadLevel(level);
		PopupWatch watch = new GameObject("Watch").AddComponent<PopupWatch>();
		untilDownloaded(() => loaded(expected));
		return watch.seen;
	}

	// A level scene downloads its bundle under the loading popup, caches it and instantiates the level from it.
	[Fact]
	public void LevelComesFromItsBundle() {
		run(server => {
			server.bundleFolder = bundleFolder("Pyramid", "Level11.prefab", "{\"name\":\"Level11\",\"children\":[{\"name\":\"StaticObj\"}]}");
			scene(11, 0, BundleName.Pyramid);
			PopupContentLoad popup = loadLevel(11, 11);
			Assert.NotNull((object)popup);
			Assert.True(popup == null);
			Assert.Equal(1f, popup.progress.imageProg.fillAmount);
			Assert.Equal("100%", popup.progress.textProg.getText());
			Assert.True(DB.obj.isBundleLoaded(BundleName.Pyramid));
			Assert.True(Caching.IsVersionCached(GlobalVariables.assetBundleURL + "Pyramid", 1));
		});
	}

	// A bundle that can't be had, or that lacks the level, sends the player to the menu; a cached bundle isn't
	// downloaded again, until the server announces another version.
	[Fact]
	public void MissingBundlesGoToTheMenuAndCachedOnesStay() {
		run(server => {
			scene(0);
			scene(11, 0, BundleName.Pyramid);
			server.bundleFolder = bundleFolder("Factory");
			loadLevel(11, 0);
			Assert.Contains("BUNDLE Pyramid NOT LOADED: 404 Not Found", Host.log);
			Assert.False(DB.obj.isBundleLoaded(BundleName.Pyramid));
			server.bundleFolder = bundleFolder("Pyramid", "Other.prefab", "{\"name\":\"Other\"}");
			loadLevel(11, 0);

			server.bundleFolder = bundleFolder("Pyramid", "Level11.prefab", "{\"name\":\"Level11\"}");
			Caching.CleanCache();
			loadLevel(11, 11);
			Host.Quit();
			Host.Reset(true);
			LoadLevel.firshEntry = false;
			scene(11, 0, BundleName.Pyramid);
			server.bundleFolder = null;
			Assert.Null((object)loadLevel(11, 11));
			server.bundleVersion = 2;
			Host.Run(3f);
			Assert.False(DB.obj.isBundleLoaded(BundleName.Pyramid));
			Assert.False(Caching.IsVersionCached(GlobalVariables.assetBundleURL + "Pyramid", 1));
		});
	}

	// The reload button keeps the checkpoint; the erase button asks first, and on yes drops it and reloads.
	[Fact]
	public void ErasingTheCheckpointReloadsTheLevelFromItsStart() {
		run(server => {
			scene(3);
			Host.LoadLevel(3);
			Host.Frame();
			GameObject ghost = new GameObject("Ghost");
			ghost.tag = "Respawn";
			CheckpointInstantController checkpoint = ghost.AddComponent<CheckpointInstantController>();
			checkpoint.enabled = false;
			checkpoint.active = true;
			UnityEngine.Object.DontDestroyOnLoad(ghost);

			GameObject level = GameObject.Find("Level3(Clone)");
			click(OtherBtn.getReloadBtn().transform);
			Host.Run(0.1f);
			Assert.True(level == null);
			Assert.True(loaded(3));
			Assert.True(ghost != null);

			GameObject erase = OtherBtn.getEraseBtn();
			Assert.Same(Interface.obj.transform, erase.transform.parent);
			click(erase.transform);
			PopupYesNo popup = UnityEngine.Object.FindObjectOfType<PopupYesNo>();
			Assert.Equal(lang("eraseCheckpointConfirm"), popup.title.GetComponent<UnityEngine.UI.Text>().text);
			click(popup.transform.Find("No"));
			Host.Run(0.1f);
			Assert.True(ghost != null);
			Assert.True(loaded(3));

			click(erase.transform);
			click(UnityEngine.Object.FindObjectOfType<PopupYesNo>().transform.Find("Yes"));
			Assert.True(ghost == null);
			Assert.False(erase.activeSelf);
			Host.Run(0.1f);
			Assert.True(loaded(3));
			Assert.Null(UnityEngine.Object.FindObjectOfType<CheckpointInstantController>());
		});
	}

	// The next level follows the progress, the last one leads to the menu; a level whose bundle isn't loaded is
	// downloaded first under the popup, and not loaded when that fails; going on drops the checkpoint.
	[Fact]
	public void NextLevelFollowsTheProgressAndWaitsForItsBundle() {
		run(server => {
			server.bundleFolder = bundleFolder("Pyramid", "Level11.prefab", "{\"name\":\"Level11\"}");
			int last = GlobalVariables.totalLevelCount;
			foreach(int i in new[] { 0, 9, 10, 27, last }) scene(i);
			scene(11, 0, BundleName.Pyramid);
			scene(28, 0, BundleName.Factory);
			Host.LoadLevel(9);
			Host.Frame();
			GameObject ghost = new GameObject("Ghost");
			CheckpointInstantController checkpoint = ghost.AddComponent<CheckpointInstantController>();
			checkpoint.enabled = false;
			checkpoint.active = true;
			UnityEngine.Object.DontDestroyOnLoad(ghost);
			LevelLoader.obj.nextLevel();
			Host.Run(0.1f);
			Assert.True(loaded(10));
			Assert.True(ghost == null);

			LevelLoader.obj.nextLevel();
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupContentLoad>());
			Assert.Equal(10, Application.loadedLevel);
			untilDownloaded(() => loaded(11));

			Host.LoadLevel(27);
			LevelLoader.obj.nextLevel();
			untilDownloaded(() => Host.log.Contains("BUNDLE Factory NOT LOADED: 404 Not Found"));
			Host.Run(0.1f);
			Assert.True(loaded(27));

			Host.LoadLevel(last);
			LevelLoader.obj.nextLevel();
			Host.Run(0.1f);
			Assert.True(loaded(0));
		});
	}

	// A first start goes to the intro cut-scene; its director switches cameras and plays the player's
	// cinematic and the scene's animations; two taps skip it to level 1, which then plays.
	[Fact]
	public void FirstStartPlaysTheIntroCutSceneUntilSkipped() {
		run(server => {
			scene(0, Video);
			scene(1, Video);
			VideoScene video = null; SceneDirector director = null; Player hero = null; Animator door = null;
			Host.scenes[Video] = () => {
				video = new GameObject("Video").AddComponent<VideoScene>();
				video.startCamera = new GameObject("Camera").AddComponent<Camera>();
				video.startCamera.cullingMask = 0;
				GameObject tip = new GameObject("Tooltip");
				tip.AddComponent<UnityEngine.UI.Text>();
				video.tooltip = tip.AddComponent<LanguageString>();
				tip.SetActive(false);
				video.fadeScene = new GameObject("Fade").AddComponent<UnityEngine.UI.Image>();
				director = new GameObject("Director").AddComponent<SceneDirector>();
				director.cameras = new[] { video.startCamera.gameObject, new GameObject("Camera2") };
				hero = player();
				setCinematic cinematic = new GameObject("Cinematic").AddComponent<setCinematic>();
				cinematic.player = hero;
				cinematic.cinematicNumber = 3;
				SceneAnimObj anim = new GameObject("Door").AddComponent<SceneAnimObj>();
				door = anim.anim = anim.gameObject.AddComponent<Animator>();
				director.objects = new[] { new ObjectWithString { obj = cinematic.transform, newString = "turnOn" }, new ObjectWithString { obj = anim.transform, newString = "startAnim" } };
				UButton skip = new GameObject("Skip").AddComponent<UButton>();
				skip.onClick.AddListener(video.skipVideo);
			};
			LoadLevel.firshEntry = true;
			Host.scenes[Splash] = () => new GameObject("Splash").AddComponent<SplashScene>();
			Host.LoadLevel(0);
			Host.Frame();
			Assert.Equal(Splash, Application.loadedLevel);
			Host.Run(0.6f);
			Assert.Equal(Video, Application.loadedLevel);
			Host.Run(1.5f);
			Assert.Equal(-1, video.startCamera.cullingMask);
			Assert.False(video.fadeScene.gameObject.activeSelf);
			// The cut-scene's animation events.
			director.SendMessage("switchCamera", 1);
			director.SendMessage("sendMessage", (object)0);
			director.SendMessage("sendMessage", (object)1);
			Assert.False(director.cameras[0].activeSelf);
			Assert.True(director.cameras[1].activeSelf);
			Assert.Equal(3, hero.GetComponent<Animator>().GetInteger("Cinematic"));
			Assert.True(door.GetBool("Start"));

			click(GameObject.Find("Skip").transform);
			Host.Run(1f);
			Assert.True(video.tooltip.gameObject.activeSelf);
			Assert.Equal(lang("skipVideo"), video.tooltip.GetComponent<UnityEngine.UI.Text>().text);
			click(GameObject.Find("Skip").transform);
			Host.Run(1f);
			Assert.Equal(Video, Application.loadedLevel);
			Host.Run(1f);
			Assert.True(loaded(1));
		});
	}

	// The intro plays on the menu while no level is completed, and on a level until it was watched; the
	// director's events past its lists or at a missing object do nothing.
	[Fact]
	public void TheIntroPlaysUntilWatchedOrALevelIsDone() {
		run(server => {
			scene(0, Video);
			scene(1, Video);
			Host.scenes[Video] = () => new GameObject("Video");
			Host.LoadLevel(1);
			Host.Frame();
			Assert.Equal(Video, Application.loadedLevel);
			DB.addVideoWatched(Video);
			Host.LoadLevel(1);
			Host.Frame();
			Assert.True(loaded(1));
			Host.LoadLevel(0);
			Host.Frame();
			Assert.Equal(Video, Application.loadedLevel);
			Scenes.canvas().GetComponent<DB>().getPlayerInfo().levelCompleted = 1;
			DB.obj.savePlayerInfo(false);
			Host.LoadLevel(0);
			Host.Frame();
			Assert.True(loaded(0));

			SceneDirector director = new GameObject("Director").AddComponent<SceneDirector>();
			director.cameras = new[] { new GameObject("Camera") };
			director.objects = new[] { new ObjectWithString { newString = "turnOn" } };
			director.switchCamera(1);
			director.sendMessage(0);
			director.enableObj(1);
			Assert.True(director.cameras[0].activeSelf);
		});
	}
}

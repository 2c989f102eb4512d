/*
 * Keeps one persistent object that hosts the app's service components and handles device
 * registration, player-info sync, screen snapshots and level loading from asset bundles. instance
 * creates the object on first use and keeps it across scene loads. Each service property adds its
 * component the first time it is read. Start either registers the device or sends player info
 * after two seconds. The player-info reply can reset cached bundles and store a bundle URL before
 * last activity is reported to the local push service.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UberMind : MonoBehaviour {

	public  string			prefubName = string.Empty;
	private string			_devID = string.Empty;

	private MyPUSH			_push;
	public  MyPUSH			push
	{
		get
		{
			// Adding the component on first read keeps one component per service on this object,
			// created only when something asks for it.
			if(_push == null)
				_push = gameObject.AddComponent<MyPUSH>();
			return _push;	
		}
	}

	private LocalPUSH		_localPush;
	public LocalPUSH		localPush
	{
		get
		{
			if(_localPush == null)
				_localPush = gameObject.AddComponent<LocalPUSH>();
			return _localPush;
		}
	}

	private WebController 	_web;
	public WebController 	web
	{
		get
		{
			if(_web == null)
				_web = gameObject.AddComponent<WebController>();
			return _web;
		}
	}

	private SocialController 	_social;
	public SocialController 	social
	{
		get
		{
			if(_social == null)
				_social = gameObject.AddComponent<SocialController>();
			return _social;
		}
	}

	private AchievementsManager		_achievementsManager;
	public AchievementsManager achievementsManager
	{
		get
		{
			if(_achievementsManager == null)
				_achievementsManager = gameObject.AddComponent<AchievementsManager>();
			return _achievementsManager;
		}
	}

	private ADSManager			 	_adsManager;
	public ADSManager 				adsManager
	{
		get
		{
			if(_adsManager == null)
				_adsManager = gameObject.AddComponent<ADSManager>();
			return _adsManager;
		}
	}

	private DB 						_db;
	public DB						db 
	{
		get
		{ 
			if(_db == null)
				_db = gameObject.AddComponent<DB>();
			return _db;
		}
	}

	private AnalyticsManager 		_analytics;
	public AnalyticsManager			analytics
	{
		get
		{
			if(_analytics == null)
				_analytics = gameObject.AddComponent<AnalyticsManager>();
			return _analytics;
		}
	}

	private DiscountManager			_discountManager;
	public DiscountManager			discount
	{
		get
		{
			if(_discountManager == null)
				_discountManager = gameObject.AddComponent<DiscountManager>();
			return _discountManager;
		}
	}

	private AssetBundleManager 		_assetBundleManager;
	public AssetBundleManager 		assetBundleManager
	{
		get
		{
			if(_assetBundleManager == null)
				_assetBundleManager = gameObject.AddComponent<AssetBundleManager>();
			return _assetBundleManager;
		}
	}

	private FPSDisplay				_fps;
	public FPSDisplay				fps
	{
		get
		{
			if(_fps == null)
				_fps = gameObject.AddComponent<FPSDisplay>();
			return _fps;
		}
	}

	private bool					_isIpad;
	public bool						isIpad
	{
		get
		{
			return _isIpad;
		}
	}

	public string					devID
	{
		get
		{
			return _devID;
		}
	}

	private bool					inSnapshotProcess;

	/// <summary>
	/// Particle quality keyed by level index, filled by setParticleQualityForLevel.
	/// </summary>
	private Dictionary<int, float>	particleQualityByLevel = null;

	/// <summary>
	/// These are static so the last level prefab and its light probes can be reused when the same
	/// scene index loads again.
	/// </summary>
	private static GameObject		currentLevel = null;
	private static LightProbes		currentLevelProbes = null;
	private static int 				currentLevelIndex = -1;

	/// <summary>
	/// Awake runs while init adds this component, so the dictionary exists before any caller can
	/// reach instance.
	/// </summary>
	void Awake()
	{
		setAppGlobalSettings();
		particleQualityByLevel = new Dictionary<int, float>();
	}

	void Start () 
	{
		var playerID = DB.obj.getPlayerId();

		// These properties are read only to create their components now rather than on first use.
		var _fps = fps;
		var _pushLocal = localPush;
		var _ads = adsManager;
		var _discountManager = discount;
		var _achievMan = achievementsManager;
		var _analytics = analytics;
		var asbMan = assetBundleManager;

		// A negative stored id means the device has not been registered yet.
		if(playerID < 0)
		{
			Debug.Log("START REGISTERING DEVICE");
			register();
		}
		else
		{
			Debug.Log("START TO WAIT 2 SEC FOR SENDIN PLAYER INFO");
			StartCoroutine("sendPlayerInfoDelay");
			// The push and social services are created only once the player has an id; the
			// registration callback does the same.
			var push = this.push;
			var social = this.social;
		}
	}

	IEnumerator sendPlayerInfoDelay()
	{
		yield return new WaitForSeconds(2f);
		sendPlayerInfo();
	}

	public void register()
	{
		web.registerDevice(registerDeviceCallback);
	}

	public void setParticleQualityForLevel(int _levelIndex, float _q)
	{
		if(particleQualityByLevel.ContainsKey(_levelIndex))
			particleQualityByLevel[_levelIndex] = _q;
		else particleQualityByLevel.Add(_levelIndex, _q);
	}

	public float getParticleQualityForLevel(int _levelIndex)
	{
		if(particleQualityByLevel.ContainsKey(_levelIndex))
			return particleQualityByLevel[_levelIndex];
		// A level with no stored value uses quality 1.
		return 1f;
	}

	public void registerDeviceCallback(SimpleJSON.JSONNode _node)
	{
		if(_node["user_id"] != null)
		{
			var playerID = -1;
			// The ids are stored and player info is sent only when user_id parses to a positive
			// integer; any other reply is ignored.
			if(int.TryParse(_node["user_id"].Value, out playerID) && playerID > 0)
			{
				DB.obj.setDeviceId(_node["dev_id"].Value);
				_devID = _node["dev_id"].Value;
				DB.obj.setPlayerId(playerID);
				Debug.Log("PLAYER ID: " + playerID);
				Debug.Log("DEVICE ID: " + _node["dev_id"].Value);

				var push = this.push;
				var social = this.social;

				sendPlayerInfo();
			}
		}
	}

	public void sendPlayerInfo(WwwCalback _callback = null)
	{
		// The default handler applies the bundle settings from the reply and then reports last
		// activity.
		if(_callback == null)
			_callback = sendPlayerInfoCallback;

		Debug.Log("SEND PLAYER INFO");
		web.sendPlayerInfo(_callback, 
		                   DB.obj.getPlayerId(), 
		                   DB.obj.getPlayerInfo().levelCompleted,
		                   DB.obj.getPlayerInfo().totalScore,
		                   localPush.getLastPushID());
	}

	public void sendPlayerInfoCallback(SimpleJSON.JSONNode _node)
	{
		Debug.Log("PLAYER INFO SENDED, SUCCESS: " + _node["success"]);

		if(_node["bundleVersion"] != null)
		{
			var newVersion = _node["bundleVersion"].AsInt;
				
			// When the bundle version changes, Unity's cache is cleaned and the stored bundles are
			// deleted, even if cleaning fails. The new version is saved afterwards.
			if(newVersion != db.getBundleVersion())
			{
				Debug.Log ("START CLEANING CACHE");
				if(Caching.CleanCache())
				{
					Debug.Log("CLEANING CACHE SUCCESS");
				}
				else
				{
					Debug.Log("CLEANING CACHE FAILED");
				}

				db.deleteBundles();
				db.setBundleVersion(newVersion);
			}
		}
		
		if(_node["bundleURL"] != null)
		{
			var url = _node["bundleURL"].Value;
			// An empty URL leaves the stored one unchanged.
			if(url.Length > 0)
				db.setBundleURL(url);
		}

		web.reportLastActivity(reportLastActivityCallback);
	}

	public void reportLastActivityCallback(SimpleJSON.JSONNode _node)
	{
		Debug.Log("LAST CREATED PUSH");
		localPush.setLastPush(_node);
	}

	public Texture2D					shot;

	private Callback					snapshotDelegate;
	public void snapshot(Callback _callback = null)
	{
		// A call made during a capture only replaces the callback, so one capture runs and only
		// the latest callback is invoked.
		snapshotDelegate = _callback;

		if(!inSnapshotProcess)
			StartCoroutine("snapshotCor");
	}

	IEnumerator snapshotCor()
	{
		inSnapshotProcess = true;

		// ReadPixels reads the rendered frame, so the capture waits until rendering of the current
		// frame has finished.
		yield return new WaitForEndOfFrame();

		shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		shot.Apply();

		if(snapshotDelegate != null)
			snapshotDelegate();

		inSnapshotProcess = false;
	}

	private bool		inLoadProcess;
	public void bundleLoaded(AssetBundle bundle)
	{
		Debug.Log("IN FUNC");
		if(bundle != null)
		{
			Debug.Log("IN BUN!=null");
			// A bundle that arrives while another load is running is ignored; a null bundle sends
			// the game back to the menu.
			if(!inLoadProcess)
			{
				Debug.Log ("BTTTTTTTTTT ===: " + bundle);
				StartCoroutine("loadObjectFromBundle", bundle);
			}
		}
		else
		{
			LevelLoader.instantLoadMenu();
		}
	}

	IEnumerator loadObjectFromBundle(AssetBundle bundle)
	{
		inLoadProcess = true;
		
		Debug.Log ("BUNDLE EXIST FROM LOCAL");
		
		GameObject _obj = null;
		LightProbes lp;
		// When the same scene index loads again and both cached objects are set, they are reused
		// and the bundle is not read.
		if(currentLevelIndex == Application.loadedLevel && currentLevel != null && currentLevelProbes != null)
		{
			lp = currentLevelProbes;
			_obj = currentLevel;
		}
		else
		{
			// The light probes are loaded synchronously under prefubName plus "_LP", while the
			// level prefab loads asynchronously.
			lp = bundle.Load(prefubName + "_LP") as LightProbes;

			var request = bundle.LoadAsync(prefubName, typeof(GameObject));
			yield return request;

			if(request.asset != null)
				_obj = request.asset as GameObject;
		}

		// The probes and prefab are applied and cached even when null; createLevel sends a null
		// prefab back to the menu.
		LightmapSettings.lightProbes = lp;

		currentLevelIndex = Application.loadedLevel;
		currentLevel = _obj;
		currentLevelProbes = lp;

		createLevel(_obj);
		instance.assetBundleManager.clearCurrentBundle();
		
		inLoadProcess = false;
	}

	public void createLevel(GameObject _obj)
	{
		if(_obj == null)
		{
			LevelLoader.instantLoadMenu();
			return;
		}

		// The level is placed at this object's position and rotation, and the children under
		// "StaticObj" are combined for static batching.
		var level = Instantiate(_obj, transform.position, transform.rotation) as GameObject;
		if(QualityObjectSwitcher.obj != null)
			QualityObjectSwitcher.obj.setLevelQuality(GlobalVariables.quality);
		var staticLevelPart = level.transform.FindChild("StaticObj");
		if(staticLevelPart != null)
			StaticBatchingUtility.Combine(staticLevelPart.gameObject);
		
		instance.fps.clearTime();
	}

	private void setAppGlobalSettings()
	{
		// -1 equals SleepTimeout.NeverSleep, which keeps the screen from dimming.
		Screen.sleepTimeout = -1;
		GlobalVariables.quality = 2;
	}

	public static void createCrystalCounter()
	{
		// An existing counter is brought to the top instead of creating a second one.
		if(CrystalCounter.obj != null)
		{
			CrystalCounter.obj.onTop();
			return;
		}

		var prefub = Resources.Load<GameObject>("Popup/CrystalCounter");
		if(prefub != null)
		{
			var cCounter = Instantiate(prefub) as GameObject;
			if(cCounter != null)
			{
				// The counter is parented under the in-game Interface when one exists, otherwise
				// under the menu. Passing false keeps the prefab's local layout.
				if(Interface.obj != null)
					cCounter.transform.SetParent(Interface.obj.transform, false);
				else cCounter.transform.SetParent(Menu.getMenu().transform, false);
			}
		}
	}
	
	public static void destroyCrystalCounter()
	{
		if(CrystalCounter.obj != null)
		{
			// Destroys the game object one level above the counter's own transform.
			Destroy(CrystalCounter.obj.transform.parent.gameObject);
		}
	}

	public static void init()
	{
		if(_instance == null)
		{
			var uberMind_obj = new GameObject("UberMind");
			uberMind_obj.isStatic = true;
			_instance = uberMind_obj.AddComponent<UberMind>();
			// The object and every service component on it persist across scene loads.
			DontDestroyOnLoad(uberMind_obj);
		}
	}
	
	public static UberMind instance
	{
		get 
		{ 
			if(_instance == null)
				init();
			return _instance; 
		}
	}

	private static UberMind _instance;
}

/*
 * Main menu controller built as a screen state machine. Each screen method sets state and calls
 * moveCamera, which asks MenuCamera to fly to the view point named after the enum value and then
 * sends the message "<state>Callback" back to this object, so the callback method names must match
 * the CameraPoint names. Tutorial flags in Tutorial block or redirect navigation while a menu
 * tutorial runs. Start chooses a tutorial and fades the scene in, Update turns the Cancel button
 * into closing popups, stepping back or an exit prompt, and stepBack maps each screen to its
 * parent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

	/// <summary>
	/// Cached instance, filled lazily by getMenu through a lookup by the "Menu" tag.
	/// </summary>
	public static Menu iAm = null;
	
	public AnimatedButton[] menuBtns;
	public AnimatedButton box;
	public LocationSprites[] locations;
	public GameObject backBtn;
	public AnimatedButton GCBtn;
	public Store storePanel;
	public IcoTextUI crystalCount;

	public AnimatedButton LeaderBoardBtn;

	public GameObject[] levelNavBtns;

	public LevelManager levelManager;
	public OptionsPanel optionsPanel;

	public Image fadeScene;


	public AnimatedIcon achievTutorArrow;
	public AnimatedIcon achievTutorArrow2;

	MenuCamera menuCam;
	Camera mainCamera;

	CameraPoint state;
	
	Lang lang;
	DB db;
	
	PopupYesNo popupExit;
	[HideInInspector]public PopupYesNo popupRunLevel;
	PopupAchievementList popupAchievements;

	int page = 1;
	/// <summary>
	/// Static flag set before the scene loads; Start then opens the map at once and clears it.
	/// </summary>
	public static bool toMap = false;

	void Awake(){
		// Awake runs before any Start, so UberMind.instance exists by the time Start and other
		// scripts use it.
		UberMind.init();
	}

	void Start(){
		mainCamera = Camera.main;
		// The camera stays off until showScene enables it under a fully opaque fade image.
		Camera.main.enabled = false;

		//Tutorial
		if(DB.obj.getPlayerInfo().levelCompleted < 3 && DB.obj.getPlayerInfo().currentCrystalsCount >= 5 && !DB.getTutorDoneByType(TutorialType.Store)){
			// The store tutorial needs fewer than 3 levels, at least 5 crystals and no finished
			// store tutorial, and it starts only if slow motion is learned but checkpoints are
			// not. When the outer test passes and this one fails, no tutorial starts.
			if(DB.getTutorDoneByType(TutorialType.UseSlowMo) && !DB.getTutorDoneByType(TutorialType.UseCheckpoint)){
				Tutorial.inStoreTutor = true;
			}
		}else{
			// Otherwise the achievements tutorial wins when rewards are waiting, and the skin
			// tutorial is checked only when it does not apply.
			if(!DB.getTutorDoneByType(TutorialType.Achievements) && UberMind.instance.achievementsManager.avaliableAchiveCount > 0){
				Tutorial.inAchievTutor = true;
				achievTutorArrow.showIcon();

				Tutorial.tooltip.setText("checkAchievements");
				Tutorial.tooltip.showIcon();
			}else{
				checkForSkinTutor();
			}
		}

		Store.init();

		Time.timeScale = 1f;
		db = transform.GetComponent<DB>();
		// MenuCamera sits on the main camera's parent, and moveCamera moves that parent.
		menuCam = mainCamera.transform.parent.GetComponent<MenuCamera>();

		state = CameraPoint.Default;

		if(toMap){
			// The instant jump sets the pose and runs MapCallback at once, with no flight.
			startGame(true);
			toMap = false;
		}


		UberMind.instance.social.getProfileInfo();


		StartCoroutine("showScene");
	}

	IEnumerator showScene(){
		print("ShowSCene");
		SoundManager.obj.playMainTheme();
		yield return new WaitForSeconds(0.1f);
		Color col = fadeScene.color;
		float startTime = Time.time;
		float dur = 1.3f;
		fadeScene.transform.SetParent(transform);
		fadeScene.gameObject.SetActive(true);
		mainCamera.enabled = true;
		// Alpha falls linearly from 1 to 0 over 1.3 seconds: 0.65 seconds in it is 0.5.
		while(Time.time <= startTime + dur){
			float delta = (Time.time - startTime)/dur;
			col.a = Mathf.Lerp(1f, 0f, delta);
			fadeScene.color = col;
			yield return new WaitForEndOfFrame();
		}
		fadeScene.gameObject.SetActive(false);
		// Past the desert levels, the next level's asset bundle is preloaded if it cannot be
		// loaded yet.
		if(DB.obj.getPlayerInfo().levelCompleted >= GlobalVariables.desertLevelCount && ! UberMind.instance.assetBundleManager.isCanLoadLevel(DB.obj.getPlayerInfo().levelCompleted+1)){
			UberMind.instance.assetBundleManager.preloadAndLoad(new Callback(assetBundleLoaded), DB.obj.getPlayerInfo().levelCompleted+1);
		}

		// The extra second runs the achievement check only after the fade has finished.
		yield return new WaitForSeconds(1f);

		AchievementsManager.checkForNewAchievement();
		UberMind.instance.achievementsManager.calculateAvaliableAchievCount();
	}

	public void assetBundleLoaded(){
	}


	public void showMenu(){
		toggleMenu(true);
		hideBackBtn();
	}

	public CameraPoint getState(){
		return state;
	}
	
	public void hideMenu(bool _showBackBtn = true){
		toggleMenu(false);	
		if(_showBackBtn) showBackBtn();
	}
	
	void toggleMenu(bool enable){
		foreach(AnimatedButton btn in menuBtns){
			if(btn.gameObject.activeSelf){
				if(enable){
					btn.show();
				}else{
					btn.hide();
				}
			}
		}
	}

	//Facebook--------------

	public void loginFB(){
		UberMind.instance.social.login(new Callback(onFBLoggedIn) );
	}

	public void onFBLoggedIn(){
		// Runs only on the first login; stopping before starting keeps a single pending delayed
		// coroutine.
		if(!DB.obj.isFacebookLogin()){
			StopCoroutine("onFBLoggedInDelay");
			StartCoroutine("onFBLoggedInDelay");
		}
	}

	IEnumerator onFBLoggedInDelay(){
		yield return new WaitForSeconds(0.1f);
		DB.obj.setFacebookLogin(true);

		foreach(AnimatedButton _btn in menuBtns){
			FBbtn f = _btn.GetComponent<FBbtn>();
			// The crystal effect starts from the first menu button that has an FBbtn, and break
			// keeps it to one effect of fbCrystalCount crystals.
			if(f != null){
				UICollectEffect.addCrystal(f.transform, CrystalCounter.obj.transform.parent, CollectEffectType.CrystalCrystal, GlobalVariables.fbCrystalCount, 0.9f);
				break;
			}
		}
	}
	//---------------

	//============================
	public void showCrystalCount(){
		crystalCount.gameObject.SetActive(true);
		crystalCount.setText( DB.obj.getPlayerInfo().currentCrystalsCount.ToString() );
		// Passing false keeps the counter's local position and scale under its new parent.
		crystalCount.transform.SetParent(transform, false);
	}
	
	public void hideCrystalCount(){
		crystalCount.gameObject.SetActive(false);
	}

	public void showBackBtn(){
		// The back button appears after 0.7 seconds, once the camera is under way.
		Invoke("showBackDelay", 0.7f);
	}

	public void showBackDelay(){
		backBtn.SetActive(true);
	}

	public void hideBackBtn(){
		backBtn.SetActive(false);
	}

	public void showGCBtn(){
		GCBtn.show();
	}

	public void hideGCBtn(){
		GCBtn.hide();
	}

	public void showLevelNavBtns(){
		foreach(GameObject obj in levelNavBtns){
			obj.SetActive(true);
		}
	}
	
	public void hideLevelNavBtns(){
		foreach(GameObject obj in levelNavBtns){
			obj.SetActive(false);
		}
	}

	public static void btnSound(){
		SoundManager.obj.playAudio("btnClick", ChannelType.Default);
	}
	
	public void resumeGame(){
		if(Tutorial.isInMenuTutor()){
			return;
		}
		int levelsCompleted = DB.obj.getPlayerInfo().levelCompleted;
		int lastEnterlevel = DB.obj.getLastCompletedLevel();
		int levelToLoad = 0;

		// With every level completed the game resumes after the last entered level and wraps
		// around: with 40 levels, last 40 loads 1 and last 25 loads 26. Otherwise the next
		// uncompleted level loads, so 12 completed loads 13.
		if(levelsCompleted >= GlobalVariables.totalLevelCount){
			if(lastEnterlevel == GlobalVariables.totalLevelCount)
				levelToLoad = 1;
			else 
				levelToLoad = lastEnterlevel + 1;
		}else{
			levelToLoad = levelsCompleted + 1;
		}
		LevelLoader.obj.loadLevelProgress( levelToLoad );
	}
	
	public void startGame(bool instantly = false){
		if(Tutorial.isInMenuTutor()){
			return;
		}
		hideMenu();
		btnSound();
		box.hide();
		state = CameraPoint.Map;
		resetLocatoinsScale();
		moveCamera(instantly);
	}

	public void levelSelect(LevelMainInfo[] levels, bool moveCam = true){
		levelManager.setLevels(levels);
		// Passing false only refreshes the level list and leaves the camera and state as they are.
		if(moveCam){
			state = CameraPoint.Levels;
			deactivateLocatoins();
			moveCamera();		
		}
	}
	
	public void achievements(){
		// Achievements are blocked during the store and skin tutorials.
		if(Tutorial.inStoreTutor || Tutorial.inSkinTutor)
			return;
		
		btnSound();
		hideMenu();
		showGCBtn();

		// A running achievements tutorial moves to its second step, an arrow pointing at the
		// rewards; otherwise it starts here if rewards are waiting and the tutorial is not done.
		if(Tutorial.inAchievTutor){
			achievTutorArrow.hideIcon();
			Tutorial.tooltip.setText("collectAchievementsRewards");
			achievTutorArrow2.showIcon();
		}else{
			if(!DB.getTutorDoneByType(TutorialType.Achievements) && UberMind.instance.achievementsManager.avaliableAchiveCount > 0){
				Tutorial.inAchievTutor = true;
				Tutorial.tooltip.setText("collectAchievementsRewards");
				Tutorial.tooltip.showIcon();
				achievTutorArrow2.showIcon();
			}
		}
		
		state = CameraPoint.Achievements;
		moveCamera();
	}
	
	public void store(){
		// The store stays closed while the achievements tutorial runs.
		if(Tutorial.inAchievTutor){
			return;
		}

		hideBackBtn();
		hideGCBtn();
		btnSound();
		hideMenu();
		state = CameraPoint.Shop;
		storePanel.show();
		moveCamera();
	}
	
	public void getDressedScreen(){
		// Opening the dressing screen completes the skin tutorial and saves it as done.
		if(Tutorial.inSkinTutor){
			Tutorial.inSkinTutor = false;
			Tutorial.tooltip.hideIcon();
			DB.setTutorDoneByType(TutorialType.Skin);
			
			storePanel.box.storeTutorArrow.hideIcon();
		}

		state = CameraPoint.ShopDress;
		moveCamera();
	}
	
	public void options(){
		if(Tutorial.isInMenuTutor()){
			return;
		}
		btnSound();
		hideMenu();
		box.hide();
		state = CameraPoint.Options;
		moveCamera();
	}
	
	public void nextPage(){
		if(Tutorial.isInMenuTutor()){
			return;
		}

		btnSound();
		// In a store submenu or the crystal shop the arrows page through products, and anywhere
		// else through level pages.
		if((storePanel.visible && storePanel.inSubmenu) || Store.inCrystalShop){
			storePanel.nextProduct();
		}else{
			levelManager.nextPage();
		}
	}
	
	public void prevPage(){
		if(Tutorial.isInMenuTutor()){
			return;
		}

		btnSound();
		if((storePanel.visible && storePanel.inSubmenu) || Store.inCrystalShop){
			storePanel.prevProduct();
		}else{
			levelManager.prevPage();
		}
	}
	
	public void showAchievements(){
		// Opens only when no other popup exists.
		if(GlobalVariables.popupCreated == 0){

			if(Tutorial.inAchievTutor){
				achievTutorArrow2.hideIcon();
				Tutorial.tooltip.hideIcon();
			}
			popupAchievements = Popup.createPopup(PopupType.AchievementList, gameObject, "popupCallback" ) as PopupAchievementList;
		}
	}
	
	public void showLeaderBoard(){
		// Opens the leaderboard only when no other popup is open.
		if(GlobalVariables.popupCreated == 0){
			Popup.createPopup(PopupType.LeaderBoard, gameObject, "popupCallback");
		}
	}
	
	public void popupCallback(){
	}
	
	public void defaultScreen(){
		showMenu();
		box.show();
		state = CameraPoint.Default;
		moveCamera();
	}
	
	void Update(){
		if(Input.GetButtonUp("Cancel")){
			int popupCount = Popup.countPopupInPool();
			// On every screen but Default, Cancel closes the top popup if there is one and
			// otherwise acts like the back arrow.
			if(Store.inCrystalShop || state == CameraPoint.Map || state == CameraPoint.Levels || state == CameraPoint.Achievements || state == CameraPoint.Options || state == CameraPoint.ShopDress || state == CameraPoint.Shop ){
				if(popupCount > 0){
					Popup.closeLastPopup();
				}else{
					stepBack();
				}
			}else if(state == CameraPoint.Default){
				// On the default screen Cancel asks before quitting; once popupExit is set it is
				// not created again, and exitGame is the method the popup calls.
				if(popupExit == null){
					if(popupCount > 0){
						Popup.closeLastPopup();
					}else{
						popupExit = Popup.createPopup(PopupType.YesNo, gameObject, "exitGame") as PopupYesNo;
						popupExit.setTitle("exitGame", string.Empty, string.Empty);
					}
				}
			}		
		}
	}
	
	public void exitGame(){
		Application.Quit();
	}
	
	
	
	private void moveCamera(bool instantly = false){
		// The enum name picks both the view point and the callback: Options moves to the "Options"
		// point and then calls OptionsCallback, which opens the options panel.
		string name = state.ToString();
		menuCam.goTo(name, gameObject, name + "Callback", instantly);
	}


	//===========================================
	//Arrow part
	public void stepBack(){
		// Acts only while the back button is visible; it is hidden at once, so a quick second
		// press does nothing.
		if(Tutorial.isInMenuTutor() || ADSManager.inADS || !backBtn.activeSelf){
			return;
		}

		hideBackBtn();
		btnSound();
		// Leaving the crystal shop keeps the camera state; the back button returns unless the menu
		// is on Default, and level arrows stay only on the Levels screen.
		if(Store.inCrystalShop){
			storePanel.backFromCrystalShop();
			if(state != CameraPoint.Default)
				showBackBtn();
			else
				hideBackBtn();

			if(state != CameraPoint.Levels)
				hideLevelNavBtns();
		}else{
			switch(state){
			case CameraPoint.Map:
				defaultScreen();
				deactivateLocatoins();
				break;
			case CameraPoint.Levels:
				// From Levels the back step returns to the map through startGame, which sets the
				// Map state again.
				hideLevelNavBtns();
				startGame();
				break;
			case CameraPoint.Achievements:
				hideGCBtn();
				CrystalCounter.obj.show();
				defaultScreen();
				break;
			case CameraPoint.Options:
				hideOptionsPanel();
				defaultScreen();
				break;
			// From the dressing screen the back step returns to the store's own view.
			case CameraPoint.ShopDress:
				storePanel.backFromSubmenu();
				state = CameraPoint.Shop;
				moveCamera();
				break;
			case CameraPoint.Shop:
				// Inside a store submenu one step leaves the submenu; from the store's top level
				// it closes the store and goes home.
				if(storePanel.inSubmenu){
					storePanel.backFromSubmenu();
					hideLevelNavBtns();
				}else{
					storePanel.hide();
					defaultScreen();
				}
				break;
			}
		}
	}
	//============================================






	//CALLBACKS PART ============================
	void DefaultCallback(){}
	
	void MapCallback(){
		// Locations become active only after the camera reaches the map.
		activateLocatoins();
	}
	
	void LevelsCallback(){
		showLevelNavBtns();
	}
	
	void ShopCallback(){}
	
	void ShopDressCallback(){}
	
	void AchievementsCallback(){}
	
	void OptionsCallback(){
		showOptionsPanel();
	}

	public void checkForSkinTutor(){
		// The skin tutorial starts only when more than one skin is owned and it was never
		// finished.
		if(!DB.getTutorDoneByType(TutorialType.Skin) && Store.getBoughtSkinCount() > 1){
			Tutorial.inSkinTutor = true;
			Tutorial.tooltip.setText("skinTutorial");
			Tutorial.tooltip.showIcon();
			storePanel.box.storeTutorArrow.showIcon();
		}
	}
	//================

	public DB getDB(){
		return db;
	}

	private void resetLocatoinsScale(){
		foreach(LocationSprites loc in locations){
			loc.returnToNormalScale();
		}
	}

	private void activateLocatoins(){
		foreach(LocationSprites loc in locations){
			loc.activate(this);
		}
	}

	public void deactivateLocatoins(){
		foreach(LocationSprites loc in locations){
			loc.deactivate();
		}
	}

	private void showOptionsPanel(){
		optionsPanel.fillFields();
		optionsPanel.gameObject.SetActive(true);
	}

	private void hideOptionsPanel(){
		// Options are saved every time the panel closes.
		DB.obj.saveOptionsInfo();
		optionsPanel.gameObject.SetActive(false);
	}

	public static Menu getMenu(){
		if(iAm == null){
			iAm = GameObject.FindGameObjectWithTag("Menu").GetComponent<Menu>();
		}
		return iAm;
	}
}

/*
 * Runs the in-level HUD. Other code reaches it through a static lookup of the Menu-tagged object.
 * Awake resets time and gathers collectible items, and Start decides between the bonus popup, the
 * bonus tutorial, or reassigning bonuses after a reload. go starts the run, and pause and unpause
 * stop time and fade it back. Bonuses live as components added by type name to the bonusPlace
 * slots. Static fields carry the assignment across level reloads. Every frame, Update polls input
 * for bonus use, Cancel and slow motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using XmlP;

public class Interface : MonoBehaviour {
    
	/// <summary>
	/// Lazy lookup cached in iAm. Unity's == treats a destroyed object as null, so a reference left
	/// over from an earlier scene triggers a new search. Returns null when no Menu-tagged object
	/// exists.
	/// </summary>
	public static Interface obj {
		get {
			if (iAm == null) {
				GameObject go = GameObject.FindGameObjectWithTag("Menu");
				if (go != null) 
				iAm = go.GetComponent<Interface>();
			}
			return iAm;
		}
	}
	public static Interface iAm;

    public GameObject goBtn;
    public GameObject pauseBtn;
	public GameObject bonusPopupBtn;
    public Timer timer;
    public Counter buttonsCounter;
    public GameObject buttonsIco;
    /// <summary>
    /// Slots used from the highest index down. A slot counts as holding a bonus when it has a Bonus
    /// component.
    /// </summary>
    public GameObject[] bonusPlace;
    public LanguageString tooltip;
    public AnimatedIcon tooltipIcon;
    [HideInInspector]public bool started;
    [HideInInspector]public bool paused;
    bool artefactCollected;
    BonusType bonusType;
    /// <summary>
    /// Filled by addSnapshotTrigger. randSnapshotTriggers leaves one of them active when the run
    /// starts.
    /// </summary>
    List<SnapshotTrigg> snapshotTriggers;
    /// <summary>
    /// Fetched from OtherBtn the first time it is needed, then reused.
    /// </summary>
    GameObject noCheckpoint;
	[SerializeField]public List<CollectedItemInfo> collectedItem = new List<CollectedItemInfo>();
	/// <summary>
	/// Starts at -1, so the first level loaded always counts as new in showBonusPopup.
	/// </summary>
	public static int lastLoadedLevel = -1;
	public static int bonusesAssigned; // сколько бонусов (от "один" до "три") выдано в данный момент
	public static BonusType bonusesTypeAssigned; // тип выданных бонусов
	public static bool bonusesWasted; // выданные бонусы были потрачены / пропущены
	private float startedTime; // время запуска уровня (при нажатии на Go / Start)
	private PopupPause popupPause;


    /// <summary>
    /// Time.timeScale is global and survives scene loads, so a level entered from a paused or
    /// slowed scene would otherwise start frozen or slow.
    /// </summary>
    void Awake() {
        Time.timeScale = 1f;
        // Created in Awake so that addSnapshotTrigger calls from other objects' Start find the
        // list ready, since every Awake runs before any Start.
        snapshotTriggers = new List<SnapshotTrigg>();
        collectCollectedItems();
    }
	
	void Start () {
		showBonusPopup();

		SoundManager.obj.playRelaxMusic(false);
		SoundObject.mute = false;
		SoundManager.obj.playAmbienceTheme();
	}

	void showBonusPopup() {
		// в 1-2 уровнях при первом заходе туда, где учат пользоваться чекпоинтом, показывается туториал вместо попапа с выдачей бонуса чекпоинтов
		if (Application.loadedLevel < 3 || (Application.loadedLevel == 3 && !DB.getTutorDoneByType(TutorialType.UseCheckpoint)) || CheckpointInstantController.obj.active) {
			if (bonusPopupBtn != null) {bonusPopupBtn.SetActive(false);}
		}
		else if(!DB.getTutorDoneByType(TutorialType.BonusButton)){
			Tutorial.inBonusBtnTeachProcess = true; 
			toggleBonusBtnArrow(true);
			setTooltip("bonusBtnPopup");
		}

		// Example: reloading level 5 with 2 SlowMo bonuses assigned skips the popup and calls
		// assignBonuses(2, SlowMo). Entering a different level opens the popup instead.
		if (Application.loadedLevel > 3 || (Application.loadedLevel == 2 && !DB.getTutorDoneByType(TutorialType.UseSlowMo)) || (Application.loadedLevel == 3 && !DB.getTutorDoneByType(TutorialType.UseCheckpoint))) {
			// если открывается другие уровни, то будет выдана прошлая награда, или попап с выдачей наград открывается заново
			if (Interface.lastLoadedLevel != Application.loadedLevel) {
				openBonusPopup();
			}
			else if (bonusesAssigned > 0) {
				this.assignBonuses(bonusesAssigned, bonusesTypeAssigned);
			}
		}
		
		// Updated last, so the check above compares against the level loaded before this one.
		Interface.lastLoadedLevel = Application.loadedLevel;
	}

	public void toggleBonusBtnArrow(bool _act) {
		// The arrow is the AnimatedIcon on the button's first child. true shows it and false hides
		// it.
		Transform tr = bonusPopupBtn.transform.GetChild(0);
		if (tr != null) {
			AnimatedIcon icn = tr.GetComponent<AnimatedIcon>();
			if(icn != null){
				if(_act) icn.showIcon(false, false);
				else icn.hideIcon();
			}
		}
	}

	public void openBonusPopup() {
	    // The Bonuses popup is created only while Popup.getBG() returns null.
	    if (Popup.getBG() == null) {
            Popup.createPopup(PopupType.Bonuses, null, string.Empty, null);
        }
	}

    public void buttonClick() {
        SoundManager.obj.playAudio("ButtonClick", ChannelType.Default, 1f, null, 1f);
    }

    public bool hasLife() {
        // True only if some slot holds a Bonus component and the last assigned type is Life.
        if (isHasBonuses() && bonusType == BonusType.Life) {
            return true;
        }
        return false;
    }

    public void addSnapshotTrigger(SnapshotTrigg snTrigg) {
        snapshotTriggers.Add(snTrigg);
    }

    void randSnapshotTriggers () {
        // Example: with 3 triggers and r = 1, triggers 0 and 2 are deactivated, and trigger 1
        // keeps whatever state it had. An empty list gives r = 0 and the loop does nothing.
        int r = UnityEngine.Random.Range(0, snapshotTriggers.Count);
        for (int i = 0; i < snapshotTriggers.Count; i++) {
            if (i != r) {
                snapshotTriggers[i].isActive = false;
            }
        }
    }

    public void collectArtefact() {
        artefactCollected = true;
    }

    public bool isArtefactCollected() {
		return artefactCollected;
	}

    public float getLevelTime() {
        return timer.getTime();
    }

    public int getButtonsCount() {
        return buttonsCounter.getCount();
    }

    public void addToButtons(int digit) {
        // A value of 1 uses incrementCount and any other value uses addDigit. Both paths also add
        // to the stored player total.
        if (digit == 1) {
            buttonsCounter.incrementCount();
			DB.obj.getPlayerInfo().buttonsCount++;
        }else {
            buttonsCounter.addDigit(digit);
			DB.obj.getPlayerInfo().buttonsCount += digit;
        }
    }

    public void showTooltipIcon (Sprite _sp) {
        if(tooltipIcon != null){
            tooltipIcon.setIcon(_sp);
            tooltipIcon.gameObject.SetActive(true);
            tooltipIcon.showIcon(false, false);
        }
    }

	public void hideTooltipIcon () {
        if(tooltipIcon != null){
            tooltipIcon.hideIcon();
		}
	}

    public void setTooltip(string _name) {
        tooltip.setText(_name, true);
        tooltip.transform.SetParent(tooltip.transform.parent);
        // The coroutines are started by name, and StopCoroutine with a string stops only those, so
        // show and hide never fight over the scale.
        StopCoroutine("animateObjScaleHide");
        StartCoroutine("animateObjScaleShow", tooltip.transform);
    }

    public void disableTooltip () {
        StopCoroutine("animateObjScaleShow");
        StartCoroutine("animateObjScaleHide", tooltip.transform);
    }

    /// <summary>
    /// Scales the object from 0 to one over 1 s using Ani.ElasticEaseOut. Unscaled time keeps it
    /// moving while timeScale is 0.
    /// </summary>
    IEnumerator animateObjScaleShow (Transform _obj) {
        float duration = 1f;
        float startTime = Time.unscaledTime;

        SoundManager.obj.playAudio("popup", ChannelType.Default, 1f, null, 1f);

        _obj.localScale = Vector3.zero;
        _obj.gameObject.SetActive(true);
        while (Time.unscaledTime < startTime + duration) {
            float delta = Ani.ElasticEaseOut(Time.unscaledTime - startTime, 0, 1, duration);
            _obj.localScale = Vector3.one * delta;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to exactly one, because the last eased value inside the loop stops short of the
        // end.
        _obj.localScale = Vector3.one;
    }

    /// <summary>
    /// Shrinks linearly to zero over 0.3 s, then deactivates the object.
    /// </summary>
    IEnumerator animateObjScaleHide (Transform _obj) {
        float duration = 0.3f;
        float startTime = Time.unscaledTime;

        SoundManager.obj.playAudio("popup", ChannelType.Default, 1f, null, 1f);
        
        while (Time.unscaledTime < startTime + duration) {
            float delta = Ani.Linear(Time.unscaledTime - startTime, 0, 1, duration);
            _obj.localScale = Vector3.one * (1 - delta);
            yield return new WaitForEndOfFrame();
        }

        _obj.localScale = Vector3.zero;
        _obj.gameObject.SetActive(false);
    }
    
    void Update() {
        interfaceBtns();
    }

    public void disableInterface() {
        timer.stopTimer();
        timer.gameObject.SetActive(false);
        pauseBtn.SetActive(false);
		if(bonusPopupBtn != null) bonusPopupBtn.SetActive(false);
        buttonsIco.SetActive(false);
        buttonsCounter.gameObject.SetActive(false);
        for (int i = 0; i < bonusPlace.Length; i ++) {
            bonusPlace[i].SetActive(false);
        }
    }

    void OnApplicationQuit() {
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// Only leaving counts; the call on return (pauseStatus false) records nothing.
		if (pauseStatus) UberMind.instance.analytics.leaveGameFromLevel(Application.loadedLevel);
        // Auto-pause happens only when the game is not already paused, no popup is counted open
        // and time is running. It passes true so the pause popup shows at once.
        if (pauseStatus && !paused && GlobalVariables.popupCreated <= 0 && Time.timeScale > 0f) {
            pause(true);
        }
    }

	/// <summary>
	/// A bare pause() call binds to this overload, not to the one with the default argument.
	/// </summary>
	public void pause () {pause(false);}
	public void pause (bool instantShow = false) {
	    // Nothing happens while an ad is showing.
	    if (ADSManager.inADS) return;
		paused = true;

		SoundManager.obj.playRelaxMusic(instantShow);
		SoundManager.obj.playAudio("Popup", ChannelType.Default, 1f, null, 1f);
		SoundObject.mute = true;

		// Stops any fade started by unpause. Otherwise it would keep raising timeScale after it is
		// set to 0 here.
		StopCoroutine("animateTimeScale");
		Time.timeScale = 0f;

		pauseBtn.SetActive(false);
        popupPause = Popup.createPopup(PopupType.Pause, gameObject, string.Empty, null) as PopupPause;
        popupPause.instantShow = instantShow;
	}

	public void unpause () {
		paused = false;
		
		SoundManager.obj.playMainTheme();
		// Time ramps back to 1 over 0.5 s instead of jumping.
		StartCoroutine("animateTimeScale", 1f);
		SoundManager.obj.unMuteSound();
		SoundObject.mute = false;

        pauseBtn.SetActive(true);
        if (popupPause != null) {
            popupPause.closeMe();
        }
	}

    /// <summary>
    /// Linear blend from the current scale to _scale over 0.5 s of unscaled time. Example: fading
    /// from 0 to 1 gives 0.5 after 0.25 s.
    /// </summary>
    IEnumerator animateTimeScale (float _scale) {
        float duration = 0.5f;
        float startTime = Time.unscaledTime;
        float curScale = Time.timeScale;
        while (Time.unscaledTime < startTime + duration) {
            float delta = (Time.unscaledTime - startTime) / duration;
            Time.timeScale = Mathf.Lerp(curScale, _scale, delta);
            yield return new WaitForEndOfFrame();
        }
		// Chooses mute by the paused flag at the moment the fade ends, then sets the exact target
		// scale.
		if(paused){
			SoundManager.obj.muteSound();
		}else{
			SoundManager.obj.unMuteSound();
		}

        Time.timeScale = _scale;
    }

    public void reload() {
        LevelLoader.obj.reload();
    }

    public void goToRoom() {
        LevelLoader.obj.loadMenu();
    }

    public void go() {
		// Ignored during the bonus button tutorial and for the first 0.2 s after the level loads.
		if(Tutorial.inBonusBtnTeachProcess || Time.timeSinceLevelLoad < 0.2f) return;

        started = true;
		// Read by runBonus to block checkpoint bonuses for 2 s after start.
		startedTime = Time.time;
        randSnapshotTriggers();

		SoundManager.obj.unMuteSound();
		SoundManager.obj.playMainTheme();
		SoundObject.mute = false;

        timer.startTimer();
        Player.obj.go();
        Image pauseIco = pauseBtn.GetComponent<Image>();
        Color c = pauseIco.color;
        // Dims the pause button to 55% opacity once the run starts.
        c.a = 0.55f;
        pauseIco.color = c;
        buttonClick();
        goBtn.SetActive(false);
		if(bonusPopupBtn != null) bonusPopupBtn.SetActive(false);
        pauseBtn.SetActive(true);
    }

    public void runBonus(GameObject _obj = null) {
        if (!started) return;
        if (paused) return;
		// Below level 4, while either the slow-mo or the checkpoint tutorial is unfinished,
		// bonuses run only during Tutorial.inBonusTeachProcess.
		if(Application.loadedLevel < 4){
			if(!DB.getTutorDoneByType(TutorialType.UseSlowMo) ||
			   !DB.getTutorDoneByType(TutorialType.UseCheckpoint)){
				if(!Tutorial.inBonusTeachProcess) return;
			}
		}
        if (Bonus.isBonusInProcess) return;
		if( bonusType == BonusType.Checkpoint && (Time.time - startedTime) < 2.0f) return;
        // Scans from the last slot down and activates the first active one. With 3 active slots,
        // slot 2 is used first.
        for (int i = bonusPlace.Length-1; i >=0; i --) {
            if (bonusPlace[i].activeSelf) {
                bonusPlace[i].GetComponent<Bonus>().activate(_obj);
                break;
            }
        }
    }
	
	public void tapBonusBtn(){
		Controll.obj.tapBonusBtn();
	}

    public void runADSresurect(GameObject _obj = null) {
        // Each call builds a new empty GameObject that carries its own Life component.
        GameObject go = new GameObject();
        Life life = go.AddComponent<Life> ();
        life.runADSBonus(_obj);
    }

	public void checkIfHasBonus(){
		// Example: 3 slots with a Bonus give bonusesAssigned = 2. One slot or none sets
		// bonusesWasted.
		int count = 0;
		bonusesAssigned = 0;
		for (int i = 0; i < bonusPlace.Length; i ++) {
			Bonus b = bonusPlace[i].GetComponent<Bonus>();
			if(b != null){
				count++;
				bonusesAssigned++;
			}
		}
		
		if(bonusesAssigned>0) bonusesAssigned--;
		
		if(count <= 1)
			bonusesWasted = true;
	}
	
    public void assignBonuses(int count, BonusType type) {
		if(count == 0) return;
		int owned = 0;
		// Below 3 bonuses, and with the instant checkpoint inactive, the stored count of that type
		// replaces count, capped at 3. For example, 1 with 5 owned becomes 3, and 2 with 1 owned
		// becomes 1.
		if (count < 3 && !CheckpointInstantController.obj.active) {
			switch(type) {
				case BonusType.Life: owned = DB.obj.getBonusInfo().Life; break;
				case BonusType.SlowMo: owned = DB.obj.getBonusInfo().SlowMo; break;
				case BonusType.Checkpoint: owned = DB.obj.getBonusInfo().Checkpoint; break;
			}
            if (owned > 0) {
                count = Mathf.Min (3, owned);
            }
		}
		bonusesAssigned = 0;
		bonusesTypeAssigned = type;
        for (int i = 0; i < count; i ++) {
			if(i < bonusPlace.Length){
	            Bonus bs = bonusPlace[i].GetComponent<Bonus>();
	            if (bs != null) {
	                // DestroyImmediate removes the old component at once, so GetComponent calls
	                // later in the same frame see only the new one.
	                DestroyImmediate(bs);
	            }
	            // Adds the component by the enum's name, so every BonusType name must match a
	            // Bonus script class. Slots at or beyond count stay as they were.
	            bonusPlace[i].AddComponent(type.ToString());
				// Counts only slots that exist, so the value never exceeds bonusPlace.Length.
				bonusesAssigned++;
	            bonusPlace[i].SetActive(true);
			}
        }
		bonusesWasted = false;
        bonusType = type;
    }

    public void dropBonuses() {
        for (int i = 0; i < bonusPlace.Length; i ++) {
            Bonus b = bonusPlace[i].GetComponent<Bonus>();
            if (b != null) {
                // Removed immediately, so isHasBonuses reports false within the same frame.
                DestroyImmediate(b);
            }
            bonusPlace[i].SetActive(false);
        }
		bonusesAssigned = 0;
    }

    bool isHasBonuses () {
        // Counts a slot even when it is inactive.
        for (int i = 0; i < bonusPlace.Length; i ++) {
            Bonus b = bonusPlace[i].GetComponent<Bonus>();
            if (b != null) {
                return true;
            }
        }
        return false;
    }

    void interfaceBtns() {
        if (bonusesTypeAssigned == BonusType.Checkpoint && bonusesAssigned > 0) {
            // Shows the no-checkpoint icon while checkpoint bonuses are held but the player cannot
            // place one, and hides it in every other case.
            if (Player.obj.isCanPutCheckpoint()) {
                if (noCheckpoint != null) {
                    noCheckpoint.SetActive(false);
                }
            }
            else {
                if (noCheckpoint == null) {
                    noCheckpoint = OtherBtn.getNoCheckpointIcon();
                }
                noCheckpoint.SetActive(true);
            }
        }
        else {
            if (noCheckpoint != null) {
                noCheckpoint.SetActive(false);
            }
        }
        // Life bonuses are left out here, so they never run from the bonus touch through this
        // path.
        if(Controll.obj.isBonusTouch() && !paused && isHasBonuses() && bonusType != BonusType.Life){
            runBonus();
        }

		// Cancel works in priority order: reload during the life process, then toggle pause during
		// a started run, then close the top popup unless the level end is waiting.
		if(Input.GetButtonUp("Cancel")) {
			if(Bonus.inLifeProcess){
				LevelLoader.obj.reload();
			} else 
			if (!paused && started) {
                pause(false);
            }
            else if (paused) {
                unpause();
            }else if(Popup.countPopupInPool() > 0 && !LevelEnd.currentLevelEnd.wait){
                Popup.closeLastPopup();
			}
		}
		if( Input.GetButtonDown("Slow") && !paused) {
			// Toggles between 0.3 and normal speed. Any other current scale switches to 0.3.
			if(Time.timeScale == 0.3f) Time.timeScale = 1;
			else Time.timeScale = 0.3f;
        }
	}
	
	public void collectCollectedItems() {
		GameObject[] collectedItems = GameObject.FindGameObjectsWithTag("collectedItem");
		// When no tagged objects exist, the list set in the inspector is kept.
		if(collectedItems.Length > 0) {
			collectedItem = new List<CollectedItemInfo>();
			for (int i = 0; i < collectedItems.Length; i ++) {
				CollectedItemInfo item = collectedItems[i].GetComponent<CollectedItemInfo>();
				if(item != null) {
					// The index is the position in the found array, so objects missing the
					// component leave gaps in the numbering.
					item.index = i;
					collectedItem.Add(item);
				} else {
					Debug.LogError(collectedItems[i].name + " does not contain script CollectedItemInfo, motherfucker");
				}
			}
		}
	}

	public static Interface getInterface () { 
        // Same lazy lookup as obj, but without checking that a Menu-tagged object was found.
        if (iAm == null) {
            iAm = GameObject.FindGameObjectWithTag("Menu").GetComponent<Interface>();
		}
		return iAm; 
	}
}

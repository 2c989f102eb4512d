/*
 * Drives the chest popup. setPrize shows a chest either locked, with a countdown and buttons to
 * pay or watch an ad, or ready to open. openChest or createDailyBonus then reveal the rewards.
 * Paying, watching an ad or letting the countdown run out all end in unlock and unlockCor, which
 * swap the locked view for the open one. Revealing runs openChestCor, which lays the prizes into a
 * one-, two- or three-slot panel and hands them to addPrizes to credit the player, filling prizes
 * and prizePlaces in matching order for activatePrize to read later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupPrize : Popup {

	public GameObject closeBtn;
	public LanguageString title;
	public AnimatedIcon tutorArrow;
	public LanguageString description;
	public AnimatedIcon icon;
	public GameObject onePrizePanel;
	public GameObject twoPrizePanel;
	public GameObject threePrizePanel;
	public LanguageString subDescription;
	public LanguageString timer;
	public GameObject adsBtn;
	public GameObject forCrystalBtn;
	public LanguageString crystalCount;

	private Prize prize;

	StringIntData[] prizes;
	GameObject panel;
	bool isDaily;

	/// <summary>
	/// Loaded from DB or newly set in setPrize; getTimeToUnlock and timerCor measure against it.
	/// </summary>
	System.DateTime unlockDate;

	Transform[] prizePlaces;

	void Start () {
		animatedShow();

		// Scene index 1 is the only one where the tutorial arrow is shown.
		if (Application.loadedLevel == 1)
			tutorArrow.gameObject.SetActive(true);
		
		// With the in-game interface present, a crystal counter is created here, and closeMe
		// destroys it under the same condition; otherwise the existing counter is raised above the
		// popup.
		if (Interface.obj != null) {	

			Interface.obj.setTooltip("TapOnChest");
			UberMind.createCrystalCounter();
		}
		else if (CrystalCounter.obj != null)
			CrystalCounter.obj.onTop();
	}

	public void createDailyBonus(){
		isDaily = true;
		Product[] consVariableProd = Store.getInnerConsumableProducts();
		// Random.Range with ints excludes the upper bound, so the index stays inside the array; an
		// empty product list would leave no valid index.
		Product pr = consVariableProd[Random.Range(0, consVariableProd.Length)];
		prizes = new StringIntData[1];
	
		prizes[0] = new StringIntData(pr.ID, 1);
		setTitle("dailyBonus");

		// Daily bonuses skip the lock check and prize generation and reveal the single chosen
		// product straight away.
		StartCoroutine("openChestCor");

	}

	public void openChest() {
		// A locked chest cannot be opened; it must first pass through unlock.
		if (prize.locked)
			return;

		Store.init();

		 tutorArrow.hideIcon();
		if (Interface.obj != null)
			Interface.obj.disableTooltip ();

		prizes = Prize.generatePrize(prize);
		StartCoroutine("openChestCor");
	}

	public void unlockForCrystals(){

		// The cost is prize grade times Prize.priceMultiplier, the same figure setPrize displays
		// and compares against the balance to disable this button.
		DB.obj.getPlayerInfo().currentCrystalsCount -= prize.prizeGrade * Prize.priceMultiplier;
		DB.obj.savePlayerInfo(true);

		unlock();
	}

	public void unlockForAds(){
		if (UberMind.instance.adsManager.isReady) {
			// The ad plays only after the player confirms; the yes delegate starts it and
			// adsCallback unlocks when it reports back.
			PopupYesNo pop = (PopupYesNo)Popup.createPopup(PopupType.YesNo, null);
			pop.setTitle("adsConfirm");
			pop.setDelegates(showADSAndUnlock, canceledAds);
		}
		else {
			PopupMassage pop = (PopupMassage)Popup.createPopup(PopupType.Message, null);
			pop.setTitle("adsError");
		}
	}

	public void showADSAndUnlock() {
		UberMind.instance.adsManager.showADS(adsCallback);
	}

	public void canceledAds() {

	}

	public void adsCallback() {
		UberMind.instance.analytics.adsViewed(ADSType.Unlock.ToString());
		unlock();
	}

	IEnumerator openChestCor() {

		if (!isDaily) {
			icon.hideIcon();
			// Waits for the icon's hide animation before the prize panel appears; the daily path
			// hides the icon at once and waits only one frame.
			yield return new WaitForSeconds(icon.durationHide);
		}
		else {
			icon.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
		}

		  Menu.btnSound();
		  panel = onePrizePanel;
		  // Any count other than two or three falls back to the one-prize panel.
		  if (prizes.Length == 2)
		      panel = twoPrizePanel;
		  else if (prizes.Length == 3)
		      panel = threePrizePanel;

		  panel.SetActive(true);
		  prizePlaces = new Transform[prizes.Length];

		  for (int i = 0; i < prizes.Length; i ++) {
		      // Slot i is the panel's i-th child, so the chosen panel needs at least as many
		      // children as there are prizes.
		      Transform chT = panel.transform.GetChild(i);
		      prizePlaces[i] = chT;

		      IcoTextUI icoTUI = chT.GetComponent<IcoTextUI>();

		      Sprite sp = Resources.Load<Sprite>("Artefacts/" + prizes[i].StringData);
		      icoTUI.setImg(sp);

		      // A zero amount shows only the picture, with no number.
		      if (prizes[i].IntegerData > 0)
		          icoTUI.setText(prizes[i].IntegerData.ToString());

		      AnimatedIcon aniIco = chT.GetComponent<AnimatedIcon>();
		      aniIco.showIcon(false,isDaily);

		      // For the daily bonus the description follows the prize; with several prizes the
		      // last one's text would remain.
		      if (isDaily)
		          description.setText(prizes[i].StringData + "Description", true);


		  }

		 addPrizes(prizes);

		// In scene 0 the opened chest object is removed and a new prize creation date is
		// generated.
		if (Application.loadedLevel == 0 && prize != null) {
			if (prize.gameObject != null)
				Destroy (prize.gameObject);

			DailyBonuses.generatePrizeCreateDate();
		}
		closeBtn.SetActive(true);
	}

	void addPrizes(StringIntData[] _prizes) {
    int count = 0;
		// count walks in step with prizePlaces so each crystal effect starts from its own slot.
		foreach (StringIntData sid in _prizes) {

			if (sid.StringData == "Crystal") {
				if (CrystalCounter.obj != null)
					UICollectEffect.addCrystal (prizePlaces [count], CrystalCounter.obj.transform.parent, CollectEffectType.CrystalCrystal, sid.IntegerData, 0.9f);
				else {
					DB.obj.getPlayerInfo ().crystalsCount += sid.IntegerData;
					DB.obj.getPlayerInfo ().currentCrystalsCount += sid.IntegerData;
				}
			} else {
				Product[] inCons = Store.getInnerConsumableProducts ();

				foreach (Product p in inCons) {
					InnerConsumableProduct ip = p as InnerConsumableProduct;
					// Every product with a matching ID is credited; the loop does not stop at the
					// first match.
					if (ip.ID == sid.StringData)
						ip.addThis (sid.IntegerData, 1);
				}

				Product[] inNCons = Store.getInnerNonConsumableProducts ();

				foreach (Product p in inNCons) {
					InnerNonConsumableProduct p1 = p as InnerNonConsumableProduct;
					// A non-consumable is saved only if it is not already bought, so a duplicate
					// prize grants nothing.
					if (p1.ID == sid.StringData && !DB.obj.boughtProductsHasId (p1.ID))
						p1.saveProduct ();
				
				}

				// Hands the list, with any newly saved products, back to Store.
				Store.setInnerNonConsumableProducts (inNCons);

				Menu menu = Menu.getMenu ();
				if (menu != null)
					menu.checkForSkinTutor ();

				
			}
        count++;
    }

		// Marks the current level's prize as collected and saves it together with the new totals.
		DB.obj.setPrizeCollectedForLevel(Application.loadedLevel, true);
		DB.obj.savePlayerInfo(true);
}

	public void activatePrize(int _index) {
		// Tapping a daily prize closes the popup instead of selecting it.
		if (isDaily) {
			closeMe();
			return;
		}

			Menu.btnSound();
			if (panel != null) {
				// Highlights the tapped slot, dims every other child of the panel and shows the
				// tapped prize's description; _index must be below prizes.Length.
				for (int i = 0; i < panel.transform.childCount; i++) {
					Transform chT = panel.transform.GetChild(i);
					IcoTextUI ico = chT.GetComponent<IcoTextUI>();
					if (i == _index) {
						ico.active();
						description.setText(prizes[_index].StringData + "Description", true);
					}
					else
						ico.unactive();
				}
			}
	}

	void unlock() {
		prize.unlock();
		// All three buttons are hidden so nothing can be pressed while unlockCor swaps the view.
		forCrystalBtn.SetActive(false);
		adsBtn.SetActive(false);
		closeBtn.SetActive(false);

		// Stores the current time as the unlock date.
		DB.obj.setUnlockDate(System.DateTime.Now);

		StartCoroutine("unlockCor");
	}

	IEnumerator unlockCor() {

			icon.hideIcon();


			yield return new WaitForSeconds(icon.durationHide);
		

		setTitle(prize.title);
		description.gameObject.SetActive(true);
		subDescription.gameObject.SetActive(false);

		// Stops the countdown so it cannot call unlock a second time.
		StopCoroutine("timerCor");
		timer.gameObject.SetActive(false);
		setDescription(prize.description);
		icon.setIcon(prize.icon);
		icon.showIcon(false, false);
	}

	public void setPrize(Prize _prize) {
		// A null prize closes the popup at once.
		if (_prize != null)
	{
			prize = _prize;
			if (prize.locked) {
				setTitle("lockedTreasure");
				closeBtn.SetActive(true);
				description.gameObject.SetActive(false);
				subDescription.gameObject.SetActive(true);
				timer.gameObject.SetActive(true);

				unlockDate = DB.obj.getUnlockDate(false);

				// A zero binary value means no unlock date is stored, so one is set
				// Prize.timeMultiplier hours ahead and saved; with a multiplier of 3 at 10:00 it
				// becomes 13:00.
				if (unlockDate.ToBinary() == 0) {
					unlockDate = System.DateTime.Now;
					unlockDate = unlockDate.AddHours(Prize.timeMultiplier);
					DB.obj.setUnlockDate(unlockDate);
				}
				crystalCount.setText((prize.prizeGrade * Prize.priceMultiplier).ToString(), false);
				forCrystalBtn.SetActive(true );
				adsBtn.SetActive(true);

				// The crystal button stays visible but cannot be clicked while the balance is
				// below the cost.
				if (DB.obj.getPlayerInfo().currentCrystalsCount < prize.prizeGrade * Prize.priceMultiplier) {
					UnityEngine.UI.Button b = forCrystalBtn.GetComponent<UnityEngine.UI.Button>();
					b.interactable = false;
				}

				CrystalCounter.obj.onTop();
				// Filling the text right away avoids an empty label before the coroutine's first
				// frame; stopping before starting keeps only one countdown running.
				timer.setText(Timer.formatTimeWithH(getTimeToUnlock()), false);
				StopCoroutine("timerCor");
				StartCoroutine("timerCor");

				subDescription.setText("unlockAfter");
				setIcon(prize.lockedIcon);

			}
			else {
				setTitle(prize.title);
				setDescription(prize.description);
				setIcon(prize.icon);
			}
		}
		else
			closeMe();
	}

	System.TimeSpan getTimeToUnlock() {
		System.DateTime now = System.DateTime.Now;

		// Turns negative once the unlock time has passed, which ends timerCor's loop.
		System.TimeSpan dt = unlockDate - now;

		return dt;
	}

	/// <summary>
	/// Updates the timer every frame until it runs out or the chest is unlocked another way. It
	/// then shows zero and unlocks, unless it was unlocked already.
	/// </summary>
	IEnumerator timerCor(){
		System.TimeSpan difTime = getTimeToUnlock();

		while (difTime.TotalSeconds > 0 && prize.locked) {
			difTime = getTimeToUnlock();
			timer.setText(Timer.formatTimeWithH(difTime), false);
			yield return new WaitForEndOfFrame();
		}

		// Overwrites the value from the last frame, which may have slipped just below zero.
		timer.setText(Timer.formatTimeWithH(new System.TimeSpan(0,0,0)), false);

		if (prize.locked)
			unlock();
	}

	public void setTitle(string _title, bool localized = true) {
		if (localized)
			title.setText(_title);
		else
			title.setText(_title, false);
	}

	void setTime(string _time) {
		// Appends the time in a fixed size and color after the description text, then redraws it.
		description.stringEnd = " <size=50> <color=#a30102>" + _time + "</color></size>";
		description.refreshText();
	}

	public void setDescription(string _descr, bool localized = true) {
		if (localized)
			description.setText(_descr);
		else
			description.setText(_descr, false);
	}

	public void setIcon(Sprite _icon) {
		icon.setIcon(_icon);
	}

	public void closeMe() {
		// Mirrors Start: the counter is destroyed only where Start created it.
		if (Interface.obj != null)
			UberMind.destroyCrystalCounter ();
		
		StopCoroutine("timerCor");
		close();
	}
}

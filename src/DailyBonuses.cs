// The menu's daily bonus and its prize chest, timed by DB's daily and prize dates: the daily prize comes once a day, the chest again a day after it was opened.
using System;
using UnityEngine;

public class DailyBonuses : MonoBehaviour {

	// The chest in the menu room.
	public GameObject prize;

	public static int prizeHours = 24;

	void Start() {
		DateTime now = DateTime.Now;
		if (now >= DB.obj.getDailyCreateDate()) {
			DB.obj.setDailyCreateDate(now.Date.AddDays(1));
			PopupPrize daily = Popup.createPopup(PopupType.Prize) as PopupPrize;
			daily.createDailyBonus();
		}
		if (!DB.obj.isMenuPrizeCreated() && now >= DB.obj.getPrizeCreateDate())
			DB.obj.menuPrizeCreated(true);
		prize.SetActive(DB.obj.isMenuPrizeCreated());
	}

	// After the chest is opened: the next one comes prizeHours later, locked again with a fresh timer.
	public static void generatePrizeCreateDate() {
		DB.obj.menuPrizeCreated(false);
		DB.obj.setPrizeCreateDate(DateTime.Now.AddHours(prizeHours));
		DB.obj.setUnlockDate(new DateTime());
	}
}

// Tests of the store, skins, chests and the daily bonus and rewarded ads.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests {
	// The menu scene (MenuTests.menu) with the room character; a product bought earlier is saved before the menu starts, as
	// the skin tutorial reads it then.
	static Menu menu(int crystals = 0, string bought = null, bool keepData = false) {
		Host.Reset(keepData);
		if(bought != null) {
			Scenes.canvas().GetComponent<DB>().addBoughtProduct(bought);
			PlayerPrefs.Save();
			Host.Reset(true);
		}
		Menu m = MenuTests.menu();
		Host.Build(() => {
			GameObject p = new GameObject("RoomPlayer");
			p.tag = "Player";
			RoomPlayer rp = p.AddComponent<RoomPlayer>();
			rp.anim = p.AddComponent<Animator>();
			rp.playerBook = new GameObject("Book").AddComponent<Animator>();
			rp.bonusesObj = new[] { new GameObject("Life"), new GameObject("SlowMo"), new GameObject("Checkpoint") };
			PlayerClothController cc = rp.clothController = p.AddComponent<PlayerClothController>();
			cc.root = cc.pelvis = p.transform;
			cc.head = cc.leftPalm = new GameObject("Head").transform;
			cc.head.SetParent(p.transform);
		});
		DB.obj.getPlayerInfo().currentCrystalsCount = crystals;
		Host.Run(0.1f);
		return m;
	}

	static T ui<T>(string name, Transform parent) where T : Component {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	static T find<T>() where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// Taps a button of a view, by its path from the view's root.
	static void click(Component view, string path) {
		view.transform.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.Frame();
	}

	internal static string text(Component view, string path) {
		return view.transform.Find(path).GetComponent<Text>().text;
	}

	// In the store's bonuses the counter sets how many, the price follows, a confirmed purchase pays crystals and stocks the bonus,
	// the next page buys what it shows, and with too few crystals left the player is told so.
	[Fact]
	public void BonusesAreBoughtForCrystals() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(15);
			m.store();
			Host.Run(0.5f);
			Assert.True(m.storePanel.box.opened);
			m.storePanel.showBonuses();
			Host.Run(1f);
			PopupStore pop = find<PopupStore>();
			Assert.Equal("Life", text(pop, "Title"));
			click(pop, "BonusCounter/Up");
			Assert.Equal("10", text(pop, "PriceBG/InnerPrice"));
			click(pop, "Buy");
			click(find<PopupYesNo>(), "Yes");
			Host.Run(1.5f);
			Assert.Equal(2, DB.obj.getBonusInfoIntegerValue("Life"));
			Assert.Equal(5, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.Equal("2", text(m, "BonusIco/Count"));
			m.nextPage();
			Assert.Equal("3", text(pop, "PriceBG/InnerPrice"));
			click(pop, "Buy");
			click(find<PopupYesNo>(), "Yes");
			Host.Run(1.5f);
			Assert.Equal(1, DB.obj.getBonusInfoIntegerValue("SlowMo"));
			Assert.Equal(2, DB.obj.getPlayerInfo().currentCrystalsCount);
			click(pop, "Buy");
			Assert.Equal("Не хватает кристаллов", text(find<PopupMassage>(), "Title"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// The server's sale shows on the sale button with its countdown; its crystal shop offers the sale packs at their regular and sale
	// prices, and buying one goes to the billing, which answers unpaid, so no crystals come.
	[Fact]
	public void CrystalPacksOnSaleGoToTheBilling() {
		GameServer server = Scenes.server();
		try {
			server.discountTier = 1;
			server.discountExpires = DateTime.UtcNow.AddHours(1);
			Menu m = menu();
			CheckSale sale = ui<CheckSale>("Sale", m.transform);
			AnimatedButtonScale saleBtn = sale.gameObject.AddComponent<AnimatedButtonScale>();
			sale.timer = ui<Timer>("Timer", sale.transform);
			sale.timer.label = sale.timer.gameObject.AddComponent<Text>();
			sale.timer.withHours = true;
			Host.Run(1f);
			Assert.True(saleBtn.showed);
			Assert.StartsWith("0:59:", sale.timer.label.text);
			m.storePanel.showCrystalShop();
			Host.Frame();
			PopupStore pop = find<PopupStore>();
			Assert.Equal("0.99 USD", text(pop, "PriceBG/Price"));
			m.nextPage();
			Assert.Equal("2.99 USD", text(pop, "SalePrice/Old"));
			Assert.Equal("1.99 USD", text(pop, "SalePrice/New"));
			Assert.Equal("40%", text(pop, "Profit"));
			click(pop, "Buy");
			Host.Run(0.5f);
			Assert.Contains("Purchase discount1_crystals_170: not paid", Host.log);
			Assert.Equal(0, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// Short of crystals while the billing lists its packs, the store offers the smallest pack that covers the shortfall; a paid answer
	// (here the test's own billing) adds its crystals.
	[Fact]
	public void ShortCrystalsOfferAPackAndAPaidOneIsGranted() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(3);
			IOSInAppPurchaseManager.setForTest(true, new IOSProductTemplate { id = "crystals_50", price = "0.99", currencyCode = "USD" });
			m.storePanel.showBonuses();
			Host.Frame();
			click(find<PopupStore>(), "Buy");
			PopupYesNo offer = find<PopupYesNo>();
			Assert.Equal("Купить ещё кристаллов? Handful of crystals: 0.99 USD", text(offer, "Title"));
			click(offer, "Yes");
			Host.Run(0.5f);
			Assert.Equal(53, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	static Transform worn(string part) {
		return RoomPlayer.obj.transform.Find(part);
	}

	// In the dressing room the arrows cycle each slot through the parts of the free and the bought skins on the room character;
	// leaving asks to keep the new outfit, which is saved and worn again on the next run; Back steps out of the next submenu, then out of the store.
	[Fact]
	public void TheDressingRoomDressesAndKeepsTheOutfit() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(0, "Explorer");
			Assert.True(Tutorial.inSkinTutor);
			Assert.NotNull(worn("StreetJacket"));
			m.store();
			Host.Run(1f);
			m.storePanel.showDressed();
			Host.Frame();
			Assert.False(Tutorial.inSkinTutor);
			PopupDressed pop = find<PopupDressed>();
			click(pop, "Hair/Next");
			click(pop, "Hair/Next");
			Assert.NotNull(worn("Head/CoolHair"));
			click(pop, "Body/Next");
			click(pop, "Eyes/Next");
			Assert.Null(worn("StreetJacket"));
			Assert.NotNull(worn("ExplorerJacket"));
			Assert.NotNull(worn("Head/Goggles"));
			m.stepBack();
			PopupYesNo ask = find<PopupYesNo>();
			Assert.Equal("Надеть эту одежду?", text(ask, "Title"));
			click(ask, "Yes");
			Assert.Equal("DefaultHead,CoolHair,Goggles,,StreetLegs,ExplorerJacket,StreetShoes", PlayerPrefs.GetString("clothParts"));
			Host.Run(1f);
			m.storePanel.showBonuses();
			Host.Frame();
			m.stepBack();
			Host.Run(1f);
			m.stepBack();
			Assert.False(m.storePanel.visible);
			PlayerPrefs.Save();
			menu(0, null, true);
			Assert.NotNull(worn("ExplorerJacket"));
			Assert.NotNull(worn("Head/Goggles"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// Leaving the dressing room unchanged asks nothing; a changed outfit not kept goes back to the saved one, and nothing is saved.
	[Fact]
	public void AnOutfitNotKeptIsReverted() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(0, "Explorer");
			m.storePanel.showDressed();
			Host.Frame();
			m.storePanel.backFromSubmenu();
			Host.Frame();
			Assert.Null(find<PopupDressed>());
			Assert.Null(find<PopupYesNo>());
			m.storePanel.showDressed();
			Host.Frame();
			click(find<PopupDressed>(), "Legs/Prev");
			Assert.NotNull(worn("ExplorerLegs"));
			m.storePanel.backFromSubmenu();
			click(find<PopupYesNo>(), "No");
			Assert.Null(worn("ExplorerLegs"));
			Assert.NotNull(worn("StreetLegs"));
			Assert.Null(find<PopupDressed>());
			Assert.Equal("", PlayerPrefs.GetString("clothParts"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// A skin in the store is tried on the room character; buying it pays, keeps it and saves the outfit; for a bought skin the
	// same button puts its last part on (saved by its part name) and then takes it off again; a location shown there is bought as well.
	[Fact]
	public void SkinsAreTriedOnBoughtAndWorn() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(200);
			m.storePanel.showSkins();
			Host.Frame();
			PopupStore pop = find<PopupStore>();
			Assert.Equal("Explorer", text(pop, "Title"));
			Assert.NotNull(worn("ExplorerJacket"));
			click(pop, "Buy");
			click(find<PopupYesNo>(), "Yes");
			Assert.True(DB.obj.boughtProductsHasId("Explorer"));
			Assert.Equal(50, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.Equal("DefaultHead,ExplorerHair,Goggles,,ExplorerLegs,ExplorerJacket,ExplorerShoes", PlayerPrefs.GetString("clothParts"));
			click(pop, "Buy");
			Assert.EndsWith(",ExplorerJacket,", PlayerPrefs.GetString("clothParts"));
			click(pop, "Buy");
			Assert.EndsWith(",ExplorerShoes", PlayerPrefs.GetString("clothParts"));
			DB.obj.getPlayerInfo().currentCrystalsCount = 100;
			pop.setProduct(Store.getProdById(Store.getInnerNonConsumableProducts(), "Pyramid"));
			click(pop, "Buy");
			click(find<PopupYesNo>(), "Yes");
			Assert.True(DB.obj.boughtProductsHasId("Pyramid"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	static readonly string[] bonuses = { "Life", "SlowMo", "Checkpoint" };

	static int stock(string id = null) {
		int n = 0;
		foreach(string b in bonuses) if(id == null || id == b) n += DB.obj.getBonusInfoIntegerValue(b);
		return n;
	}

	// The menu room's chest as the menu scene holds it, a medium prize locked behind its chain, with the DailyBonuses that shows it.
	static GameObject roomChest() {
		GameObject chest = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prizes/MediumPrize"));
		Prize prize = chest.GetComponentInChildren<Prize>();
		prize.locked = true;
		(prize.chain = new GameObject("Chain")).transform.SetParent(prize.transform);
		new GameObject("DailyBonuses").AddComponent<DailyBonuses>().prize = chest;
		return chest;
	}

	// The first menu of the day grants the daily bonus; the room's chest is locked with a three-hour timer kept in DB, unlocked here
	// for its grade in crystals; opening it grants every prize it shows and sets the next chest a day later.
	[Fact]
	public void TheDailyBonusAndTheRoomChest() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(5);
			GameObject chest = roomChest();
			Host.Run(1.5f);
			PopupPrize daily = find<PopupPrize>();
			Assert.Equal("Ежедневный бонус", text(daily, "Title"));
			Assert.Equal(1, stock());
			Assert.True(chest.activeSelf);
			click(daily, "One/Slot0");
			chest.transform.Find("Chest").SendMessage("OnMouseDown");
			Host.Frame();
			PopupPrize pop = find<PopupPrize>();
			Assert.Matches(@"^(2:59:5\d|3:00:00)$", text(pop, "Timer"));
			Assert.InRange((DB.obj.getUnlockDate(true) - DateTime.Now).TotalHours, 2.99, 3);
			Assert.Equal("2", text(pop, "ForCrystals/Count"));
			click(pop, "ForCrystals");
			Host.Run(0.5f);
			Assert.Equal(3, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.False(chest.transform.Find("Chest/Chain").gameObject.activeSelf);
			Assert.Equal("Сундук", text(pop, "Title"));
			int[] before = { stock("Life"), stock("SlowMo"), stock("Checkpoint"), 3 };
			click(pop, "Icon");
			Host.Run(2f);
			int shown = 0;
			foreach(string panel in new[] { "One", "Two", "Three" }) {
				if(!pop.transform.Find(panel).gameObject.activeSelf) continue;
				foreach(Transform slot in pop.transform.Find(panel)) {
					string id = slot.GetComponent<Image>().sprite.name;
					int n = slot.Find("Count").gameObject.activeSelf ? int.Parse(text(slot, "Count")) : 0;
					int i = Array.IndexOf(bonuses, id);
					shown++;
					if(id == "Crystal") before[3] += n;
					else if(i >= 0) before[i] += n;
					else Assert.True(DB.obj.boughtProductsHasId(id));
				}
			}
			Assert.InRange(shown, 1, 3);
			Assert.Equal(before, new[] { stock("Life"), stock("SlowMo"), stock("Checkpoint"), DB.obj.getPlayerInfo().currentCrystalsCount });
			Assert.Null(chest.transform.Find("Chest"));
			Assert.False(DB.obj.isMenuPrizeCreated());
			Assert.InRange((DB.obj.getPrizeCreateDate() - DateTime.Now).TotalHours, 23.9, 24);
			Assert.Equal(0, DB.obj.getUnlockDate(true).ToBinary());
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// A level's prize: the first time through level 1 the slow-mo prize lies at a spawn point; collected, the level end opens it,
	// which grants it and marks the level's prize collected. Later levels spawn their chest, a medium one opened as well, until theirs is collected.
	[Fact]
	public void LevelsSpawnPrizesThatTheLevelEndGrants() {
		Host.Reset();
		PrizeSpawn spawn = null;
		Transform point = null;
		for(int level = 1; level <= 2; level++)
			Host.scenes[level] = () => {
				Scenes.canvas();
				spawn = new GameObject("LevelEnd").AddComponent<PrizeSpawn>();
				point = new GameObject("Spawn").transform;
				point.position = new Vector3(4f, 2f, 0f);
				spawn.spawnPoints = new[] { point };
			};
		// The level's prize collected, the level end opens it.
		PopupPrize open() {
			spawn.prizeCallback();
			PopupPrize p = Popup.createPopup(PopupType.Prize, null, string.Empty, null) as PopupPrize;
			p.setPrize(spawn.getPrize());
			Host.Frame();
			click(p, "Icon");
			Host.Run(1f);
			return p;
		}
		Host.LoadLevel(1);
		Host.Frame();
		Assert.Equal(point.position, GameObject.Find("SlowMoPrize(Clone)").transform.position);
		PopupPrize pop = open();
		Assert.Equal(1, stock("SlowMo"));
		Assert.True(DB.obj.isPrizeCollectedForLevel(1));
		Assert.True(pop.transform.Find("Close").gameObject.activeSelf);
		DB.obj.setPrizeForLevel(2, "MediumPrize");
		Host.LoadLevel(2);
		Host.Frame();
		open();
		Assert.True(DB.obj.isPrizeCollectedForLevel(2));
		Host.LoadLevel(2);
		Host.Frame();
		Assert.Null(GameObject.Find("SimplePrize(Clone)") ?? GameObject.Find("MediumPrize(Clone)"));
		Assert.Empty(Host.exceptions);
	}

	// The store's ad button plays an ad (a second of unscaled time, while the menu's back is ignored), then two crystals fly to the
	// counter; its first tap ends the ad tutorial.
	[Fact]
	public void AnAdInTheStoreGivesTwoCrystals() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu();
			m.store();
			Host.Run(1f);
			m.storePanel.showBonuses();
			Host.Frame();
			ADSBtn ads = find<ADSBtn>();
			Assert.True(ads.tutorArrow.gameObject.activeSelf);
			ads.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Assert.True(ADSManager.inADS);
			m.stepBack();
			Assert.True(m.storePanel.inSubmenu);
			Host.Run(1.05f);
			Assert.False(ADSManager.inADS);
			Assert.True(ads.gameObject.activeSelf);
			Host.Run(1.5f);
			Assert.Equal(2, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.True(DB.getTutorDoneByType(TutorialType.ADS));
			Assert.Single(UnityEngine.Cloud.Analytics.UnityAnalytics.events.FindAll(e => e.name == "ADSViewed"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// The locked chest unlocks after a confirmed ad, or tells the player when no ad is ready; its crystal button can't be
	// pressed without the crystals; once its timer has run out in DB the chest is open without the popup.
	[Fact]
	public void TheChestUnlocksByAdOrByItsTimer() {
		GameServer server = Scenes.server();
		try {
			menu(1);
			DB.obj.setDailyCreateDate(DateTime.Now.AddHours(1));
			GameObject chest = roomChest();
			Host.Frame();
			Assert.Null(find<PopupPrize>());
			chest.transform.Find("Chest").SendMessage("OnMouseDown");
			Host.Frame();
			PopupPrize pop = find<PopupPrize>();
			Assert.False(pop.transform.Find("ForCrystals").GetComponent<UnityEngine.UI.Button>().interactable);
			AdService.isReady = false;
			click(pop, "ADS");
			Assert.Equal("Реклама сейчас недоступна. Попробуйте позже", text(find<PopupMassage>(), "Title"));
			click(find<PopupMassage>(), "Ok");
			AdService.isReady = true;
			click(pop, "ADS");
			click(find<PopupYesNo>(), "Yes");
			Host.Run(1.5f);
			Assert.False(chest.GetComponentInChildren<Prize>().locked);
			Assert.Equal("Сундук", text(pop, "Title"));

			menu(1);
			DB.obj.setDailyCreateDate(DateTime.Now.AddHours(1));
			DB.obj.menuPrizeCreated(true);
			DB.obj.setUnlockDate(DateTime.Now.AddSeconds(-1));
			chest = roomChest();
			Host.Frame();
			Assert.False(chest.GetComponentInChildren<Prize>().locked);
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}
}

// Tests of the store (J9), skins (J10), chests and the daily bonus (J12) and rewarded ads (J15).
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests {
	// The menu scene's objects these jobs use: the canvas tagged Menu with DB and Menu, the camera rig, the store panel and its box,
	// the crystal counter and the room character. Menu's own screens are issue 11's; here they are bare.
	static Menu menu(int crystals = 0, params string[] bought) {
		return menu(false, crystals, bought);
	}

	static Menu menu(bool keepData, int crystals, params string[] bought) {
		Menu m = null;
		Host.Reset(keepData);
		Host.Build(() => {
			Transform c = Scenes.canvas().transform;
			GameObject cam = new GameObject("Camera", typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.SetParent(new GameObject("Rig", typeof(MenuCamera)).transform);
			cam.transform.parent.GetComponent<MenuCamera>().viewPoints = new CameraPointWithName[0];
			m = c.gameObject.AddComponent<Menu>();
			m.menuBtns = new AnimatedButton[0];
			m.locations = new LocationSprites[0];
			m.box = ui<AnimatedButtonScale>("Box", c);
			m.GCBtn = ui<AnimatedButtonScale>("GC", c);
			m.backBtn = ui<Image>("Back", c).gameObject;
			m.levelNavBtns = new[] { ui<Image>("PrevPage", c).gameObject, ui<Image>("NextPage", c).gameObject };
			m.fadeScene = ui<Image>("Fade", c);
			m.achievTutorArrow = ui<AnimatedIcon>("AchievArrow", c);
			m.achievTutorArrow2 = ui<AnimatedIcon>("AchievArrow2", c);
			m.storePanel = ui<Store>("Store", c);
			StoreBox box = m.storePanel.box = ui<StoreBox>("StoreBox", m.storePanel.transform);
			box.gameObject.AddComponent<Animator>();
			box.gameObject.AddComponent<AnimatedButtonScale>();
			box.btns = new UnityEngine.UI.Button[0];
			box.subBtns = new AnimatedButton[0];
			box.tooltip = ui<AnimatedIcon>("Tooltip", c);
			box.storeTutorArrow = ui<AnimatedIcon>("StoreArrow", c);
			box.potionTutorArrow = ui<AnimatedIcon>("PotionArrow", c);
			((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Popup/CrystalCounter"))).transform.SetParent(c, false);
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
		foreach(string id in bought) DB.obj.addBoughtProduct(id);
		Host.Run(0.1f);
		return m;
	}

	static T ui<T>(string name, Transform parent) where T : Component {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static T find<T>() where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// Taps a button of a view, by its path from the view's root.
	static void click(Component view, string path) {
		view.transform.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.Frame();
	}

	static string text(Component view, string path) {
		return view.transform.Find(path).GetComponent<Text>().text;
	}

	// J9: in the store's bonuses the counter sets how many, the price follows, a confirmed purchase pays crystals and stocks the bonus,
	// and with too few crystals left the player is told so.
	[Fact]
	public void BonusesAreBoughtForCrystals() {
		GameServer server = Scenes.server();
		try {
			Menu m = menu(12);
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
			Assert.Equal(2, DB.obj.getPlayerInfo().currentCrystalsCount);
			Assert.Equal("2", text(m, "BonusIco/Count"));
			click(pop, "Buy");
			Assert.Equal("Не хватает кристаллов", text(find<PopupMassage>(), "Title"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// J9: the server's sale shows on the sale button with its countdown; its crystal shop offers the sale packs at their regular and sale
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

	// J9: short of crystals while the billing lists its packs, the store offers the smallest pack that covers the shortfall; a paid answer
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

	// J10: in the dressing room the arrows cycle each slot through the parts of the free and the bought skins on the room character;
	// leaving asks to keep the new outfit, which is saved and worn again on the next run.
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
			PlayerPrefs.Save();
			menu(true, 0);
			Assert.NotNull(worn("ExplorerJacket"));
			Assert.NotNull(worn("Head/Goggles"));
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}

	// J9/J10: a skin in the store is tried on the room character; buying it pays, keeps it and saves the outfit; for a bought skin the
	// same button puts its last part on (saved by its part name) and then takes it off again.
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
			Assert.Empty(Host.exceptions);
		}
		finally { server.stop(); }
	}
}

/*
 * Shows one store product and lets the player buy, wear or drop it. setProduct configures the view
 * by product type: outer products show real-money prices, discounts and a profit percentage; inner
 * consumables get a quantity counter and a bonus icon; inner non-consumables are previewed on
 * RoomPlayer. popupAction and the confirmation callback callbackBuyProduct carry out the purchase,
 * using buyCount from the counter. Start moves several controls outside the popup depending on
 * fromMenu, and closeMe puts them back or destroys them, so the two must stay matched.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class PopupStore : Popup {

	public Text title;
	public Text description;
	public Text price;
	public Text innerPrice;
	public IcoTextUI bonusIco;
	public LanguageString actionTxt;
	public Sprite bgSprite;
	public GameObject priceBG;
	public SalePrice salePrice;
	public Counter profit;
	public AnimatedIcon tutorArrow;
    public UpDownCounter bonusCounter;
    public Transform closeBtn;

	[HideInInspector]
	public bool fromMenu = true;

	Product prod;

	bool outer;

	int oldCrystalCount;
	int oldBonusCount;

	GameObject clothPart;

	Callback buyDelegate;

	ADSBtn adsBtn;

	int buyCount = 1;

	void Start () {

		GameObject bg = Popup.getBG();



		// fromMenu must be set before Start; it decides whether the menu or the in-game interface
		// hosts the moved controls.
		if (fromMenu) {

			CrystalCounter.obj.onTop();

			Menu menu = Menu.getMenu();

			// The background swap and the horizontal centering depend on whether the crystal shop
			// is open.
			if (bg != null && !Store.inCrystalShop) {
                Image img = bg.GetComponent<Image>();
				if (img != null)
					img.sprite = bgSprite;
			}

			if (Store.inCrystalShop) {
				RectTransform rect = this.gameObject.GetComponent<RectTransform>();

				Vector2 pos = rect.anchoredPosition;
				pos.x = 0;
				rect.anchoredPosition = pos;
			}

			menu.showLevelNavBtns();
			// The back and level buttons move under the menu with their world position kept, so
			// they stay where they were on screen.
			menu.backBtn.transform.SetParent(menu.transform, true);

			foreach (GameObject go in menu.levelNavBtns) {
				go.transform.SetParent(menu.transform, true);
			}

			// bonusIco leaves the popup here, so closeMe has to destroy it separately.
			bonusIco.transform.SetParent(menu.transform, false);

			if (Tutorial.inStoreTutor && Tutorial.tooltip != null) {
				Tutorial.tooltip.setText("storeTutorStep_2");
				Tutorial.tooltip.showIcon(true, false);
				tutorArrow.showIcon(false, false);
			}
		}
		else {
			UberMind.createCrystalCounter();

			bonusIco.transform.SetParent(Interface.obj.transform, false);

			RectTransform rect = this.gameObject.GetComponent<RectTransform>();
			Vector2 pos = rect.anchoredPosition;
			pos.x = 0;
			rect.anchoredPosition = pos;

			// The close button now lives under the interface, so closeMe destroys it explicitly.
			closeBtn.SetParent(Interface.obj.transform, false);
			closeBtn.gameObject.SetActive(true);
		}

		refreshCount();

		animatedShow();
	}

	void Update() {
	}

	public void setBuyDelegate(Callback del) {
		buyDelegate = del;
	}

	public void refreshCount() {
		// Nothing is refreshed until setProduct has set prod.
		if (prod != null) {
		
			if (DB.obj.getPlayerInfo().currentCrystalsCount != oldCrystalCount) {
				oldCrystalCount = DB.obj.getPlayerInfo().currentCrystalsCount;
			}

			if (prod.Type == ProductType.InnerConsumable && bonusIco != null) {
				int count = DB.obj.getBonusInfoIntegerValue(prod.ID);

				// The icon text is rewritten only when the stored bonus count has changed since
				// the last call.
				if (count != oldBonusCount && bonusIco.text != null) {
					bonusIco.setText(count.ToString());
					oldBonusCount = count;
				}
			}
		}
	}

	public void setProduct(Product _prod) {

		if (_prod.Type == ProductType.OuterConsumable)
			outer = true;
		else
			outer = false;

		// The ads button is created once per popup and reused across product changes; its callback
		// is addCrystal.
		if (adsBtn == null) {
			adsBtn = UberMind.instance.adsManager.getAdsBtn(addCrystal, null);
		}

		// Per-product state is reset so a previous skin part or quantity is not carried over.
		clothPart = null;
		buyCount = 1;

		prod = _prod;
		title.text = prod.Title;

		if (outer) {
			
			bool sale = false;


			Product p = prod;

			// Discount products are paired with their regular product; if getProdForDiscount
			// returns the same ID, the normal price is shown instead.
			if (prod.ID.StartsWith("discount")) {
				sale = true;
				
				p = Store.getProdForDiscount(prod);
				
				if (p.ID == prod.ID)
					sale = false;
				
			}

			OuterProduct outerP = prod as OuterProduct;

			
			// Each asterisk in the description is replaced by the product value in larger, colored
			// text.
			description.text = outerP.Description.Replace("*", "<size=50><color=#800000ff>" + outerP.ProductValue + "</color></size>");
			
			if (sale) {
				
				priceBG.SetActive(false);
				salePrice.gameObject.SetActive(true);
				
				// Character 160 is the non-breaking space and is replaced with a normal space; the
				// first price is the paired product's, the second the discount product's.
				salePrice.setPrices(p.Price.Replace(((char)160).ToString()," "),prod.Price.Replace(((char)160).ToString()," "));
				
			} else {
				
				priceBG.SetActive(true);
				salePrice.gameObject.SetActive(false);
				
				price.text = prod.Price.Replace(((char)160).ToString()," ");
				price.gameObject.SetActive(true);
				
				innerPrice.gameObject.SetActive(false);
				
			}

			OuterProduct op = Store.getLowerGradeProduct ();
			profit.gameObject.SetActive (false);
			// The profit badge stays hidden unless a lower-grade product exists, differs from this
			// one and both prices parse to non-zero.
			if (op != null) {
				if(op.ID != prod.ID) {
				OuterProduct current = prod as OuterProduct;

				float currentPrice = Store.convertPriceToFloat (current.RawPrice);
				float lowerGradePrice = Store.convertPriceToFloat (op.RawPrice);

				float valueFactor = outerP.ProductValue / op.ProductValue;

				if (currentPrice != 0 && lowerGradePrice != 0)
				{
					// Compares this price with buying the same value in lower-grade packs: a lower
					// grade of 100 units for 1.00 and this one of 500 units for 4.00 give
					// valueFactor 5 and floor(100 - 400 / 5) = 20 percent.
					int profitPercent = Mathf.FloorToInt(100 - currentPrice * 100 / (lowerGradePrice * valueFactor));


					profit.gameObject.SetActive(true);
					profit.setEnd("%");
					profit.setCount(profitPercent);

				}
			}
			}
		} else {
			description.text = prod.Description;
			innerPrice.text = prod.Price;
			innerPrice.gameObject.SetActive(true);
			price.gameObject.SetActive(false);

			if (_prod.Type == ProductType.InnerConsumable) {
				
				bonusIco.gameObject.SetActive(true);

                bonusCounter.gameObject.SetActive(true);
                // Both the up and the down callback go to bonusCountChange.
                bonusCounter.setDelegates(bonusCountChange, bonusCountChange);
                bonusCounter.setValue(1);

                bonusIco.setImg(Resources.Load<Sprite>("Bonuses/" + _prod.ID));
				
				bonusIco.setText(DB.obj.getBonusInfoIntegerValue(_prod.ID).ToString());

				if (fromMenu) {
                    StopCoroutine ("takeWaitCoroutine");
					// Restarting by name cancels a pending take, so a quick product switch shows
					// only the latest bonus.
					StartCoroutine("takeWaitCoroutine", _prod.ID);
				}
			} else {
				if (_prod.Type == ProductType.InnreNonConsumable) {
					InnerNonConsumableProduct p = prod as InnerNonConsumableProduct;
					PlayerClothController cc = RoomPlayer.obj.clothController;

					// Clears the previous preview before dressing the player.
					RoomPlayer.obj.dropClothParts ();

					if (p.Subtype == "skin") {

						for (int i = 0; i <p.Subid.Length ;i ++){

							// clothPart keeps only the last part returned, which popupAction later
							// uses to choose between get and drop.
							clothPart = RoomPlayer.obj.wearThisCloth (p.Subid [i]);
						}
						RoomPlayer.obj.clothController.wearDefaultHead ();
					}

					// Owned items hide the price and the action button.
					if (p.Bought) {
						priceBG.SetActive (false);
						actionTxt.transform.parent.gameObject.SetActive (false);
					} else {
						priceBG.SetActive (true);
						actionTxt.transform.parent.gameObject.SetActive (true);
					}
				}

				bonusIco.gameObject.SetActive(false);
			}
		}

        title.color = prod.Color;
	
	}

    private void bonusCountChange()
    {
        int count = bonusCounter.count;
        buyCount = count;

        int price = 0;
        // A price that does not parse as a whole number leaves price at 0 and the text unchanged;
        // otherwise it is multiplied, so 15 for 3 units shows 45.
        Int32.TryParse(prod.Price, out price);

        if (price > 0)
        {
            price *= count;
            innerPrice.text = price.ToString();
        }
    }

	IEnumerator takeWaitCoroutine(string _bonusName) {
		RoomPlayer.obj.putBonus();
		// Waits 0.6 seconds between putting away the held bonus and taking the new one.
		yield return new WaitForSeconds(0.6f);
		RoomPlayer.obj.takeBonus(_bonusName);
	}

	public void addCrystal(){
		// Restarting means several ad callbacks within 0.1 seconds produce a single effect.
		StopCoroutine("addCrystalDelay");
		StartCoroutine ("addCrystalDelay");
	}

	IEnumerator addCrystalDelay() {
		yield return new WaitForSeconds (0.1f);

		UberMind.instance.analytics.adsViewed(ADSType.AddCrystal.ToString());

		// Flies two crystals from the ads button to the counter.
		UICollectEffect.addCrystal(adsBtn.transform,CrystalCounter.obj.transform.parent, CollectEffectType.ADSCrystal, 2, 0.9f);

	}

	public void popupAction() {
		// canBuy is checked for the full quantity chosen on the counter.
		if (prod.canBuy(buyCount)) {
			if (prod.Type == ProductType.OuterConsumable ){
				Store.buyProduct(prod);
			} else {
				if (prod.Type == ProductType.InnreNonConsumable) {


					PlayerClothController cc = RoomPlayer.obj.clothController;

					string action = cc.getPopupActionName(clothPart, prod as InnerNonConsumableProduct);

					ClothPart clothp = clothPart != null ? clothPart.GetComponent<ClothPart>() : null;


					// For a non-consumable, "get" and "drop" only change what is worn and refresh
					// the view; any other action falls through to the purchase confirmation.
					switch (action) {
					case "get":
						cc.setClothPart(clothp.location, clothPart.name);
						resetProduct();
						return;
					case "drop":
						cc.dropClothPart(clothp.location);
						resetProduct();
						return;
					}
				}

				// On confirmation, callbackBuyProduct is called on this object with the product.
				PopupYesNo pop = (PopupYesNo)Popup.createPopup(PopupType.YesNo, gameObject, "callbackBuyProduct", new object[] { prod });
                pop.setTitle("confirmBuyProduct");
			}			
		} else {
			// When the player cannot afford it, a crystal top-up is offered only if iOS store
			// products and outer products are loaded; otherwise a not-enough-crystals popup
			// appears.
			if (IOSInAppPurchaseManager.instance.products.Count > 0 && Store.outerProducts != null) {
				prod.buyMoreCrystal(gameObject);
			}
			else  {
				Store.popupNotEnoughCrystals();


			}
		}


	}

	void resetProduct() {
		setProduct(prod);
	}

	public void callbackBuyProduct(object[] param) {
		Product p = param[0] as Product;

		if (p.Type == ProductType.OuterConsumable) {
			Store.buyProduct (p);
		} else {

			if (Tutorial.inStoreTutor) {

				tutorArrow.hideIcon();
				if (Tutorial.tooltip != null)
					Tutorial.tooltip.hideIcon();
			}

            // Buys the quantity chosen on the counter, then notifies buyDelegate.
            p.buyProduct (buyCount);

			if (buyDelegate != null)
				buyDelegate ();

			if (prod.Type == ProductType.InnerConsumable) {

				CollectEffectType ect = CollectEffectType.CrystalCrystal;
				EffetColorType cet = EffetColorType.Crystal;

				// Picks the collect effect by bonus ID; any other ID keeps the crystal effect.
				switch (prod.ID) {
				case "Life":
					ect = CollectEffectType.CrystalLife;
					break;
				
				case "SlowMo":
					ect = CollectEffectType.CrystalSlowMo;
					break;
					
				case "Checkpoint":
					ect = CollectEffectType.CrystalCheckpoint;
					break;
				}

                // The effect flies from the crystal counter to the bonus icon and receives
                // refreshCount as its callback.
                UICollectEffect ui = UICollectEffect.getUICollectEffect (ect, refreshCount);
                ui.show (CrystalCounter.obj.transform.parent, bonusIco.transform, 0.9f, EffetColorType.Crystal, 0);
			}

			// Saves the worn skin and rebuilds the view so the owned state hides the price.
			if (prod.Type == ProductType.InnreNonConsumable) {
				RoomPlayer.obj.saveSkin ();
				resetProduct ();
			}
		}
	}



	public void closeMe() {

		// The ads button was created outside the popup, so it is destroyed here.
		if (adsBtn != null) {
			Destroy(adsBtn.gameObject);
		}

		if (fromMenu) {
                // In the menu outside the crystal shop, the room player's preview clothes and held
                // bonus are reset.
                if (!Store.inCrystalShop) {
                    if (Tutorial.tooltip != null)
                        Tutorial.tooltip.hideIcon ();
                    RoomPlayer.obj.makeDefClothParts ();
                    RoomPlayer.obj.putBonus ();
                }
		}
		else {
			UberMind.destroyCrystalCounter();

			Destroy(closeBtn.gameObject);
		}

		// Start moved bonusIco out of the popup on both paths, so it is destroyed here.
		Destroy(bonusIco.gameObject);

		close();
	}


}

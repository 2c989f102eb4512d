/*
 * A collectible prize that can start locked behind a chain. While locked, it polls once per frame,
 * skips frames where a popup background exists, and unlocks once the stored unlock date has
 * passed. Collecting it plays a sound, an emotion and an icon, then invokes callback.
 * generatePrize turns a prize into a list of id/count rewards. TreasureInfo and StringIntData can
 * be set only through their constructors.
 */
using UnityEngine;
using System.Collections;

public class Prize : CollectedItem {

	public int prizeGrade = 1;
	public string title;
	public string description;
	public Sprite icon;
	public Sprite lockedIcon;
	public bool locked;
	public GameObject chain;
	public BonusType bonusType = BonusType.None;
	public int crystalCount;
	[Range(0f, 1f)]
	public float soundPitch = 1f;
	private System.DateTime unlockDate;
	public static int timeMultiplier = 3;
	public static int priceMultiplier = 1;
	
	void Start () {
		if(locked){
			StartCoroutine("checkForUnlock");
		}
	}
	
	private IEnumerator checkForUnlock(){
		while(locked){
			if(Popup.getBG() == null){
				unlockDate = DB.obj.getUnlockDate(false);
				// A date whose binary form is zero counts as no unlock date, so the prize stays
				// locked.
				if(unlockDate.ToBinary() != 0 && System.DateTime.Compare(System.DateTime.Now,unlockDate) >= 0){
					unlock();
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	public void unlock(){
		if(locked){
			locked = false;
			chain.SetActive(false);
		}
	}

	public override void collected (){
		SoundManager.obj.playAudio("Collect", ChannelType.Support, DB.obj.getOptionsInfo().soundVolume*.3f,null,soundPitch);
		Player.obj.playEmotion(PlayerEmotions.Relieve,100);
		Interface.obj.showTooltipIcon(icon);
		if(callback != null)
			callback(); 
	}

	private void OnMouseDown(){
		// The prize popup opens on click only in scene index 0 and only when no popup is pooled.
		if(Application.loadedLevel == 0 && Popup.countPopupInPool() == 0){
		PopupPrize _popup = Popup.createPopup(PopupType.Prize) as PopupPrize;
			_popup.setPrize(this);
		}
	}

	public static StringIntData[] generatePrize(Prize _prize){
		// crystalCount takes priority over bonusType; None and Magnet both fall through to the
		// random mix.
		if(_prize.crystalCount > 0){
			StringIntData[] correct = new StringIntData[1];
			correct[0] = new StringIntData("Crystal", _prize.crystalCount);
			return correct;
		}else if (_prize.bonusType != BonusType.None && _prize.bonusType != BonusType.Magnet){
			StringIntData[] correct = new StringIntData[1];
			correct[0] = new StringIntData(_prize.bonusType.ToString(),1);
			return correct;
		}else{
			int grade = _prize.prizeGrade;
			// Random.Range with ints excludes its maximum, so the result holds 1 to 3 entries.
			StringIntData[] result = new StringIntData[Random.Range(1,4)];
			Product[] fruitsArr = Store.getInnerConsumableProducts();
			System.Collections.Generic.List<Product> fruits = new System.Collections.Generic.List<Product>();
			foreach(Product curProd in fruitsArr){
				fruits.Add(curProd);
			}

			Product[] locationArr = Store.getInnerNonConsumableProducts();
			System.Collections.Generic.List<Product> locations = new System.Collections.Generic.List<Product>();
			foreach(InnerNonConsumableProduct curProd in locationArr){
				if(!DB.obj.boughtProductsHasId(curProd.ID) && curProd.Price != "0" && curProd.Subtype != "location"){
					locations.Add(curProd);
				}
			}

			float chance = 0.0f;
			int index = 0;
			chance = Random.Range(0f, 1f);

			// Grades other than 1, 2 or 3 leave every entry at its default value.
			for(int i = 0; i < result.Length; i++){
				if(grade == 1){
					// Grade 1 amounts shrink as entries grow: with 3 entries Range(1,2) always
					// gives 1, and with 1 entry the amount is 1 to 3.
					int coun = Random.Range(1, 5 - result.Length);
					if(i == 0){
						// Grade 1 leads with crystals 30% of the time and with a consumable
						// otherwise.
						if(chance <= 0.3f){
							result[i] = new StringIntData("Crystal",coun); //crystal in the front
						}else{
							index = Random.Range(0, fruits.Count);
							result[i] = new StringIntData(fruits[index].ID,coun);
							fruits.RemoveAt(index);
						}
					}
					// Each consumable pick is removed from the list, so no consumable repeats
					// within one reward.
					if(i != 0){
						index = Random.Range(0, fruits.Count);
						result[i] = new StringIntData(fruits[index].ID,coun);
						fruits.RemoveAt(index);
					}
				}else if(grade == 2){
					if(i == 0){
						// For grade 2, there is a 10% chance of an unbought, paid, non-location
						// product with count 0; otherwise the reward is 5 to 15 crystals.
						if(chance <= 0.1f && locations.Count > 0){
							index = Random.Range(0, locations.Count);
							result[i] = new StringIntData(locations[index].ID,0); //location
							locations.RemoveAt(index);
						}else{
							result[i] = new StringIntData("Crystal",Random.Range(5, 16));
						}
					}
					if(i != 0){
						index = Random.Range(0, fruits.Count);
						result[i] = new StringIntData(fruits[index].ID,Random.Range(3, 6));
						fruits.RemoveAt(index);
					}
				}else if(grade == 3){
					if(i == 0){
						// Grade 3 always leads with such a product when one remains, and with 10
						// to 30 crystals otherwise.
						if(locations.Count > 0){
							index = Random.Range(0, locations.Count);
							result[i] = new StringIntData(locations[index].ID,0); //location
							locations.RemoveAt(index);
						}else{
							result[i] = new StringIntData("Crystal",Random.Range(10, 31));
						}
					}
					if(i != 0){
						index = Random.Range(0, fruits.Count);
						result[i] = new StringIntData(fruits[index].ID,Random.Range(5, 11));
						fruits.RemoveAt(index);
					}
				}
			}
			
			return result;
		}
	}
}

public struct TreasureInfo{
	public TreasureInfo(string _name, string _location, int _timestamp){
		name = _name;
		location = _location;
		timestamp = _timestamp;
	}

	public int timestamp{get; private set;}
	public string name{get; private set;}
	public string location{get; private set;}
}

public struct StringIntData{
	public StringIntData(string strValue, int intValue){
		IntegerData = intValue;
		StringData = strValue;
	}
	
	public int IntegerData{get; private set;}
	public string StringData{get; private set;}
}

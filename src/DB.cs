using System.Linq;
using System.Linq.Expressions;
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

// прототип любого DB объекта
public class DBPropertyObj
{
}

// сюда войдет всё, что касается призовой системы
public class DB : MonoBehaviour
{    
	private PlayerInfo playerInfo;
	private BonusInfo bonusInfo;	
	private OptionsInfo optionsInfo;
	private List<string> boughtProducts;
	private DateTime prizeUnlockDate;
	private string prefix = "cl";
	private static List<int> videoWatched; // просмотренные видосы
	private static string dateFormat = "O";

	private static DB iAm;

	/// <summary>
	/// The stored info objects are loaded here, so any access through DB.obj before Awake finds
	/// them null.
	/// </summary>
	void Awake()
	{
		GlobalVariables.popupCreated = 0;
		playerInfo = getPlayerInfoFromBase();
		bonusInfo = getBonusInfoFromBase();
		optionsInfo = getOptionsInfoFromBase();
		boughtProducts = getBoughtProductsFromBase();
		// An empty stored name falls back to "Player". Only the copy in memory changes until the
		// next save.
		if (playerInfo.name.Length == 0)
		{
			playerInfo.name = "Player";
		}
		// The unlock date is cached here; later calls without fromBase return this cached copy.
		prizeUnlockDate = getUnlockDate( true );
	}
	
	// получаем купленные продукты
	private List<string> getBoughtProductsFromBase()
	{
		List<string> boughtPr = new List<string>();
		string boughtString = PlayerPrefs.GetString("boughtProducts");
		// Without this check, splitting an empty string would yield one empty product id.
		if (boughtString.Length == 0)
		{
			return boughtPr;
		}
		
		// Product ids are stored comma-joined, so an id that contains a comma would be split when
		// read back.
		string[] strArr = boughtString.Split(',');
		foreach (string s in strArr)
		{
			boughtPr.Add(s);
		}
		return boughtPr;
	}
	
	// сброс ДБ
	public void dropDB()
	{
		// dropPlayerInfo saves a fresh PlayerInfo first, and then DeleteAll wipes every key,
		// including the ones it just wrote.
		obj.dropPlayerInfo(true);
		PlayerPrefs.DeleteAll();
	}
	
	// проверка, что продукт куплен
	public bool boughtProductsHasId(string _id)
	{
		return boughtProducts.Contains(_id);
	}
	
	// добавляем куплены продукт
	public void addBoughtProduct(string _id)
	{
		// Duplicates are ignored, so the saved list holds each id at most once.
		if (boughtProducts.Contains(_id))
		{
			return;
		}
		boughtProducts.Add(_id);
		saveBoughtProducts();
	}
	
	// задаем название приза для уровня
	public void setPrizeForLevel( int _systemIndex, string prizeName)
	{
		PlayerPrefs.SetString("prize_" + _systemIndex.ToString(), prizeName);
	}
	
	// запрашиваем назвагие приза для уровня
	public string getPrizeForLevel( int _systemIndex )
	{
		return PlayerPrefs.GetString("prize_" + _systemIndex.ToString(), "none");
	}
	
	// задаем url бандла
	public void setBundleURL( string _url )
	{
		// Reads and writes use this same key, so it must stay as it is or a stored URL will no
		// longer be found.
		PlayerPrefs.SetString("undleURL", _url);
	}
	
	// запрашиваем url бандла
	public string getBundleURL()
	{
		return PlayerPrefs.GetString("undleURL", GlobalVariables.assetBundleURL);
	}
	
	// задаем версию бандла 
	public void setBundleVersion( int _version )
	{
		PlayerPrefs.SetInt("BundleVersion", _version);
	}
	

	
	public int getBundleVersion()
	{
        return PlayerPrefs.GetInt("BundleVersion", GlobalVariables.bundleVersion);
	}

	// обнуление призового значения для уровня
	public void erasePrizeForLevel( int _systemIndex )
	{
		// The prize is set to an empty string, not deleted, so getPrizeForLevel then returns empty
		// rather than "none".
		setPrizeForLevel(_systemIndex, string.Empty);
	}

	// сохраняем список купленных продуктов
	private void saveBoughtProducts()
	{
		string prBought = string.Join(",",boughtProducts.ToArray());
		PlayerPrefs.SetString("boughtProducts", prBought);
	}
	
	// запись инфы о выбранных частях экипировки
	public void saveClothParts( string info )
	{
		PlayerPrefs.SetString("clothParts", info);
	}
	
	// запрашиваем параметры прикинутого персонажа
	public string getClothPartsString()
	{
		return PlayerPrefs.GetString("clothParts");
	}

	// запоминаем последний пришедший пуш
	public void setLastPush(string pushInfo)
	{
		PlayerPrefs.SetString("lastPush", pushInfo);
	}

	// запрашиваем последний пришедший пуш
	public string getLastPush()
	{
		return PlayerPrefs.GetString("lastPush");
	}

	// запрашиваем последний пройденный уровень по системе
	public int getLastCompletedLevel()
	{
		return PlayerPrefs.GetInt("lastCompletedLevel");
	}

    public static void setQualityLevel(int _quality)
    {
        // Values below 1 are stored as 1, because getQualityLevel treats 0 as unset.
        if (_quality < 1)
        {
            _quality = 1;
        }
        PlayerPrefs.SetInt("QualityLevel", _quality);
    }

    public static int getQualityLevel()
    {
        int quality = PlayerPrefs.GetInt("QualityLevel");
        if (quality > 0)
        {
            return quality;
        }
        // Falls back to the global default when nothing above 0 has been stored.
        return GlobalVariables.quality;
    }
	
	// выставляем последний пройденный уровень
	public void setLastCompletedLevel( int _index )
	{
		int indexSaved = getLastCompletedLevel();
		// The stored level only ever increases; a lower or equal index is ignored.
		if (_index > indexSaved)
		{
			PlayerPrefs.SetInt("lastCompletedLevel", _index);
		}
	}

	// сбрасываем PlayerInfo
	public void dropPlayerInfo( bool withBonuses = true )
	{
		playerInfo = new PlayerInfo();
		savePlayerInfo();

		AchievementsManager.resetAchievements();

		if (withBonuses)
		{
			dropBonusInfo();
		}
	}

	// сбрасываем BonusInfo
	public void dropBonusInfo()
	{
		bonusInfo = new BonusInfo();
		saveBonusInfo();
	}

	
	// сбрасываем информацию по уровню
	public void dropLevelInfo(int locationIndex, int levelIndex)
	{
		LevelInfo li = new LevelInfo();
		saveLevelInfo( locationIndex, levelIndex, li );
	}


	// сохраняем LevelInfo
	public void saveLevelInfo(int locationIndex, int levelIndex, LevelInfo info)
	{
		PlayerPrefs.SetString(getLevelKeyString(locationIndex, levelIndex), info.serialize());
	}
	
	// запрашиваем LevelInfo
	public LevelInfo getLevelInfo(int locationIndex, int levelIndex)
	{
		string strValue =  PlayerPrefs.GetString(getLevelKeyString(locationIndex, levelIndex));
		LevelInfo li;
		if (strValue.Length > 0)
		{
			li = new LevelInfo(strValue);
		}
		else
		{
			li = new LevelInfo();
		}
		return li;
	}
	
	// выставляем для уровня с определенным индексом, что юзера видос посмотрел (в любой системе)
	public void adsWatchedForLevel( int _index )
	{
		PlayerPrefs.SetInt("adsWatched_" + _index, 1);
	}
	
	// запрашиваем для уровня с определенным индексом, что юзера видос посмотрел (в любой системе)
	public bool isAdsWatchedForLevel( int _index )
	{
		return (PlayerPrefs.GetInt("adsWatched_" + _index) == 1);
	}
	
	// задаем device токен для пуш нотификаиций
	public void setDeviceToken( string _token )
	{
		PlayerPrefs.SetString("DeviceToken", _token);
	}
	
	// запрашиваем device токен для пуш нотификаиций
	public string getDeviceToken()
	{
		return PlayerPrefs.GetString("DeviceToken");
	}
	
	// задаем девайс id, если id не пустое не пытаемся его перезаписать
	public void setDeviceId( string deviceID )
	{
		// An empty id is ignored, so a stored id is never overwritten with an empty one.
		if (deviceID.Length > 0)
		{
            PlayerPrefs.SetString("DeviceID", deviceID);
		}
	}

	// задаем фб профиль юзера
	public void setFBProfile( string _profile )
	{
		PlayerPrefs.SetString("fbProfile", _profile);
	}

	// запрашиваем фб профиль юзера
	public string getFBProfile( )
	{
		return PlayerPrefs.GetString("fbProfile");
	}

	// запрашиваем юник ID девайса
	public string getDeviceId()
	{
		return PlayerPrefs.GetString("DeviceID");
	}
	
	// задаем ID пллера с бэкэнда
	public void setPlayerId(int playerID)
	{
		PlayerPrefs.SetInt("PlayerID", playerID);
	}
	
	// запрашиваем ID пллера с бэкэнда
	public int getPlayerId()
	{
		// -1 если игрок не создан
		return PlayerPrefs.GetInt("PlayerID", -1); 
	}
	
	// сохраняем статус запуска ачивки
	public void saveAchievemntStat(string achID, int _stat)
	{
		PlayerPrefs.SetInt("Ach_" + achID + "_status", _stat);
	}
	
	// запрашиваем статус запуска ачивки
	public int getAchievementStat(string achID)
	{
		return PlayerPrefs.GetInt("Ach_" + achID + "_status");
	}
	
	// запрашиваем инфу по плееру
	public PlayerInfo getPlayerInfo()
	{
		return playerInfo;
	}
	
	// запрашиваем кол-во того или иного бонуса по названию поля
	public int getBonusInfoIntegerValue(string fieldName)
	{
		// Looks a public field up by name; an unknown name returns 0 and a negative stored count
		// is reported as 0.
		Type t = bonusInfo.GetType();
		FieldInfo[] fields = t.GetFields();
		foreach (FieldInfo fi in fields)
		{
			if (fi.Name == fieldName)
			{
				// Unboxing with the (int) cast throws if the named field is not an int.
				int count = (int)fi.GetValue(bonusInfo);
				if (count < 0)
				{
					return 0;
				}
				return count;
			}
		}

		return 0; // если не того типа 
	}

	// выставляем кол-во того или иного бонуса по названию поля
	public void setBonusInfoValue(string fieldName, int _val)
	{
		Type t = bonusInfo.GetType();
		FieldInfo[] fields = t.GetFields();
		foreach (FieldInfo fi in fields)
		{
			if (fi.Name == fieldName)
			{
				// A value of the wrong type for the field makes SetValue throw. The change stays
				// in memory until saveBonusInfo runs.
				fi.SetValue(bonusInfo, _val);
			}
		}
	}

	// запрашиваем целое значение поля информации по плееру по названию поля
	public int getPlayerInfoIntegerValue(string fieldName)
	{
		Type t = playerInfo.GetType();
		FieldInfo[] fields = t.GetFields();
		foreach (FieldInfo fi in fields)
		{
			TypeCode typeCode = Type.GetTypeCode(fi.FieldType);
			if (fi.Name == fieldName)
			{
				// Float fields are truncated toward zero, so 2.9 becomes 2. Strings that cannot be
				// parsed give 0.
				if (typeCode == TypeCode.Single)
				{
					float floatValue = (float)fi.GetValue(playerInfo);
					return (int)floatValue;
				}
				else if (typeCode == TypeCode.String)
				{
					string stringValue = (string)fi.GetValue(playerInfo);
					int ret = 0;
					int.TryParse(stringValue, out ret);
					return ret;
				}
				return (int)fi.GetValue(playerInfo);
			}
		}
		return 0; // если не того типа 
	}

	// запрашиваем информацию по бонусам
	public BonusInfo getBonusInfo()
	{
		return bonusInfo;
	}
	
	// запрашиваем информацию по настройкам опций
	public OptionsInfo getOptionsInfo()
	{
		return optionsInfo;
	}
	
	// сохранение данных по бонусам
	public void saveBonusInfo()
	{
		if (bonusInfo == null)
		{
			return;
		}
		Type t = bonusInfo.GetType();
		FieldInfo[] fields = t.GetFields();
		foreach (FieldInfo fi in fields)
		{
			saveProperty(fi, bonusInfo);
		}
	}
	
	// сохранение данных по настройкам
	public void saveOptionsInfo()
	{
		if (optionsInfo == null)
		{
			return;
		}
		Type t = optionsInfo.GetType();
		FieldInfo[] fields = t.GetFields();
		foreach (FieldInfo fi in fields)
		{
			saveProperty(fi, optionsInfo);
		}
	}
	
	// отмечаем, что бандл установлен
	public void bundleLoaded(BundleName _name)
	{
		PlayerPrefs.SetInt("bundle" + _name.ToString(), 1);
	}
	
	// установлен ли бандл
	public bool isBundleLoaded(BundleName _name)
	{
		return (PlayerPrefs.GetInt("bundle" + _name.ToString()) == 1);
	}
	
	// удаление бандлов
	public void deleteBundles()
	{
		// Clears only these two bundle flags; they must stay in line with the BundleName values
		// that isBundleLoaded checks.
		PlayerPrefs.SetInt("bundlePyramid", 0);
		PlayerPrefs.SetInt("bundleFactory", 0);
	}

    // запоминаем дату по ключу
    public void setDate(DateTime _date, string _key)
    {
        PlayerPrefs.SetString(_key, convertDate(_date));
    }

	// запрашиваем дату по ключу
	public DateTime getDate(string _key)
	{
        string dateStr = PlayerPrefs.GetString(_key);
        // A missing key returns default(DateTime), not an error.
        if (dateStr.Length == 0)
        {
            return new DateTime();
        }
        else
        {
            return convertDate(dateStr);
        }
	}    

	// отмечаем, что юзер залогинился в фб
	public void setFacebookLogin( bool mark = true )
	{
		PlayerPrefs.SetInt("facebookLogin", (mark ? 1 : 0));
	}
	
	// запрашиваем, что юзер залогинился в фб
	public bool isFacebookLogin()
	{
		int res = PlayerPrefs.GetInt("facebookLogin");
		return (res == 1 ? true : false);
	}


	// отмечаем, что юзер получил приз
	public void setPrizeCollectedForLevel( int _index, bool mark = true )
	{
		PlayerPrefs.SetInt("prizeCollectedInLevel_" + _index, (mark ? 1 : 0));
	}
	
	// запрашиваем, что юзер получил приз
	public bool isPrizeCollectedForLevel( int _index )
	{
		int res = PlayerPrefs.GetInt("prizeCollectedInLevel_" + _index);
		return (res == 1 ? true : false);
	}
	
	// отмечаем какой тир действителен
	public void setDiscountTier( int _tier)
	{
		PlayerPrefs.SetInt("discountTier", _tier);
	}

	// запрашиваем какой тир действителен
	public int getDiscountTier()
	{
		// A missing key returns 0, which is also the value CheckSale treats as no discount.
		int res = PlayerPrefs.GetInt("discountTier", 0); // 0 если скидки не было никогда
		return res;
	}
	
	// отмечаем дату окончания действия скидки
	public void setDiscountExpireDate( DateTime _date)
	{
        setDate(_date, "discountExpireDate");
	}
	
	// запрашиваем дату окончания действия скидки
	public DateTime getDiscountExpireDate()
	{
        return getDate("discountExpireDate");
	}
	
	// сохраняем дату создания дейлика
	public void setDailyCreateDate( DateTime _date )
	{
		setDate(_date, "dailyCreateDate");
	}
	
	// запрашиваем дату создания дейлика
	public DateTime getDailyCreateDate()
	{
		return getDate("dailyCreateDate");
	}
	
	// сохраняем дату создания приза
	public void setPrizeCreateDate( DateTime _date )
	{
       	setDate(_date, "prizeCreateDate");
	}
	
	// запрашиваем дату создания приза
	public DateTime getPrizeCreateDate()
	{
		return getDate("prizeCreateDate");
	}

	// задаем статус созданности приза на главной
	public void menuPrizeCreated(bool created)
	{
		PlayerPrefs.SetInt("menuPrizeCreated", (created ? 1 : 0));
	}

	// запрашиваем статус созданности приза на главной
	public bool isMenuPrizeCreated()
	{
		return (PlayerPrefs.GetInt("menuPrizeCreated", 0) == 1);
	}	

	// задаем дату открытия лока на призе
	public void setUnlockDate( DateTime _date)
	{
		prizeUnlockDate = _date;
		PlayerPrefs.SetString("unlockDate", convertDate(_date));
	}
	
	// запрашиваем дату открытия лока на призе
	public DateTime getUnlockDate( bool fromBase = false )
	{
		if (!fromBase)
		{
			return prizeUnlockDate;
		}

		string dateStr = PlayerPrefs.GetString("unlockDate");
		if (dateStr.Length == 0)
		{
			return new DateTime();
		}

		return convertDate(dateStr);
	}
	
	// получаем информацию по сделанным бонусам
	private BonusInfo getBonusInfoFromBase()
	{
		BonusInfo bi = new BonusInfo();
		Type t = bi.GetType();	
		// Reflection writes each public field straight from PlayerPrefs, keyed by the field name.
		// The assignment back into the array changes nothing.
		for (int i = 0; i < t.GetFields().Length; i++)
		{
			t.GetFields()[i] = getPropertyValue(t.GetFields()[i], bi);
		}

		return bi;
	}
	
	// получаем информацию по настройкам
	private OptionsInfo getOptionsInfoFromBase()
	{
		OptionsInfo options = new OptionsInfo();
		Type t = options.GetType();	
		
		// проверяем по громкости музыки, сохранялись ли настройки
		float savedMusicVolume = PlayerPrefs.GetFloat("musicVolume", -1);
		// musicVolume is used as a marker: the -1 default means options were never saved, so the
		// field defaults and globals are kept.
		if (savedMusicVolume > -1)
		{
			// они есть
			for (int i = 0; i < t.GetFields().Length; i++)
			{
				t.GetFields()[i] = getPropertyValue(t.GetFields()[i], options);
			}
			GlobalVariables.musicVolume = options.musicVolume; // громкость музыки
			GlobalVariables.soundVolume = options.soundVolume; // громкость звука
		}
		else
		{
			// On first run the globals overwrite the class defaults of 0.7 and 1.0.
			options.musicVolume = GlobalVariables.musicVolume;
			options.soundVolume = GlobalVariables.soundVolume;
		}
		
		return options;
	}
	
	
	// автосохранение по playerInfo
	public void savePlayerInfo(bool withBonuses = true)
	{
		Type t = playerInfo.GetType();
		FieldInfo[] fields = t.GetFields();
		foreach (FieldInfo fi in fields)
		{
			saveProperty(fi, playerInfo);
		}
		if (withBonuses)
		{
			saveBonusInfo();
		}
	}
	
	// сохранение свойства
	private void saveProperty(FieldInfo fi, DBPropertyObj _obj, string namePrefix = "")
	{
		// A null string field makes PlayerPrefs.SetString throw.
		TypeCode typeCode = Type.GetTypeCode(fi.FieldType);
		switch (typeCode)
		{
			case TypeCode.String:
				PlayerPrefs.SetString(namePrefix + fi.Name, (string)fi.GetValue(_obj));
				break;
			case TypeCode.Int32:
				PlayerPrefs.SetInt(namePrefix + fi.Name, (int)fi.GetValue(_obj));
				break;
			case TypeCode.Single:
				PlayerPrefs.SetFloat(namePrefix + fi.Name, (float)fi.GetValue(_obj));
				break;
		}
	}
	
	// получение свойства
	private FieldInfo getPropertyValue(FieldInfo fi, DBPropertyObj _obj, string namePrefix = "")
	{
		TypeCode typeCode = Type.GetTypeCode(fi.FieldType);
		switch (typeCode)
		{
			case TypeCode.String:
				fi.SetValue(_obj, PlayerPrefs.GetString(namePrefix + fi.Name));
				break;
			case TypeCode.Int32:
				fi.SetValue(_obj, PlayerPrefs.GetInt(namePrefix + fi.Name));
				break;
			case TypeCode.Single:
				fi.SetValue(_obj, PlayerPrefs.GetFloat(namePrefix + fi.Name));
				break;
		}
		return fi;
	}
	
	// запрашиваем инфу по плееру
	private PlayerInfo getPlayerInfoFromBase()
	{
		PlayerInfo pl = new PlayerInfo();
		Type t = pl.GetType();	
		for (int i = 0; i < t.GetFields().Length; i++)
		{
			t.GetFields()[i] = getPropertyValue(t.GetFields()[i], pl);
		}
		return pl;
	}
	
	
	// запрашиваем ключ PlayerPrefs для LevelsInfo
	private string getLevelKeyString(int locationIndex, int levelIndex)
	{
		// With the "cl" prefix, location 2 and level 5 give the key "clLev_2_5".
		return prefix + "Lev_" + locationIndex + "_" + levelIndex;
	}

	// отмечаем обучение по типу как сделанное
	public static void setTutorDoneByType(TutorialType _type)
	{
		PlayerPrefs.SetInt("tutor_" + _type.ToString(), 1);
	}
	
	// запрашиваем сделанное обучение по типу
	public static bool getTutorDoneByType(TutorialType _type)
	{
		int res = PlayerPrefs.GetInt("tutor_" + _type.ToString());
		return (res == 1 ? true : false);
	}	

	// конвертация из стринга в дату
	public static DateTime convertDate(string _dateString)
	{
		// Format "O" is the round-trip ISO form; any other stored format makes ParseExact throw.
		return DateTime.ParseExact(_dateString, dateFormat, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	// конвертация из даты в стринг
	public static string convertDate(DateTime _date)
	{
		return _date.ToString(dateFormat);
	}
	
	// запрашиваем юзер смотрел видос или нет
	public static bool isVideoWatched(int _index)
	{
		// The watched list lives only in memory and is empty again after a restart.
		if (videoWatched == null)
		{
			return false;	
		}
		else
		{
			if (videoWatched.Contains(_index))
			{
				return true;
			}
		}
		return false;
	}
	
	// добавляем информацию, что юзер видос смотрел
	public static void addVideoWatched(int _index)
	{
		if (videoWatched == null)
		{
			videoWatched = new List<int>();
		}
		
		if (videoWatched.Contains(_index))
		{
			return;
		}
		videoWatched.Add(_index);
	}

	// запрашиваем кол-во пройденных уровней
	public static int getLevelCompletedCount()
	{
		return PlayerPrefs.GetInt("levelCompleted");
	}

	
	// экземпляр компонентика
	public static DB obj
	{
		get
		{
			// Found lazily through the object tagged "Menu"; it returns null if there is no such
			// object or component.
			if (iAm == null)
			{
				var m = GameObject.FindGameObjectWithTag("Menu");
				if (m != null)
				{
					iAm = GameObject.FindGameObjectWithTag("Menu").GetComponent<DB>();
				}
			}
			return iAm;
		}
	}
}
public class BonusInfo : DBPropertyObj
{
	public int Life;
	public int Checkpoint;
	public int SlowMo;
}

public class OptionsInfo : DBPropertyObj
{
	public float musicVolume = 0.7f; // громкость музыки
	public float soundVolume = 1.0f; // громкость звука
}


// кладоискательская инфа
public class Treasure
{
	public string name;
	public int location;
	public int level;
	public int created;
	public int expired;
	public int unlockStart;
	public int locked;
	public int informed;
	public int found; // отмечаем что сокровище найдено и юзеру пофигу на него, чтобы «залоченная» профа не вываливала его

	public Treasure()
	{
		dropVars();
	}
	
	/// <summary>
	/// Fields are separated by '|', and missing or unparsable fields keep the values from dropVars.
	/// A name that contains '|' shifts every later field.
	/// </summary>
	public Treasure(string serializedString)
	{
		dropVars();
		string[] stringArray = serializedString.Split('|');
		
		if (stringArray.Length > 0)
		{
			name = stringArray[0];
		}
		if (stringArray.Length > 1)
		{
			int.TryParse(stringArray[1], out location);
		}
		if (stringArray.Length > 2)
		{
			int.TryParse(stringArray[2], out level);
		}
		if (stringArray.Length > 3)
		{
			int.TryParse(stringArray[3], out created);
		}
		if (stringArray.Length > 4)
		{
			int.TryParse(stringArray[4], out expired);
		}
		if (stringArray.Length > 5)
		{
			int.TryParse(stringArray[5], out unlockStart);
		}
		if (stringArray.Length > 6)
		{
			int.TryParse(stringArray[6], out locked);
		}
		if (stringArray.Length > 7)
		{
			int.TryParse(stringArray[7], out informed);
		}
		if (stringArray.Length > 8)
		{
			int.TryParse(stringArray[8], out found);
		}
	}
	

	public string serialize ()
	{
		// The field order must match the parsing constructor.
		return name + "|" + location + "|" + level + "|" + created + "|" + expired + "|" + unlockStart + "|" + locked + "|" + informed + "|" + found;
	}
	
	// сбрасываем информацию
	private void dropVars ()
	{
		name = string.Empty;
		location = 0;
		level = 0;
		created = 0;
		expired = 0;
		unlockStart = 0;
		locked = 0;
		informed = 0;
		found = 0;
	}
}


// информация по уровню
public class LevelInfo
{
	public float time; // время прохождения
	public int buttons; // кол-во рычагов
	public int stars; // кол-во звезд
	public int lifeUsed; // кол-во использований жизни
	public int slowMoUsed; // кол-во использований замедления
	public int checkpointUsed; // кол-во использований чекпоинтов
	public string artefact; // имя артефакта
	public int score; // очки за прохождение

	public LevelInfo()
	{
		dropVars();
	}
	
	/// <summary>
	/// The order differs from the declarations: artefact is the sixth field, and checkpointUsed
	/// comes last so older records without it still load.
	/// </summary>
	public LevelInfo(string serializedString)
	{
		dropVars();
		string[] stringArray = serializedString.Split('|');
		
		if (stringArray.Length > 0)
		{
			// Parsing uses the current culture, as does the concatenation in serialize, so a
			// stored time only reads back correctly under the same culture settings.
			float.TryParse(stringArray[0], out time);
		}
		if (stringArray.Length > 1)
		{
			int.TryParse(stringArray[1], out buttons);
		}
		if (stringArray.Length > 2)
		{
			int.TryParse(stringArray[2], out stars);
		}
		if (stringArray.Length > 3)
		{
			int.TryParse(stringArray[3], out lifeUsed);
		}
		if (stringArray.Length > 4)
		{
			int.TryParse(stringArray[4], out slowMoUsed);
		}
		if (stringArray.Length > 5)
		{
			artefact = stringArray[5];
		}
		if (stringArray.Length > 6)
		{
			int.TryParse(stringArray[6], out score);
		}
		if (stringArray.Length > 7)
		{
			int.TryParse(stringArray[7], out checkpointUsed);
		}
	}
	
	
	public string serialize ()
	{
		// An artefact name that contains '|' would break parsing.
		return time + "|" + buttons + "|" + stars + "|" + lifeUsed + "|" + slowMoUsed + "|" + artefact + "|" + score + "|" + checkpointUsed;
	}
	
	// сбрасываем информацию
	private void dropVars ()
	{
		time = 0;
		buttons = 0;
		stars = 0;
		lifeUsed = 0;
		slowMoUsed = 0;
		checkpointUsed = 0;
		artefact = string.Empty;
		score = 0;
	}
}

/*
 * Loads achievement definitions from the Achievements XML resource and turns each node into an
 * Achievement whose progress tracks an integer player property read through DB.
 * registerAchievements must run before getAchievemnts, which reads the cached document and then
 * sets it back to null. Each instance restores its completed and collected state from DB in the
 * constructor, then reads its current count. Every count assignment recomputes progress, and the
 * first time progress reaches 100 the achievement queues itself for a popup on the manager,
 * triggers a recount of uncollected achievements and saves its new state.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Class with a base of the Achievement Example
/// </summary>
/// 

public enum AchievementStat { None = 0, UnCollected = 1, Collected = 2 };

public class Achievement
{
	

	/// <summary>
	/// Achievemen id specified at the GPGS
	/// </summary>
	public string id;

    /// <summary>
    /// Key of the integer player property that the count is read from; it is also used to build the
    /// title and description keys.
    /// </summary>
    public string basedOnProperty;

    public string title;
    public string description;

    public string preDescription;

    public Sprite img;

    public Color color;
	/// <summary>
	/// Value to achieve
	/// </summary>
	public int needCount;
    public int bonus;
    public float progress;

    public bool completed;
    public bool collected;

	/// <summary>
	/// Holds the parsed document between registerAchievements and getAchievemnts, and is set back
	/// to null once the achievements are built.
	/// </summary>
	public static XmlDocument achXML = null;


    public Achievement(string _id, string _basedOnProperty, int _needCount, int _bonus)
    {
        this.id = _id;
        this.basedOnProperty = _basedOnProperty;
       
        this.needCount = _needCount;
        this.progress = 0;
        this.bonus = _bonus;

        // State is restored before the count is read, so an already completed achievement does not
        // queue another popup when refreshCurCount pushes progress past 100.
        setStat(DB.obj.getAchievementStat(this.id));
        refreshCurCount();
    }

    private int count;
    /// <summary>
    /// Every assignment, including the constructor's, reruns calculateProgress, so setting the same
    /// value again still checks for completion.
    /// </summary>
    public int currentCount
    {
        get { return count; }
        set
        {
            count = value;
            calculateProgress();
        }
    }

    /// <summary>
    /// Completed but not collected gives UnCollected, completed and collected gives Collected, and
    /// anything else gives None.
    /// </summary>
    public int getStat()
    {
        int returnVal = (int)AchievementStat.None;

        if (completed && !collected)
            returnVal = (int)AchievementStat.UnCollected;
        else if (completed && collected)
            returnVal = (int)AchievementStat.Collected;

        return returnVal;     
    }

    /// <summary>
    /// Any value other than UnCollected or Collected leaves the flags as they are, so None does not
    /// clear a completed state.
    /// </summary>
    public void setStat(int achStat)
    {
         if (achStat == (int)AchievementStat.UnCollected)
         {
             completed = true;
             collected = false;
         }
         else if (achStat == (int)AchievementStat.Collected)
         {
             completed = true;
             collected = true;
         }
    }

    public void refreshCurCount()
    {
        currentCount = DB.obj.getPlayerInfoIntegerValue(basedOnProperty);
    }

    private void calculateProgress()
    {
        // Progress is a percentage: a count of 15 with needCount 20 gives 75.
        this.progress = ((float)count / needCount) * 100f;
        if (progress >= 100 && !completed)
        {
            UberMind.instance.achievementsManager.achievPopupQueue.Add(this);
            completed = true;
            collected = false;
            UberMind.instance.achievementsManager.calculateAvaliableAchievCount();
            DB.obj.saveAchievemntStat(id, getStat());
        }

        // The clamp comes after the completion check, so a count of 30 against 20 first gives 150,
        // triggers completion, and then stores 100.
        if (progress >= 100)
            progress = 100f;
        
    }

	public static void registerAchievements()
	{
		TextAsset ta = (TextAsset)Resources.Load("Achievements");
		
		if(ta == null)
		{
			Debug.LogError("XML file with name: Achievements, not exist in resources. :(");
			return;
		}
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		
		doc.LoadXml (ta.text);	


		achXML = doc;
	}

    public static Achievement[] getAchievemnts()
    {
        UberMind.instance.achievementsManager.erasePopupQueue();
		List<Achievement> newAch = new List<Achievement>();
		Sprite[] arrSprites = Resources.LoadAll<Sprite>("AchievementsIcon");
        foreach (XmlNode node in achXML.DocumentElement)
	   	{
			string _id = node.Attributes["id"].Value;

			// The node's text names the player property, while id, count, bonus and color come
			// from attributes; a count or bonus that fails to parse stays 0.
			string _basedOnProperty = node.InnerText;
            int _needCount = 0;
			int.TryParse(node.Attributes["count"].Value, out _needCount);

            int _bonus = 0;
            int.TryParse(node.Attributes["bonus"].Value, out _bonus);

            Color _color = parseColorString(node.Attributes["color"].Value);
            Achievement ach = new Achievement(_id, _basedOnProperty, _needCount, _bonus);

            // These are keys built from the property name, so a property named Jumps gives
            // Ach_Jumps_Title.
            ach.title        = "Ach_" + _basedOnProperty + "_Title";
            ach.description  = "Ach_" + _basedOnProperty + "_Descr";
            ach.preDescription = "Ach_" + _basedOnProperty + "_PreDescr";
			// The icon is the sprite in AchievementsIcon whose name equals the id; if several
			// match, the last one wins.
			foreach(Sprite img in arrSprites)
				if(img.name == _id)
					ach.img = img;
            ach.color = _color;
			newAch.Add(ach);
		}
		achXML = null;
		return newAch.ToArray();
    }

	/// <summary>
	/// Reads "r,g,b" or "r,g,b,a" with parts from 0 to 255. Fewer than three parts returns white,
	/// unparsable parts become 0, and a missing alpha stays 1. For example, "255,128,0" gives (1,
	/// 0.502, 0, 1).
	/// </summary>
	public static Color parseColorString(string _color)
	{
		Color retCol = Color.white;
		string[] values = _color.Split(',');

		if(values.Length <3)
			return retCol;

		int[] intValues = new int[values.Length];
		for(int i=0;i<values.Length;i++)
			int.TryParse(values[i], out intValues[i]);

        retCol.r = (intValues[0] / 255f);
        retCol.g = (intValues[1] / 255f); 
        retCol.b = (intValues[2] / 255f); 
				  
		if(values.Length == 4)
            retCol.a = (intValues[3] / 255f); 
			
		return retCol;
	}







}

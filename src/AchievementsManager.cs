/*
 * Owns the array of achievements and shows newly completed ones as popups, one entry of
 * achievPopupQueue at a time. Awake builds the array only once per run, guarded by a static flag,
 * then counts uncollected achievements and starts the popup chain. checkForNewAchievement clears
 * the queue and rereads every achievement's count, so new completions append themselves to the
 * queue, and then shows it. Each popup is created with this object and the callback name
 * popupCallback, which picks the next pending queue entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager : MonoBehaviour
{
    public bool achievemntsLoaded = false;
    public List<Achievement> achievPopupQueue;
    /// <summary>
    /// This flag is static, so a later AchievementsManager in the same run skips loading and its
    /// achArr stays null.
    /// </summary>
    private static bool IsInitialized = false;
    private Achievement[] achArr;
	private bool inPopup = false;

    private int _avaliableAchiveCount = 0;

    public Achievement[] achievements
    {
        get { return achArr; }
    }

    public int avaliableAchiveCount
    {
        get { return _avaliableAchiveCount; }
    }

    void Awake()
    {
        if (!IsInitialized)
        {
            Achievement.registerAchievements();
            IsInitialized = true;
            achArr = Achievement.getAchievemnts();
            Debug.Log(achArr);
            calculateAvaliableAchievCount();
            showPopupQueue();
            achievemntsLoaded = true;
        }
    }

    public void calculateAvaliableAchievCount()
    {
        int count = 0;
        // Counts achievements that are completed but not collected, and gives 0 before the array
        // exists.
        if (achArr != null)
        {
            foreach (Achievement a in achArr)
            {
                if (a.getStat() == (int)AchievementStat.UnCollected)
                    ++count;
            }
        }
        _avaliableAchiveCount = count;
    }

    public Achievement getAchievementByID(string _id)
    {
        foreach (Achievement a in achArr)
        {
            if (a.id == _id)
                return a;
        }
        return null;
    }
    public void showPopupQueue()
    {
        // Player info is saved before the first popup is shown.
        DB.obj.savePlayerInfo(true);
        popupCallback();
    }

    private void showAchievePopup(Achievement _ach)
    {
        PopupAchievement popup = Popup.createPopup(PopupType.Achievement, this.gameObject, "popupCallback") as PopupAchievement;
        popup.setTitle(_ach.title);
        popup.setDescription(_ach.description);
        popup.setImage(_ach.img);
        popup.setColor(_ach.color);     
    }

    private void popupCallback()
    { 
        
        // Shown entries are set to null rather than removed, so the loop finds the first entry
        // still pending. With two entries queued, the first call shows A, the next shows B, and a
        // third finds none and replaces the list with an empty one.
        if (achievPopupQueue != null && achievPopupQueue.Count > 0)
        {

            for (int i = 0; i < achievPopupQueue.Count; i++)
            {
                if (achievPopupQueue[i] != null)
                {
                    showAchievePopup(achievPopupQueue[i]);
                    achievPopupQueue[i] = null;
                    return;
                }
            }
            achievPopupQueue = new List<Achievement>();
        }
        
    }

    public void erasePopupQueue()
    {
        this.achievPopupQueue = new List<Achievement>();
    }

    void OnAchievementsLoaded(ISN_Result result)
    {
        if (result.IsSucceeded)
        {
        }    
    }

    /// <summary>
    /// Zeroing each count reruns calculateProgress, which gives progress 0 but leaves completed and
    /// collected as they were.
    /// </summary>
    public static void resetAchievements()
    {
        if (UberMind.instance.achievementsManager.achievemntsLoaded)
        {
            foreach (Achievement ach in UberMind.instance.achievementsManager.achievements)
                ach.currentCount = 0;
        }
    }
    public static void checkForNewAchievement()
    {
        // The queue is emptied first, so only completions found by this refresh are shown.
        UberMind.instance.achievementsManager.erasePopupQueue();
        if (UberMind.instance.achievementsManager.achievements == null)
            return;

        foreach (Achievement a in UberMind.instance.achievementsManager.achievements)
        {
            a.refreshCurCount();
        }

        UberMind.instance.achievementsManager.showPopupQueue();
    }
}

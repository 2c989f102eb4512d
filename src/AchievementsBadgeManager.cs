/*
 * Reveals the badge children of this object whose achievements are completed, once the
 * achievements manager reports that it has loaded. Start launches a coroutine that polls the
 * loaded flag at the end of each frame and then scans the direct children. getBadgeByID searches
 * only the badges gathered by that scan, so it finds nothing before the scan has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsBadgeManager : MonoBehaviour {
    public static AchievementsBadgeManager obj;

    private List<AchievementBadge> badges;
	// Use this for initialization
    void Awake()
    {
        // Static handle to the most recent instance; a second instance overwrites it.
        AchievementsBadgeManager.obj = this;
    }

	void Start () {
        badges = new List<AchievementBadge>();
        StartCoroutine("waitForAchievemnts");

	}

    IEnumerator waitForAchievemnts()
    {
        while (!UberMind.instance.achievementsManager.achievemntsLoaded)
            yield return new WaitForEndOfFrame();

        badges = new List<AchievementBadge>();
        showErnedBadges();
    }

    public AchievementBadge getBadgeByID(string _id)
    {
        if (badges == null)
            return null;

        foreach (AchievementBadge b in badges)
            if (b.ID == _id)
                return b;

        return null;
    }

    private void showErnedBadges()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            AchievementBadge badge = child.GetComponent<AchievementBadge>();
            // Only children with an AchievementBadge and a non-empty ID are tracked. Children are
            // only switched on here, never off, so badges for incomplete achievements keep
            // whatever active state they already had.
            if (badge != null && badge.ID.Length > 0)
            {
                Achievement a = UberMind.instance.achievementsManager.getAchievementByID(badge.ID);
                if (a != null && a.completed)
                    child.gameObject.SetActive(true);

                badges.Add(badge);
            }
        }
    }
	

}

/*
 * Achievement list popup. On start it scales in, raises the crystal counter and clones a template
 * row for each achievement, then scrolls to the top once layout has run. closeMe does nothing
 * while the achievement tutorial is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupAchievementList : Popup {

    public AchievemntRow achRow;

    public RectTransform innerContent;

    bool arrowShowed = false;

	// Use this for initialization
	void Start () {
        locScale = 0.8f;
        animatedShow();
        CrystalCounter.obj.onTop();
        fillList();
	}

    /// <summary>
    /// Three passes order the rows as completed-but-uncollected, then incomplete, then collected,
    /// keeping the source order within each group. For example, [A collected, B incomplete, C
    /// uncollected] becomes C, B, A. A null list closes the popup instead.
    /// </summary>
    void fillList()
    {
        Achievement[] achList = UberMind.instance.achievementsManager.achievements;
        if (achList == null)
        {
            closeMe();
            return;
        }
        List<Achievement> l = new List<Achievement>();
        for (int i = 0; i < achList.Length; i++)
        {
            if (achList[i].completed && !achList[i].collected)
                l.Add(achList[i]);
        }
        for (int i = 0; i < achList.Length; i++)
        {
            if (!achList[i].completed)
                l.Add(achList[i]);
        }

        for (int i = 0; i < achList.Length; i++)
        {
            if (achList[i].completed && achList[i].collected)
                l.Add(achList[i]);
        }

        achList = l.ToArray();
        for (int i = 0; i < achList.Length; i++)
        {
            GameObject achRowItem = Instantiate(achRow.gameObject) as GameObject;
            achRowItem.transform.SetParent(achRow.transform.parent, false);
            AchievemntRow achRowComponent = achRowItem.GetComponent<AchievemntRow>();
            achRowComponent.setAch(achList[i]);
            achRowItem.transform.localScale = new Vector3(1, 1, 1);
            achRowItem.SetActive(true);
            // During the tutorial, only the first uncollected row shows the arrow; arrowShowed
            // prevents any later row from showing it.
            if (Tutorial.inAchievTutor && !arrowShowed && !achList[i].collected)
            {
                arrowShowed = true;
                achRowComponent.tutorArrow.showIcon(false);
            }
        }
        StartCoroutine("scrollToTop");
    }

    /// <summary>
    /// Waits until the end of the frame so the content's sizeDelta reflects the new rows, then sets
    /// the anchored y to minus half the content height.
    /// </summary>
    IEnumerator scrollToTop()
    {
        yield return new WaitForEndOfFrame();
        Vector2 p = innerContent.anchoredPosition;
        p.y = -innerContent.sizeDelta.y / 2f;
        innerContent.anchoredPosition = p;
    }

    public void closeMe()
    {
        if (Tutorial.inAchievTutor)
            return;
        close();
    }
}

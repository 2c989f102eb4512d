/*
 * When the badge is clicked, it opens a popup showing the title, description, icon and color of
 * the achievement whose id matches ID.
 */
using UnityEngine;

public class AchievementBadge : MonoBehaviour {

    public string ID = string.Empty;

    private PopupAchievement popup;

    void OnMouseDown()
    {
        // Nothing opens while any popup is already shown, or when no achievement has this ID.
        if (GlobalVariables.popupCreated > 0)
            return;

        Achievement ach = UberMind.instance.achievementsManager.getAchievementByID(this.ID);
        
        if (ach != null)
        {
            popup = Popup.createPopup(PopupType.Achievement, this.gameObject, "popupCallback") as PopupAchievement;
            popup.setTitle(ach.title);
            popup.setDescription(ach.description);
            popup.setImage(ach.img);
            popup.setColor(ach.color);

        }
    }

    void popupCallback()
    { 
    
    }
}

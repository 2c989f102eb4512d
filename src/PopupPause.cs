/*
 * Pause menu. The map button is disabled until two levels are completed or the main-menu tutorial
 * is done, and the scale-in is skipped when instantShow is set. Each action caches the Interface,
 * closes this popup and only then asks the Interface to resume, reload or leave.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPause : Popup {

    public UnityEngine.UI.Button mapBtn;

    public bool instantShow = false;

    Interface inter;

    void Start()
    {
        if (DB.getLevelCompletedCount()<2 && !DB.getTutorDoneByType(TutorialType.MenuMain))
        {
            mapBtn.interactable = false;
        }
        if (!instantShow)
            animatedShow();
    }

    public void buttonClick()
    {
        SoundManager.obj.playAudio("ButtonClick", ChannelType.Default);   
    }

    public void play()
    {
        buttonClick();
        // The Interface is fetched before close so it is still held after this popup starts being
        // destroyed.
        inter = getInterface();
        close();
        inter.unpause();
    }

    public void closeMe()
    {
        close();
    }

    public void reload()
    {
        buttonClick();
        UberMind.instance.analytics.levelRestarted(Application.loadedLevel, Interface.obj.getLevelTime());
        inter = getInterface();
        close();
        inter.reload();
    }

    public void goToRoom()
    {
        buttonClick();
        inter = getInterface();
        close();
        inter.goToRoom();
    }

    public void goToMap()
    {
        buttonClick();
        // Sets the map flag, then leaves through the same path as goToRoom.
        Menu.toMap = true;
        goToRoom();
    }

    /// <summary>
    /// Looks up the Interface once and reuses it.
    /// </summary>
    Interface getInterface()
    {
        if (inter == null)
        {
            inter = Interface.getInterface();
        }
        return inter;
    }
}

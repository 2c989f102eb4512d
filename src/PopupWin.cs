/*
 * Level-complete popup that counts score, collected buttons and time up from zero, reveals earned
 * stars and the artefact, and then runs the achievement check. setInfo starts scoreRoutine. While
 * it runs, inRoutine makes the map, next and reload handlers skip the animation through the
 * instant flag instead of navigating, and sharing also skips it. Stars take random colors drawn
 * without repeats from a six-color pool. A star the player had already earned on this level (from
 * oldInfo) is shown without adding a crystal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupWin : Popup
{
    public LanguageString title;
    public Counter score;
    public ArtefactUI artefact;
    public Counter buttons;
    public Timer time;
    public PopupStar[] stars;

    public UnityEngine.UI.Button mapBtn;
    public UnityEngine.UI.Button nextBtn;

    public AnimatedIcon tutorArrowArtefact;
    public AnimatedIcon tutorArrowRoom;

    public GameObject fbPostBtn;
    public AnimatedButton crystalsIcon;
    
    Interface inter;
    Color[] colors;
    List<Color> colorsBufer;
    
    private LevelInfo info;
    private LevelInfo oldInfo;

    private bool inRoutine;

    private bool haveSnapshot;

    private PopupSnapshot popupSnapshot;

    void Start()
    {
        // Scene indices 1 and 2 gate buttons during the tutorials. In scene 1 the map stays locked
        // until the Store and Achievements tutorials are both done. In scene 2, while the Store
        // tutorial is pending, the map button is usable, the next button is not, and the room
        // tutorial arrow is shown.
        if(Application.loadedLevel == 1 && !DB.getTutorDoneByType(TutorialType.Store) && !DB.getTutorDoneByType(TutorialType.Achievements))
        {
            mapBtn.interactable = false;
        }

        if(Application.loadedLevel == 2 && !DB.getTutorDoneByType(TutorialType.Store))
        {
            mapBtn.interactable = true;
            nextBtn.interactable = false;
            tutorArrowRoom.showIcon(false, false);
        }

        colors = new Color[]{ Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, new Color(1, 0, 1)};
        // These widgets are moved onto the shared popup background, and the share button onto the
        // Interface root, keeping their local layout because worldPositionStays is false.
        buttons.transform.SetParent(Popup.getBG().transform, false);
        time.transform.SetParent(Popup.getBG().transform, false);
        crystalsIcon.transform.SetParent(Popup.getBG().transform, false);
        fbPostBtn.transform.SetParent(Interface.obj.transform, false);
        // A working copy that getColor drains, so no two stars get the same color.
        colorsBufer = new List<Color>();
        foreach (Color c in colors)
        {
            colorsBufer.Add(c);
        }

        inter = Interface.getInterface();
        animatedShow();
    }

    public void setPicAndColor(Sprite _pic, Color _color)
    {
        artefact.gameObject.SetActive(true);
        artefact.setPicAndColor(_pic, _color);
    }
	
    public void next()
    {
        // While counting, the first press only sets instant; pressing again after the routine ends
        // navigates.
        if (inRoutine)
        {
            getFast(); 
            return;
        };
        SoundManager.obj.playAudio("ButtonClick", ChannelType.Default, 1f);
        LevelLoader.obj.nextLevel();
    }

    bool instant = false;

    public void getFast()
    {
        Debug.Log("FAST!!!!");
        instant = true;
    }

    public void fbPost()
    {
        getFast();
        popupSnapshot = Popup.createPopup(PopupType.Snapshot) as PopupSnapshot;
        // haveSnapshot is false on the first share from this popup and true on later ones.
        popupSnapshot.setLevelInfo(info, haveSnapshot);

        haveSnapshot = true;
    }

    public void reload()
    {
        if (inRoutine)
        {
            getFast(); 
            return;
        };
        SoundManager.obj.playAudio("ButtonClick", ChannelType.Default, 1f);
        LevelLoader.obj.reload();
    }

    public void menu()
    {
        if (inRoutine)
        {
            getFast();
            return;
        };
        SoundManager.obj.playAudio("ButtonClick", ChannelType.Default, 1f);
        LevelLoader.obj.loadMenu();
    }

    public void setInfo(LevelInfo _info, LevelInfo _oldInfo, int buttonsPerLevel)
    {
        info = _info;
        oldInfo = _oldInfo;
        buttons.setTotal(buttonsPerLevel);
        buttons.addDigit(0);
        time.setTime(0);
        StartCoroutine("scoreRoutine");
    }

    IEnumerator scoreRoutine() 
    {
        inRoutine = true;
        // There is a 2 s pause before counting, then a 3 s count-up, and delta is the fraction of
        // those 3 s that has elapsed.
        yield return new WaitForSeconds(2);
        float duration = 3;
        float startTime = Time.time;
        SoundManager.obj.playLoopedAudio("ScoreCounter", ChannelType.Support, 0.5f);
        while (Time.time < startTime + duration)
        {
            float delta = (Time.time - startTime) / duration;
            // Values truncate toward zero: a score of 1000 at delta 0.456 shows 456.
            score.setCount((int)Mathf.Lerp(0, info.score, delta));
            buttons.setCount((int)Mathf.Lerp(0, info.buttons, delta));
            time.setTime(Mathf.Lerp(0, info.time, delta));
            // Stars appear at 20% and 50% of the count; the third star waits until after the loop.
            if(info.stars > 0 && delta >= 0.2f)
            {
                showStar(0);
            }
            if (info.stars > 1 && delta >= 0.5f)
            {
                showStar(1);
            }

            if (delta >= 0.8f)
            {
                if (info.artefact.Length > 0 && info.artefact != "0" && info.artefact.Length > 0)
                {
                    artefact.activate(instant);
                }
            }

            // Setting instant leaves the loop on the next frame, and the block below shows the
            // earned stars and artefact at once.
            if (instant)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        if (instant)
        {
            if (info.stars > 0)
            {
                showStar(0);
            }
            if (info.stars > 1)
            {
                showStar(1);
            }
            // An artefact id of "0" means none was found, as in the loop above.
            if (info.artefact.Length > 0 && info.artefact != "0")
            {
                artefact.activate(instant);
            }
        }
        SoundManager.obj.stopPlayer(ChannelType.Support);

        if (info.stars > 2)
        {
            showStar(2);
        }
        
        // Final values are written so the display ends exact, whether the loop finished or was cut
        // short.
        score.setCount(info.score);
        buttons.setCount(info.buttons);
        time.setTime(info.time);

        // Holds off the achievement check while a snapshot popup is referenced; a destroyed Unity
        // object compares equal to null, which ends the wait.
        while (popupSnapshot != null)
        {
            yield return new WaitForEndOfFrame();
        }
        AchievementsManager.checkForNewAchievement();
        inRoutine = false;
    }

    void showStar(int _index)
    {
        // Showing a star twice does nothing, so the per-frame calls in scoreRoutine activate each
        // star once.
        if (!stars[_index].gameObject.activeSelf)
        {

            stars[_index].gameObject.SetActive(true);
            stars[_index].instant = instant;
            // For example, with 2 old stars and 3 new ones, stars 0 and 1 get addCrystal false and
            // only star 2 keeps it.
            if(oldInfo.stars > _index)
            {
                stars[_index].addCrystal = false;
            }
            stars[_index].setColor(getColor());
        }
    }

    Color getColor()
    {
        // Picks and removes a random remaining color; the six colors cover all three stars.
        int index = Random.Range(0, colorsBufer.Count);
        Color c = colorsBufer[index];
        colorsBufer.RemoveAt(index);
        return c;
    }
}

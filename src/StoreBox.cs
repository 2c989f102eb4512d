/*
 * Drives an expandable store menu. open toggles it, showing or hiding the sub-buttons, setting the
 * animator's Open flag and enabling the store buttons to match. With withBox, opening first shows
 * the box button and opens 0.3 s later, and closing hides that button 0.5 s after the menu closes.
 * During the store tutorial, opening hides the store arrow and tooltip and then shows the potion
 * arrow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoreBox : MonoBehaviour {

    public UnityEngine.UI.Button[] btns;
    public AnimatedButton[] subBtns;

    private Animator anim;

    private AnimatedButton btn;

    public AnimatedIcon tooltip;
    public AnimatedIcon storeTutorArrow;
    public AnimatedIcon potionTutorArrow;

    [HideInInspector]
    public bool opened;

    void Awake()
    {
        // Set in Awake so Tutorial has the tooltip before any Start runs.
        Tutorial.tooltip = tooltip;
    }

	void Start () 
    {
        anim = transform.GetComponent<Animator>();
        btn = transform.GetComponent<AnimatedButton>();
        if (Tutorial.inStoreTutor)
        {
            storeTutorArrow.showIcon(false, false);
            tooltip.setText("storeTutorStep_1");
            tooltip.showIcon(false, false);
        }
	}
	
    public void open(bool withBox = false)
    {
        if (!opened)
        {
            if (Tutorial.inStoreTutor)
            {
                storeTutorArrow.hideIcon();
                tooltip.hideIcon();
            }
            if(withBox)
            {
                // Stopping first keeps repeated taps from running two opening sequences, and a
                // pending close from hiding the box button after it.
                StopCoroutine("closeWithBox");
                StopCoroutine("openWithBox");
                StartCoroutine("openWithBox");
            }
            else
            {
                opened = true;
                updateOpen();
            }
        }
        else
        {
            // Calling open while already open closes the menu but leaves the box button shown.
            close(false);
        }
    }

    IEnumerator openWithBox() 
    {
        btn.show();
        yield return new WaitForSeconds(0.3f);
        open(false);
    }

    public void close(bool withBox = false)
    {
        if (opened)
        {
            if (Tutorial.inStoreTutor)
            {
                potionTutorArrow.hideIcon();
            }
            if(withBox)
            {
                StopCoroutine("closeWithBox");
                StartCoroutine("closeWithBox");
                
            }
            // The menu closes right away; only the box button's hide is delayed.
            opened = false;
            updateOpen();
        }
    }

    IEnumerator closeWithBox() 
    {
        yield return new WaitForSeconds(0.5f);
        btn.hide();
    }

    private void updateOpen()
    {
        for (int i = 0; i < subBtns.Length; i++ )
        {
            if (opened)
            {
                subBtns[i].show();
            }
            else
            {
                subBtns[i].hide();
            }
        }

        anim.SetBool("Open", opened);

        if(Tutorial.inStoreTutor && opened)
        {
            // The potion arrow appears 0.5 s after opening.
            Invoke("showBonusArrow", 0.5f);
        }
        setBtnActivity(opened);
    }

    void showBonusArrow()
    {
        potionTutorArrow.showIcon(false, false);
    }

    void setBtnActivity(bool _activity)
    {
        for (int i = 0; i < btns.Length; i++)
        {
            // Store buttons accept clicks only while the menu is open.
            btns[i].enabled = _activity;
        }
    }

}

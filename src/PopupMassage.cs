/*
 * Message popup with a localized or raw title; closeMe sends the configured message to its
 * receiver, if any, before closing.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopupMassage : Popup
{
    public LanguageString title;


    // Use this for initialization
    void Start()
    {
        animatedShow();
    }

    public void setTitle(string _title, bool localized = true)
    {
        if (localized)
        {
            title.setText(_title);
        }
        else
            title.setText(_title, false);
    }

    public void closeMe()
    {
        sendMessage();
        close();
    }
}

/*
 * Loading popup with a title and progress bar. While it is the newest live pooled popup,
 * closeLastPopup closes nothing.
 */
using UnityEngine;

public class PopupContentLoad : Popup
{

    public LanguageString title;

    public UIProgressBar progress;

    // Use this for initialization
    void Start()
    {
        animatedShow();
    }

    public void closeMe()
    {
        close();
    }
}

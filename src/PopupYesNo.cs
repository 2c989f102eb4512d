/*
 * Confirmation popup that runs a caller-supplied action for yes or no and then closes. Without
 * delegates, yes falls back to sendMessage, and no sends a stored method name to a stored object.
 */
using UnityEngine;

public class PopupYesNo : Popup 
{
    public  LanguageString title;

    ObjectWithString noMwssage;
    Callback yesCB, noCB;

    void Start ()
    {
        animatedShow();
    }

    public void setTitle(string _title, string prefix = "", string end = "")
    {
        // An empty prefix or end leaves the label's existing stringStart or stringEnd in place.
        if(prefix.Length > 0)
        {
            title.stringStart = prefix;
        }
        if (end.Length > 0)
        {
            title.stringEnd = end;
        }
        title.setText(_title);
    }

    public void setNonLocalizedTitle(string _title)
	{
		title.setText(_title, false);
	}

    public void setDelegates(Callback _yes, Callback _no)
    {
        yesCB = _yes;
        noCB = _no;
    }

    public void setNoMessage(GameObject _obj, string _message)
    {
        noMwssage = new ObjectWithString();
        noMwssage.obj = _obj.transform;
        noMwssage.newString = _message;
    }

    public void yes()
    {
        Menu.btnSound();
        if(yesCB != null)
        {
            yesCB();
        }
        else
        {
            sendMessage();
        }
        close();
    }

    public void no()
    {
        Menu.btnSound();
        if (noCB != null)
        {
            noCB();
        }
        else if (noMwssage != null)
        {
            sendNoMessage();
        }
        close();
    }
    
    void sendNoMessage()
    {
        // Skips when the target has been destroyed or no method name is set; SendMessage calls the
        // named method on each component of that object.
        if (noMwssage.obj != null && noMwssage.newString.Length > 0)
        {
            noMwssage.obj.SendMessage(noMwssage.newString);
        }
    }
}

/*
 * Achievement popup that scales in on start. Its setters fill the title, description, image and
 * shared title/background colour, and setCrystalCount reveals the crystal reward. closeMe notifies
 * the receiver before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAchievement : Popup {

    public LanguageString title;
    public LanguageString description;
    public Image img;
    public Image imgBG;
    public ArtefactUI crystal;

    void Start()
    {
        animatedShow();
    }

    public void setImage(Sprite _img)
    {
        img.sprite = _img;
    }

    public void setColor(Color col)
    {
        Text titleText = title.GetComponent<Text>();
        titleText.color = col;
        imgBG.color = col;
        
    }

    public void setTitle(string txt)
    {
        title.setText(txt);
    }

    public void setDescription(string txt)
    {
        description.setText(txt);
    }

    public void setCrystalCount(int count)
    {
        crystal.setPlusCount(count);
        crystal.gameObject.SetActive(true);
    }

    public void closeMe()
    {
        sendMessage();
        close();
    }

}

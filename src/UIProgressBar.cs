/*
 * Shows progress from 0 to 1 as an image fill and a rounded percentage label; either part may be
 * left unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour 
{
    public Image imageProg;
    public LanguageString textProg;

	public void setProggress(float amount)
    {
        if (imageProg != null)
        {
            imageProg.fillAmount = amount;
        }
        if(textProg != null)
        {
            // 0.456 rounds to 46%.
            string s = Mathf.RoundToInt(amount * 100) + "%";
            textProg.setText(s, false);
        }
    }
}

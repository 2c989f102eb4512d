/*
 * Leaderboard row that shows a player's name, localized score label, avatar and tint colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRow : MonoBehaviour {
	public Text name;
	public Text score;
	public Image img;
	public Image imgBG;

	public void setName(string txt){
		name.text = txt;
	}

	public void setScore(long _score){
		LanguageManager lang = LanguageManager.getLanguageManager();
		string scoreString = lang.getLangString("score" );
		// Text is the localized "score" string, ": " and the number.
		score.text = scoreString+ ": " +_score;
	}

	public void setImage(Texture2D _img){
		// With a null texture the old sprite stays; otherwise a sprite covers the whole texture,
		// pivoted at its centre.
		if(_img != null){
			Sprite mySprite = Sprite.Create( _img, new Rect(0, 0, _img.width, _img.height), new Vector2(0.5f, 0.5f));
			img.sprite = mySprite;
		}
	}
	
	public void setColor(Color col){
		name.color = col;
		imgBG.color = col;
	}
}

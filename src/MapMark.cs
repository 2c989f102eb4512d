/*
 * Map pin that follows a level point every frame and, for friend pins, swaps in the user's picture
 * once it becomes available.
 */
using UnityEngine;

public class MapMark : MonoBehaviour {
	public SpriteRenderer mainSprite;
	public SpriteRenderer colorSprite;
	
	SocialUser socUser;
	Transform parentObj;
	
	/// <summary>
	/// Starts true so pins without a social user never poll for a picture; setSocUser clears it.
	/// </summary>
	bool done = true;
	
	public void setPosition(Transform tr){
		transform.position = tr.position;
		parentObj = tr;
		gameObject.SetActive(true);
	}
	
	public void setSprite(Sprite _sp){
		mainSprite.sprite = _sp;
	}
	
	public void setSocUser(SocialUser _socUser){
		socUser = _socUser;
		done = false;
	}
	
	public void setColor(Color _c){
		colorSprite.color = _c;
	}
	
	void Update(){
		if(!done){
			// The picture may arrive later, so Update checks each frame until it is present and
			// sets the sprite once.
			if(socUser != null && socUser.pic != null){
				done = true;
				setSprite(socUser.pic);
			}
		}
		if(parentObj != null){
			transform.position = parentObj.position;
		}
	}
	
}

/*
 * Icon-plus-text UI element whose outline marks it active. setText shows the label if it is hidden
 * and replays a pop-in scale animation only when the text actually changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class IcoTextUI : MonoBehaviour {
	public Text text;
	public Image Img;
	public Outline outline;

	bool _isAct = false;

	public bool isActive{
		get{return _isAct;}
	}
	

	public void setImg(Sprite sp){
		Img.sprite = sp;
	}

	public void  active(){
		_isAct = true;
		// The outline is optional; without one only the flag changes.
		if(outline != null) outline.enabled = true;
	}

	public void unactive(){
		_isAct = false;
		if(outline != null)outline.enabled = false;
	}

	public void setText(string txt){
		if( ! text.gameObject.activeSelf){
			text.gameObject.SetActive(true);
		}
		if(text.text != txt){
			text.text = txt;
			// The label jumps to 0.6 scale and springs back to full size with an elastic ease over
			// a duration of 1.
			text.transform.localScale = Vector3.one * 0.6f;
			Ani.getAnimator().scale(text.transform, Vector3.one, 1, Ani.Easing.ElasticEaseOut);
		}
	}
	
}

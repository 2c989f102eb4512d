/*
 * Polls every frame until the first social user has a picture, then shows it on this object's
 * sprite renderer once.
 */
using UnityEngine;

public class FBAva : MonoBehaviour {
	private bool done;
	
	void Update () {
		if (!done && UberMind.instance.social.socialUsers.Count>0 && UberMind.instance.social.socialUsers[0].pic != null)
		{
			done = true;
			SpriteRenderer r = transform.GetComponent<SpriteRenderer>();
			r.sprite = UberMind.instance.social.socialUsers[0].pic;
			Debug.Log("TEST SPRITE SETTED");
		}
	}
}

/*
 * When the player enters this trigger, it enables or disables the camera's BackgroundController
 * and sets every child of the camera transform active or inactive to match turnOn.
 */
using UnityEngine;

public class BackFonControll : MonoBehaviour {

	public bool turnOn;
	public Transform cam;
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log (other.transform.name);
		if(other.gameObject.tag == "Player")
		{
			BackgroundController back = cam.GetComponent<BackgroundController>();
			if(back !=null)
			{
				back.enabled = turnOn;
			}
			
			Debug.Log(cam.childCount);
			for(int i=0; i < cam.childCount; i++)
			{
				Transform child = cam.GetChild(i);
				child.gameObject.SetActive(turnOn);
			}
		}
	}
	
}

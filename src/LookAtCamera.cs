/*
 * Turns this object to face the Camera2D camera every frame once it is found.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour{
	
	Camera2D cam;
	
	void Start () {
		cam = Camera2D.getCamera();	
	}
	
	void Update () {
		if(cam != null){
			transform.LookAt( cam.transform.position );
		}
	}
}

/*
 * Reads a press and release of the mouse or first touch as a swipe, with debugMode choosing mouse
 * buttons over touch. A press records the start point; release, after a 0.1 second delay, records
 * the end point and sets axis to -1 when the cursor moved down more than 300 pixels, otherwise 0.
 */
using UnityEngine;
using System.Collections;

public class ControlOld : MonoBehaviour {

	Player player;
	int axis = 0; 
	int count = 0;
	Vector3 startPoint, currentPoint, endPoint;

	bool isDrag = false;

	/// <summary>
	/// Never read.
	/// </summary>
	int oldAxis = -1;

	float memberTime , clickTime;

	bool debugMode = true;

	void Start () {
		player = transform.GetComponent<Player>();
		// A plane through this object facing the x axis, onto which getCurPosWorldSpace projects
		// the mouse ray.
		plane = new Plane (Vector3.right, transform.position);
	}

	bool isControllStart (){
		if (debugMode) {
			if (Input.GetMouseButtonDown (0)) {
				return true;
			}
		} else {
			if (Input.touchCount > 0) {
				if (Input.GetTouch(0).phase == TouchPhase.Began){
					return true;
				}
			}
		} 

		return false;
	}

	bool isControllEnd (){
		if (debugMode) {
			if (Input.GetMouseButtonUp (0)) {//End of click
				return true;
			} 
		} else {
			if (Input.touchCount > 0) {
				if (Input.GetTouch(0).phase == TouchPhase.Ended){
					return true;
				}
			}
		} 
		
		return false;
	}

	public Vector3 getCurPosWorldSpace() {
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		float distance = 100;
		Vector3 point = Vector3.zero;
		
		if (plane.Raycast(ray, out distance)) {
			point = ray.GetPoint(distance);
		} 

		return point;
	}

	public Vector3 getCursorPos (){

		Vector3 mousePos = Vector3.zero;
		if (Input.touchCount > 0) {
			mousePos = (Vector3)Input.GetTouch(0).position;
		}else{
			mousePos = Input.mousePosition;
		}
		mousePos.z = 0;

		return mousePos;
	}

	void onControll (){
		if (!isDrag) {
			isDrag = true;
			startPoint = getCursorPos(); 
			axis = 1;
		}
	}
	
	public void onControllEnd (){
		endPoint = getCursorPos (); 
		axis = 0;
		
		// Screen y grows upward: a start y of 800 and end y of 450 differ by more than 300, giving
		// -1, while an end y of 600 leaves 0.
		if (startPoint.y > endPoint.y + 300) {
			axis = -1;
		} 

		isDrag = false;
		// For 0.1 seconds after release, checkNewJump starts a new drag.
		memberTime = Time.time + 0.1f;
	}
	
	public void checkNewJump (){
		if (Time.time < memberTime ){
			onControll();
		}
	} 

	Plane plane;

	IEnumerator delayEndControl() {
		yield return new WaitForSeconds(0.1f);
		onControllEnd();
	}

	void Update () {	
		if (isControllStart ()) {
			onControll();
		}
		
		if (isControllEnd()) {
			StartCoroutine("delayEndControl");
		}
	}
}

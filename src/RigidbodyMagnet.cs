/*
 * Pulls a rigidbody onto a magnet point and holds it there. connectRigidbody makes the body
 * kinematic, and a coroutine moves it along a straight line over connectTime, snaps it onto the
 * magnet and sets connected, after which FixedUpdate keeps moving it to the magnet.
 * disconnectRigidbody releases it to physics and sends an optional message, either at once or
 * after its delay.
 */
using UnityEngine;
using System.Collections;

public class RigidbodyMagnet : MonoBehaviour {

	public Rigidbody obj;
	public Transform magnet;
	public float connectTime = 1f;
	public ObjectMessageInfo messageOnDisconnect;

	bool connected = false;
	
	public void connectRigidbody(){
		// Started by name so that disconnectRigidbody can stop it by name.
		StartCoroutine("connectRigidbodyCor");
	}
	
	public void disconnectRigidbody(){
		// This clears the follow in FixedUpdate and stops a connect coroutine still running.
		StopCoroutine("connectRigidbodyCor");
		connected = false;
		obj.isKinematic = false;

        if(messageOnDisconnect.obj != null) {
            if (messageOnDisconnect.delay > 0f) {
                StartCoroutine("delayCor");
            } else {
                sendMess();
            }
        }


	}

    IEnumerator delayCor() {
        yield return new WaitForSeconds(messageOnDisconnect.delay);
        sendMess();
    }

    void sendMess() {
        messageOnDisconnect.obj.SendMessage(messageOnDisconnect.message);
    }
	
	IEnumerator connectRigidbodyCor(){
		obj.isKinematic = true;
		
		float startTime = Time.time;
		
		Vector3 pos = obj.transform.position;
		
		// With connectTime 1, at 0.25 s delta is 0.25 and the body is a quarter of the way to the
		// magnet; with connectTime 0 the loop is skipped and it snaps at once.
		while(Time.time < startTime + connectTime){
			float delta = ( Time.time - startTime ) / connectTime;
			obj.transform.position = Vector3.Lerp(pos, magnet.position, delta);
			yield return new WaitForEndOfFrame();
		}
		
		// Snapping here covers the last partial frame, which the loop never reaches at delta 1.
		obj.transform.position =magnet.position;
		
		connected = true;
	}
	
	/// <summary>
	/// MovePosition every physics step keeps the kinematic body on the magnet even while the magnet
	/// moves.
	/// </summary>
	void FixedUpdate(){
		if(connected){
				obj.MovePosition(magnet.position);
		}
	}
	
}

/*
 * Plays the assigned sound object when turnOn is called, waiting playDelay seconds first when that
 * delay is positive by checking the time each frame.
 */
using UnityEngine;
using System.Collections;

public class playSound : MonoBehaviour{
	
	public SoundObject soundObject;
	public float playDelay = 0;
	
	void turnOn(){
		if( soundObject != null ){
			if(playDelay > 0){
				StartCoroutine( "soundDelay" );
			}else{
				soundObject.playAudio();
			}
		}
	}
	
	IEnumerator soundDelay(){
		float delayTime = Time.time;
		while(Time.time < playDelay+delayTime){
			yield return new WaitForEndOfFrame();	
		}
		soundObject.playAudio();
	}
}

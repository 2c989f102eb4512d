/*
 * Fades the scene fog start distance and color between their starting values and the configured
 * ones when the player leaves this trigger. The direction of the fade comes from the player's
 * velocity. Each coroutine stops the other by name before it runs, so the most recent transition
 * is the one that drives the fog.
 */
using UnityEngine;
using System.Collections;

public class FogTransition : MonoBehaviour{
	
	public float duration = 2f;
	public float startDistance = 6f;
	public Color newColor = Color.blue;
	
	Color defColor;
	float fogDenisty, fogDist;
	
	void Start () {
		fogDist = RenderSettings.fogStartDistance;
		defColor = RenderSettings.fogColor;
	}
	
	void OnTriggerExit( Collider other ){
		if(other.tag == "Player"){
			// An angle under 90 degrees means the player moves along this object's forward axis,
			// so the fog fades toward the new settings; otherwise it fades back.
			if(Vector3.Angle(transform.forward, other.rigidbody.velocity) < 90f){
				StartCoroutine( "transitionCor" );	
			}else{
				StartCoroutine( "backTransitionCor" );	
			}
		}	
	}
	
	IEnumerator transitionCor(){
		StopCoroutine( "backTransitionCor" );
		float startTime = Time.time;
		while(Time.time < startTime + duration){
			// delta runs from 0 to 1 over duration; with duration 2 and 1 second elapsed, delta is
			// 0.5, halfway between the two distances.
			float delta = ( Time.time - startTime )/duration;
			RenderSettings.fogStartDistance = ( startDistance - fogDist ) * delta + fogDist;
			RenderSettings.fogColor = Color.Lerp( defColor, newColor, delta );
			yield return new WaitForEndOfFrame();	
		}
		RenderSettings.fogStartDistance = startDistance;
		RenderSettings.fogColor = newColor;
  	}
	
	IEnumerator backTransitionCor(){
		StopCoroutine( "transitionCor" );
		float startTime = Time.time;
		while(Time.time < startTime + duration){
			float delta = ( Time.time - startTime )/duration;
			RenderSettings.fogStartDistance = ( fogDist - startDistance ) * delta + startDistance;
			RenderSettings.fogColor = Color.Lerp( newColor, defColor, delta );
			yield return new WaitForEndOfFrame();	
		}
		RenderSettings.fogStartDistance = fogDist;
		RenderSettings.fogColor = defColor;
  	}
	
}

/*
 * A boost that, once collected, raises Player.obj.speedMultiplier from 1 to speedMultiplier over
 * 0.4 s and holds it for speedTime while progress counts down. It then eases the multiplier back
 * over 0.3 s and calls disableEffect, followed by onDestroy 0.6 s later. Boost.inSpeedBoost is set
 * when the process starts and cleared in disableEffect, and fire-feet effects and a tooltip
 * accompany the run.
 */
using UnityEngine;
using System.Collections;

public class SpeedBoost : Boost {
	public float speedTime = 3;
	public float speedMultiplier = 1.5f;
	private float inTransitionTime = 0.4f;
	private float outTransitionTime = 0.3f;
	

	public override void collected(){
		base.collected();
		StartCoroutine("speedProcess");
	}

	public override void disableEffect(){
		Player.obj.effects.disableFireFeets();
		Player.obj.speedMultiplier = 1f;
		Boost.inSpeedBoost = false;
	}
	
	private IEnumerator speedProcess(){
		onStart();
		Boost.inSpeedBoost = true;
		
		float startTime = Time.time;
		Player.obj.playEmotion(PlayerEmotions.Fall,100);
		Player.obj.effects.enableFireFeets();
		Interface.obj.setTooltip("maxSpeed");
		while(Time.time < (startTime + inTransitionTime)){
			float delta = (Time.time - startTime)/inTransitionTime;
			// Halfway through the ramp with a multiplier of 1.5, delta 0.5 gives a player speed
			// factor of 1.25.
			Player.obj.speedMultiplier = Mathf.Lerp(1f, speedMultiplier, delta);
			yield return new WaitForEndOfFrame();
		}
		Player.obj.speedMultiplier = speedMultiplier;
		
		startTime = Time.time;
		while(Time.time < (startTime + speedTime)){
			setProgress(1-(Time.time - startTime)/speedTime);
			yield return new WaitForEndOfFrame();
		}

		setProgress(0);
		
		startTime = Time.time;
		while(Time.time < (startTime + outTransitionTime)){
			float delta = (Time.time - startTime)/outTransitionTime;
			Player.obj.speedMultiplier = Mathf.Lerp(speedMultiplier, 1, delta);
			yield return new WaitForEndOfFrame();
		}
		Player.obj.playEmotion(PlayerEmotions.Relieve,100);
		disableEffect();
		Interface.obj.disableTooltip();

		yield return new WaitForSeconds(0.6f);
		onDestroy();
	}
}

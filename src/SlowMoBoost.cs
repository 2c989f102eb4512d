/*
 * A boost that runs slowMoProcess once collected. It eases Time.timeScale from 1 to 0.3 over 0.4
 * s, holds it for slowMoTime while progress counts down from 1 to 0, and eases back over 0.3 s.
 * After a further 0.6 s it restores the normal state through disableEffect and onDestroy. Each
 * phase checks needInterrupt on every frame and ends the boost early when the player dies or Bonus
 * reports a life or slow-mo process.
 */
using UnityEngine;
using System.Collections;

public class SlowMoBoost : Boost {
	public float slowMoTime = 3;
	private float timeScale = 0.3f;	
	private float inTransitionTime = 0.4f;
	private float outTransitionTime = 0.3f;
	

	public override void collected(){
		base.collected();
		StartCoroutine("slowMoProcess");
	}

	//return true for interrupt process
	private bool needInterrupt{
		get {
			if(Player.obj.isDie){
				Time.timeScale = 1;
			}
			return (Player.obj.isDie || Bonus.inLifeProcess || Bonus.inSlowMoProcess);
		}
	}

	public override void disableEffect(){
		if(!Player.obj.isDie)
			SoundManager.obj.unMuteMusic();
		Bonus.inSlowMoProcess = false;
		Time.timeScale = 1;
	}

	private IEnumerator slowMoProcess(){
		onStart();		
		
		float startTime = Time.time;
		SoundManager.obj.playAudio("SlowMoStart", ChannelType.Default,DB.obj.getOptionsInfo().soundVolume);
		SoundManager.obj.muteMusic();
		while(Time.time < (startTime + inTransitionTime)){
			if(needInterrupt){
				onDestroy();
				yield break;
			}
			float delta = (Time.time - startTime)/inTransitionTime;
			Time.timeScale = Mathf.Lerp(1f, timeScale, delta);
			yield return new WaitForEndOfFrame();
		}
		Time.timeScale = timeScale;
		
		startTime = Time.time;
		// Time.time advances at the current timeScale, so at 0.3 a slowMoTime of 3 lasts about 10
		// real seconds.
		while(Time.time < (startTime + slowMoTime)){
			setProgress(1-(Time.time - startTime)/slowMoTime);
			if(needInterrupt){
				onDestroy();
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}

		setProgress(0);
		
		startTime = Time.time;
		SoundManager.obj.playAudio("SlowMoEnd", ChannelType.Default,DB.obj.getOptionsInfo().soundVolume);
		while(Time.time < (startTime + outTransitionTime)){
			if(needInterrupt){
				onDestroy();
				yield break;
			}
			float delta = (Time.time - startTime)/outTransitionTime;
			Time.timeScale = Mathf.Lerp(timeScale, 1f, delta);
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(0.6f);
		disableEffect();
		onDestroy();

	}
}

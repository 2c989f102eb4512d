/*
 * Animates one bubble in a repeating cycle. After a random delay it picks a point from the linked
 * OIL, then grows and rises into it over 3 to 4 seconds. It hides its surface while the particle
 * burst plays, then resets and starts again. ready stays false while a cycle runs, and bubbleBoom
 * does nothing in that state.
 */
using UnityEngine;
using System.Collections;

public class OILBubble : MonoBehaviour{
	
	public ParticleSystem particles;
	public MeshRenderer surface;
	public OIL oil;
	
	private Vector3 epicenter;
	
	[HideInInspector]
	public bool ready = true;
	
	void Start(){
		Invoke( "bubbleBoom", Random.Range(0.1f, 3f) );
	}
	void bubbleBoom(){
		if(!ready){
			return;
		}
		
		epicenter = oil.getEpicenter() + Vector3.down * 0.1f;
		StartCoroutine( "bubbleBoomCor" );
	}
	
	IEnumerator bubbleBoomCor(){
		ready = false;
		Vector3 startPoint = epicenter + Vector3.down;
		Vector3 defScale = Vector3.zero;
		Vector3 needScale = Vector3.one * Random.Range(0.4f, 0.8f);
		float duration = Random.Range( 3f, 4f );
		
		float startTime = Time.time;
		
		while(Time.time < startTime + duration){
			float delta = Ani.Linear( Time.time - startTime, 0f, 1f, duration );
			transform.localScale = Vector3.Lerp(defScale, needScale, delta);
			transform.position = Vector3.Lerp(startPoint, epicenter, delta);
			
			yield return new WaitForEndOfFrame();
		}
		transform.localScale = needScale;
		transform.position = epicenter;
		
		surface.enabled = false;
		particles.Play();
		// Waits for the particle lifetime plus 0.3 seconds before the bubble resets.
		yield return new WaitForSeconds( particles.startLifetime + 0.3f );
		transform.localScale = defScale;
		surface.enabled = true;
		
		ready = true;
		bubbleBoom();
	}
}

/*
 * Tweens a material's _BumpAmt float from startDistortion to endDistortion over duration seconds.
 * It runs once at start when playOnStart is set, and uses the renderer's own material if none is
 * assigned.
 */
using UnityEngine;
using System.Collections;

public class AnimateDistortion : MonoBehaviour {
	
	public Material material;
	public float startDistortion = 10.0f;
	public float endDistortion;
	public float duration = 1.0f;
	public bool playOnStart;
	
	void Start ()
	{
		if(playOnStart)
		{
			turnOn();
		}
	}
	
	private void turnOn()
	{
		if(material == null )
		{
			material = renderer.material;
		}
		
		StartCoroutine("distortionCor");
	}
	
	IEnumerator distortionCor()
	{
		float startTime = Time.time;
		
		while(Time.time < startTime + duration)
		{
			// delta runs from 0 to 1 across the duration. With start 10, end 0 and duration 1,
			// half a second in gives 5.
			float delta = (Time.time - startTime) / duration;
			material.SetFloat ("_BumpAmt",Mathf.Lerp(startDistortion,endDistortion,delta));
			yield return new WaitForEndOfFrame();
		}
		
		// Sets the exact end value, since the loop exits before delta reaches 1.
		material.SetFloat ("_BumpAmt",endDistortion);
	}
	
	
	
}

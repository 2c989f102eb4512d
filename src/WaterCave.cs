/*
 * When a Player-tagged collider enters the trigger, blends fog start distance and two materials'
 * distortion, specular and color over duration, then hides the camera water plane.
 */
using UnityEngine;
using System.Collections;

public class WaterCave : MonoBehaviour {

	public Transform cameraWaterPlane,water;
	public float duration=2;
	public Color waterColor=Color.white;
	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Player")
		{
			StartCoroutine("transitionCor");
		}
	}
	
	IEnumerator transitionCor()
	{
		float startTime=Time.time;
		float fogDenisty=RenderSettings.fogDensity;
		float fogDist=RenderSettings.fogStartDistance;
		
		Material waterMat=water.renderer.material;
		Material camPlane=cameraWaterPlane.renderer.material;
		
		float planeDistortion=camPlane.GetFloat("_BumpAmt");
		
		
		Color defWaterColor=waterMat.GetColor("_Color");
		while(Time.time<startTime+duration)
		{
	
			// With duration 2, at 1 s delta is 0.5 and fog start sits halfway between its old
			// value and 18.
			float delta=(Time.time-startTime)/duration;
		
			RenderSettings.fogStartDistance=(18-fogDist)*delta+fogDist;
			camPlane.SetFloat("_BumpAmt",planeDistortion-planeDistortion*delta);
			waterMat.SetFloat("_BumpAmt",7*delta);
			waterMat.SetFloat("_SpecIntens",delta);
		
			waterMat.SetColor("_Color",Color.Lerp(defWaterColor,waterColor,delta));
			
			
			yield return new WaitForEndOfFrame();
		}
		
		// The loop ends before delta reaches 1, so distortion is zeroed explicitly before the
		// plane is disabled.
		camPlane.SetFloat("_BumpAmt",0);
		cameraWaterPlane.gameObject.SetActive(false);
		
	}
}

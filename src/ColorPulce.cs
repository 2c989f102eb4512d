/*
 * Pulses a color between startColor and endColor each Update, on the material property named by
 * propertyName (or _Color when it is empty), or on the sprite color when a SpriteRenderer exists.
 */
using UnityEngine;
using System.Collections;

public class ColorPulce : MonoBehaviour {
	public Color startColor = Color.white;
	public Color endColor = Color.black;
	public string propertyName = string.Empty;
	public float startTtransition = 2;
	public int materialIndex = 0;

	public float periodDenominator = 1;

	private Color bufferColor;

	private Material material;
	private bool ready = false;

	private SpriteRenderer sprite;

	private float localTime;

	void Start () {
		material = renderer.materials[materialIndex]; 
		sprite = transform.GetComponent<SpriteRenderer>();
		localTime = Time.time;
		ready = true;
	}
	
	IEnumerator getReady () {
		  
		float startTime = Time.time;
		float endTime = startTime + startTtransition;
		Color defColor = material.GetColor ("_Color");
		
		while (Time.time <= endTime) {	
			if (sprite != null){
				// The weight falls from 1 to 0 over startTtransition, so the color starts at the
				// material's default and ends on the pulse.
				sprite.color = Color.Lerp (Color.Lerp (startColor, endColor, Mathf.PingPong (Time.time, 1)), defColor, (endTime - Time.time) / startTtransition);
			}else{
				material.SetColor ("_Color", Color.Lerp (Color.Lerp (startColor, endColor, Mathf.PingPong (Time.time, 1)), defColor, (endTime - Time.time) / startTtransition));
			}
			yield return new WaitForEndOfFrame();
		}	
	}	
	
	void Update () {
		if (ready) {
			
			// With periodDenominator 2, localTime runs at half speed, so one sweep from start to
			// end color takes two seconds; the sprite branch ignores it and uses game time.
			localTime += Time.deltaTime / periodDenominator;
			
			if (sprite == null){
				material.SetColor (propertyName.Length > 0 ? propertyName : "_Color", Color.Lerp (startColor, endColor, Mathf.PingPong (localTime, 1)));
			}else{
				sprite.color = Color.Lerp (startColor, endColor, Mathf.PingPong (Time.time, 1));
			}
		}
	}
}

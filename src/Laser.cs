/*
 * Draws a pulsing, scrolling beam along this object's forward axis to the nearest solid surface.
 * It also resizes an optional box collider and moves an optional hit-point dot to match. TurnOn
 * and TurnOff switch the beam, collider and dot together, and Update does its work only while
 * active.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(LineRenderer))]
public class Laser : MonoBehaviour {
	
	public float scrollSpeed = 0.5f;
	public float pulseSpeed = 1.5f;
	public float noiseSize = 1f;
	public Transform dot;
	public float maxWidth = 0.5f;
	public float minWidth = 0.2f;
	
	private LineRenderer line;
	private float aniTime;
	private float aniDir = 1f;
	private bool active = true;
	private BoxCollider boxCol;
	
	void Start(){
		line = transform.GetComponent<LineRenderer>();
		boxCol = transform.GetComponent<BoxCollider>();
		// Two vertices: the emitter and the hit point.
		line.SetVertexCount(2);
	}
	
	/// <summary>
	/// Slowly drifts aniDir around 1 by blending 90% old value with 10% random. It also pulls
	/// minWidth toward 0.1–1 with an 80/20 blend.
	/// </summary>
	IEnumerator ChoseNewAnimationTargetCoroutine(){
		while(true){
			aniDir = aniDir * 0.9f + Random.Range(0.5f, 1.5f)*0.1f;
			yield return new WaitForEndOfFrame();
			minWidth = minWidth*0.8f + Random.Range(0.1f, 1f) * 0.2f;
			// 1 + value*2 - 1 gives a wait of between 0 and 2 seconds.
			yield return new WaitForSeconds(1f + Random.value*2f - 1f);
		}
	}
	
	void TurnOn() {
		active = true;
		
		if(boxCol != null) {
			boxCol.enabled = true;
		}
		if(line != null) {
			line.enabled = true;
		}
		if(dot != null) {
			dot.gameObject.SetActive(true);
		}
	}
	
	void TurnOff() {
		active = false;
		
		if(boxCol != null) {
			boxCol.enabled = false;
		}
		if(line != null) {
			line.enabled = false;
		}
		if(dot != null) {
			dot.gameObject.SetActive(false);
		}
	}
	
	// Animate the scroll and pulse
	void Update () {
		if(active) {
			// Casts up to 30 units and keeps the nearest non-trigger hit closer than 20; length
			// becomes 15 below when nothing qualifies.
			RaycastHit[] raycastHitArr = Physics.RaycastAll(transform.position, transform.forward, 30f);
			
			Vector3 hitPoint = Vector3.zero;
			Vector3 hitNormal = Vector3.zero;
			
			float length = 20f;
			for(int i = 0; i < raycastHitArr.Length; i++) {
				if(!raycastHitArr[i].collider.isTrigger && raycastHitArr[i].distance < length) {
					length = raycastHitArr[i].distance;
					hitPoint = raycastHitArr[i].point;
					hitNormal = raycastHitArr[i].normal;
				}
			}
			
			// A zero hit point means no hit was found, so the beam, its texture and its collider
			// are 15 units long.
			if(hitPoint.magnitude == 0) {
				length = 15f;
				hitPoint = transform.position + transform.forward * length;
			}
			
			line.SetPosition(0, transform.position);
			line.SetPosition(1, hitPoint);
			
			// The main texture scrolls by an accumulated offset, while the noise offset is set
			// from absolute time in the opposite direction.
			Vector2 offsetVec = renderer.material.mainTextureOffset;
			offsetVec.x += Time.deltaTime * aniDir * scrollSpeed;
			renderer.material.mainTextureOffset = offsetVec;
			
			renderer.material.SetTextureOffset("_NoiseTex", new Vector2(-Time.time * aniDir * scrollSpeed, 0)); 
			
			Vector2 scaleVec = renderer.material.mainTextureScale;
			// Tiling grows with length so texture density stays even; a 15-unit beam tiles 1.5
			// times.
			scaleVec.x = 0.1f * length;
			renderer.material.mainTextureScale = scaleVec;
			renderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f * length * noiseSize, noiseSize)); 
			
			// PingPong swings 0 to 1 and back, minWidth sets the floor, and maxWidth scales the
			// result. With minWidth 0.2 and maxWidth 0.5, widths range from 0.1 to 0.5.
			float width = Mathf.PingPong(Time.time * pulseSpeed, 1);
			width = Mathf.Max(minWidth, width) * maxWidth;
			
			line.SetWidth(width, width);
			
			if(boxCol != null) {
				Vector3 newSize = boxCol.size;
				Vector3 newCenter = boxCol.center;
				
				// In local space, the collider runs from the emitter to the hit point: its depth
				// equals length and its center sits at half that.
				newSize.z = length;
				newCenter.z = length / 2f;
				
				boxCol.size = newSize;
				boxCol.center = newCenter;
			}
			
			if(dot != null) {
				// The dot sits a tenth of a unit off the surface along the normal and faces along
				// it.
				dot.position = hitPoint + hitNormal / 10f;
				dot.LookAt(dot.position + hitNormal);
			}
		}
	}
}

/*
 * Switches on a light and ramps its intensity up from minIntens when an object with the configured
 * tag enters the trigger. For ground traps, a player carrying the ground-trap shield defers the
 * ramp. The ramp then starts once, while the player stays inside, after the shield type changes.
 */
using UnityEngine;
using System.Collections;

public class dynamicLightIntens : MonoBehaviour {
	
	public Light lightObj;
	public string tag = "Player";
	
	public float chgTime = 1.0f;
	
	public bool isOn;
	
	public bool isGroundTrap;
	public float minIntens;
	public float maxIntens;
	bool done;
	
	float step;
	bool done2;
	
	bool checkShield;
	
	void Start () {
		if (lightObj != null)
			if (chgTime != 0)
			{
				done = true;
				lightObj.enabled = false;
			}
		
		if (isOn && lightObj != null) lightObj.enabled = true;
		
		// step is the increase per 0.01-second tick; for example, min 0, max 2 and chgTime 1 give
		// 0.02 per tick over about 100 ticks.
		step = (maxIntens - minIntens) / (chgTime * 100);
	}
	
	void OnTriggerEnter (Collider other) {
		
		if ((other.tag == tag) && (done) && (lightObj != null)){
			if (isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps){
				
				checkShield = true;
				return;
			}
			
			lightObj.enabled = true;
			StartCoroutine("lightIntensChange");
		}
	}
	
	void OnTriggerStay (Collider other) {
		if (checkShield && !done2 && other.tag == "Player" && Player.obj.shield.type != ShieldType.GroundTraps){
			done2 = true;
			checkShield = false;
			
			lightObj.enabled = true;
			StartCoroutine("lightIntensChange");
		}
	}
	
	void OnTriggerExit (Collider other) {
		if (other.tag == "Player"){
			checkShield = false;
		}
	}
	
	IEnumerator lightIntensChange() {
		float intens = minIntens;
		for (float i = 0f; i <= chgTime; i += 0.01f) {
			lightObj.intensity = intens;
			intens += step;
			yield return new WaitForSeconds(0.01f);
		}
	}
}

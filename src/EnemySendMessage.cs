/*
 * Trigger zone that gives each entering Enemy-tagged object that has an Enemy component a scripted
 * action. Only Jump does anything, and it passes floatData as multipliers when that array is not
 * empty.
 */
using UnityEngine;

public class EnemySendMessage : MonoBehaviour {

	public EnemyActivity activity;
	public float[] floatData;
	
	void OnTriggerEnter(Collider other){
		
		if(other.tag == "Enemy"){
			Enemy e = other.GetComponent<Enemy>();
			if(e != null){
				activityManager(e);
			}
		}
	}
	
	void activityManager(Enemy enemy){
		// The switch matches on the enum value's name.
		switch(activity.ToString()){
		case "Jump":
			if(floatData.Length > 0){
				enemy.Jump(floatData);
			} else {
				enemy.Jump();
			}
			break;
		case "Throw":
			break;
		}
	}
}

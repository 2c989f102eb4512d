/*
 * When a Player-tagged collider enters while isActive is set, waits a random delay between
 * fromToDelay.x and fromToDelay.y seconds and then takes a snapshot.
 */
using UnityEngine;
using System.Collections;
using System;

public class SnapshotTrigg : MonoBehaviour {
	public Vector2 fromToDelay;
	public bool isActive = true;
	
	void Start () {
		Interface.obj.addSnapshotTrigger(this);
	}
	
	IEnumerator prepareToSnapshot() {
		
		float delay = UnityEngine.Random.Range(fromToDelay.x, fromToDelay.y);
		yield return new WaitForSeconds(delay);
		
		UberMind.instance.snapshot(null);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player" && isActive) {
			StartCoroutine("prepareToSnapshot");
		}
	}
}

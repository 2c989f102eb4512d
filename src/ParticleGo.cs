/*
 * Trigger that sends "CanParticle" to any entering object that has a HeavyObj component.
 */
using UnityEngine;

public class ParticleGo : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		HeavyObj hObj = other.GetComponent<HeavyObj> ();
		if (hObj != null) {
			hObj.gameObject.SendMessage("CanParticle");
		}
	}
}

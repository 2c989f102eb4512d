/*
 * Turns this object into a physics body with the set mass when something tagged tagActivator hits
 * it or enters its trigger.
 */
using UnityEngine;
using System.Collections;

public class MakeObjectRigid : MonoBehaviour {
	public string tagActivator = "Untagged";
	public float mass = 5f;
	
	void OnCollisionEnter(Collision col) {
		Debug.Log(col.transform.tag + "==" + tagActivator);
		if(col.transform.tag == tagActivator) {
			StartCoroutine("makeMeRigid");
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == tagActivator) {
			StartCoroutine("makeMeRigid");
		}
	}
	
	private IEnumerator makeMeRigid() {
		// The collider stops being a trigger so the new body collides solidly.
		collider.isTrigger = false;
		gameObject.AddComponent<Rigidbody>();
		// The mass is applied after the end-of-frame wait, through the rigidbody property.
		yield return new WaitForEndOfFrame();
		if(rigidbody != null) {
			rigidbody.mass = mass;
		}
	}
}

/*
 * Launches a projectile on Shoot. It detaches the object, makes its rigidbody dynamic and sets its
 * velocity either along its forward axis or to bulletSpeed. Without a rigidbody, addRigidbody adds
 * one, waits a frame and calls Shoot again. Once launched, a collision can run a DieScenario and
 * destroy the object. The autodestroy coroutine then turns on gravity, later freezes the body, and
 * finally removes the object.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour {
	public Vector3 bulletSpeed;
	public Vector3 angularSpeed;
	public ParticleSystem particles;
	public bool freezeXaxis;
	public float forwardForce;
	public bool destroyAtCollision;
	private bool activated;
	public float autoDestroyAfter = 5;
	public float kinematicAfter = 2;
	public float gravityAfter = 2;
	
	public void Shoot (){
		if(rigidbody != null){
			transform.parent = null;
			rigidbody.isKinematic = false;
			if(forwardForce > 0f){
				rigidbody.velocity = transform.forward*forwardForce;
			}else{
				rigidbody.velocity = bulletSpeed;
			}
			rigidbody.angularVelocity = angularSpeed;
			if(collider != null)
				collider.enabled = true;
			if(particles!=null){
				particles.Play();
			}
			activated = true;	
			
			if (freezeXaxis) {
				Vector3 pos = rigidbody.position;
				pos.x = 0;
				rigidbody.position = pos;
				rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
			}
			if(gameObject.activeInHierarchy)
				StartCoroutine("autodestroy");
		}else{
			StartCoroutine("addRigidbody");
		}
	}
	
	IEnumerator addRigidbody(){
		gameObject.AddComponent<Rigidbody>();
		// The added body is configured only after the end of the frame; Shoot is then re-entered
		// and takes the rigidbody branch.
		yield return new WaitForEndOfFrame();
		rigidbody.mass = 20f;
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		Shoot();
	}
	
	void OnCollisionEnter(Collision col){
		if(activated){
			DieScenario _sc = transform.GetComponent<DieScenario>();
			if(_sc != null){
				_sc.runScenario(null, col.contacts[0].point, rigidbody.velocity);
			}
			
			if(destroyAtCollision){
				gameObject.SetActive(false);
				Destroy(gameObject);
			}
		}
	}


	IEnumerator autodestroy(){
		yield return new WaitForSeconds(gravityAfter);
		rigidbody.useGravity = true;
		yield return new WaitForSeconds(kinematicAfter);
		rigidbody.isKinematic = true;
		if(particles != null){
			particles.Stop();
		}
		// The wait runs even when autoDestroyAfter is zero or less, and in that case the object is
		// kept.
		yield return new WaitForSeconds(autoDestroyAfter);
		if(autoDestroyAfter > 0)
			Destroy(this.gameObject);
	}
}

/*
 * Breaks apart the children of epicenter when turnOn is called, either at once or after a
 * two-stage delay. boom makes each child rigidbody dynamic and, when force is positive, unparents
 * it and pushes it away from epicenter within radius. It then releases and shows the wave and
 * particles, shakes the camera, makes child colliders solid and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {

	public Transform epicenter;
	public float force;
	public float radius;
	public ParticleSystem particles;
	public float kinematicDelay;
	public float delay;
	public Transform explosionWave;
	public Transform enableCollidersInChilds;
	public bool isShake = true;

	public void turnOn(){
		if(delay > 0){
			StartCoroutine("delayMethod");
		} else {
			boom();
		}
	}

	void boom(){
		if(epicenter.childCount > 0){
			// The children are copied first because unparenting inside the loop would shift the
			// child indices.
			Transform[] pieces = new Transform[epicenter.childCount];
			for(int a = 0; a < epicenter.childCount; a++){
				pieces[a] = epicenter.GetChild(a);
			}
			for(int a=0; a < pieces.Length; a++){
				Transform _part = pieces[a];
				if(_part.rigidbody != null){
					_part.rigidbody.isKinematic = false;
					if(force > 0){
						_part.parent = null;
						_part.rigidbody.AddExplosionForce(force, epicenter.position, radius);
					}
				}
			}
		}
		if(explosionWave != null){
			explosionWave.parent = null;
			explosionWave.gameObject.SetActive(true);
		}
		if(isShake){
			Camera2D.shakeCamStatic(0.2f, 0.08f);
		}
		if(particles != null){
			// The particles are unparented so that Destroy(gameObject) does not remove them while
			// they play.
			particles.transform.parent = null;

			particles.Play();
		}
		if(enableCollidersInChilds != null){
			for(int a = 0; a < enableCollidersInChilds.childCount; a++){
				Transform obj = enableCollidersInChilds.GetChild(a);
				if(obj.collider != null){
					obj.collider.enabled = true;
					obj.collider.isTrigger = false;
				}
			}
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Waits kinematicDelay, lets the pieces fall under physics, then waits delay more before boom.
	/// </summary>
	IEnumerator delayMethod(){
		yield return new WaitForSeconds(kinematicDelay);
		if(epicenter.childCount > 0){
			for(int a = 0; a < epicenter.childCount; a++){
				Transform piece = epicenter.GetChild(a);
				if(piece.rigidbody != null){
					piece.rigidbody.isKinematic = false;
				}
			}
		}
		yield return new WaitForSeconds(delay);
		boom();
	}
}

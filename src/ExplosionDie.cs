/*
 * runScenario records a victim, turns on its ragdoll and starts explodeProcess, which hides the
 * mesh, toggles linked objects, plays effects, then pushes nearby Dynamic and Bone rigidbodies and
 * may start slow motion. objDone keeps every pushed transform so none is hit twice, and firstRun
 * allows one blast unless multipleTimes is set. boom runs a blast with no victim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionDie : DieScenario {

	public float upperForce = 1;
	public float power;
	public float radius;
	public ParticleSystem explosionParticles;
	public QualityObjects qualityParticles;
	public float slowMoRate = 0.3f;
	public float slowMoAfter;
	public float slowMoLength;
	public float cameraShakeRate;
	public float pieceMass;
	public bool makeStatic;
	public GameObject[] deactivateObjs;
	public GameObject[] activateObjs;
	public SoundObject explosionSound;
	public bool useCameraShake = true;
	public bool disableCollider;
	public bool multipleTimes;

	private SphereCollider col;
	private bool firstRun = true;

	private List<Transform> objDone;

	private float expTime = 0.1f;

	void Start (){
		objDone = new List<Transform> ();
	}

	public void boom (){
		runScenario (null, Vector3.zero);
	}

	public override void runScenario (Transform _victim, Vector3 contactPoint, Vector3 victimVelocity = default){

				// firstRun allows one run unless multipleTimes; later victims are still skipped.
				if (firstRun || multipleTimes) {

						if (_victim != null) {
						
							
								// A victim already in objDone returns before firstRun is cleared
								// or another blast starts.
								if (objDone.Contains (_victim)){ 
									return;
								}else{
									objDone.Add (_victim);
								}

			
								RagDoll doll = _victim.GetComponent<RagDoll> ();
				
								if (doll != null) {
										if (_victim.tag == "Player") {
												DB.obj.getPlayerInfo ().bombDieCount ++;
										}	
										
										// explosionProcess adds the blast to the doll after the
										// same two frames explodeProcess waits before its overlap
										// query.
										doll.turnOn (_victim.rigidbody.velocity);
										StartCoroutine ("explosionProcess", doll);
					
								}
						}
 

						firstRun = false;

						// Every call that passes the check starts its own explodeProcess, so with
						// multipleTimes each new victim sets off another blast.
						StartCoroutine ("explodeProcess");
				}
	}

	IEnumerator explodeProcess() {
		if (useCameraShake) {
			Camera2D.shakeCamStatic (0.2f, 0.08f);
		}

		// With disableCollider, col stays null and no radius change follows; otherwise the sphere
		// collider grows to radius for the blast and drops to 0 afterward.
		if (disableCollider) {
			if (transform.collider != null){
				transform.collider.enabled = false;
			}

			col = null;
		} else {
			col = transform.GetComponent<SphereCollider> ();
		}



		foreach (GameObject _obj in deactivateObjs) {
			if (_obj != null){
				_obj.SetActive (false);
			}
		}

		foreach (GameObject _aobj in activateObjs) {
			if (_aobj != null){
				_aobj.SetActive (true);
			}
		}

		if (col != null) {
			col.radius = radius;		
		}

		if (rigidbody != null && makeStatic) {
			rigidbody.isKinematic = true;
		}	

		MeshRenderer meshrend = transform.GetComponent<MeshRenderer>();
		if (meshrend != null) {
			meshrend.enabled = false;
		}

				if (explosionSound != null) {
						explosionSound.playAudio ();
				}

				if (explosionParticles != null) {
						explosionParticles.Play ();
				}

				if (qualityParticles != null) {
						qualityParticles.runParticles ();		
				}
 
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
 
		Collider[] hitColliders = Physics.OverlapSphere (transform.position, radius);
		
		foreach (Collider coll in hitColliders) {
			// Only with a positive pieceMass do Dynamic colliders gain a rigidbody; without one
			// they are skipped by the push below.
			if (coll.tag == "Dynamic" && coll.rigidbody == null && pieceMass > 0) {
				coll.gameObject.AddComponent<Rigidbody>();
			}
			
		}
		
		yield return new WaitForEndOfFrame ();
		
		// hitColliders is reused after a frame, so colliders destroyed meanwhile are skipped.
		foreach (Collider coll in hitColliders) {
			if (coll == null) {
				continue;
			}	
			

			if (coll.tag == "Dynamic" || coll.tag == "Bone"){
				if (coll.rigidbody != null) {
					if (objDone.Contains (coll.transform)){
						continue;
					}else{
						objDone.Add(coll.transform);
					}
					
					coll.transform.parent = null; 
					if (pieceMass > 0) {
						coll.rigidbody.mass = pieceMass;
					}
					coll.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
					coll.rigidbody.isKinematic = false;		
					// power is scaled by 1000: power 2 gives an impulse of 2000 at the center,
					// falling to zero at radius.
					coll.rigidbody.AddExplosionForce (power * 1000, transform.position, radius, upperForce, ForceMode.Impulse);
				} 		
			}
			
		}
		
		if (useCameraShake && cameraShakeRate > 0){
			Camera2D.shakeCamStatic (0.2f, cameraShakeRate);
		}


		if (col != null) {
			col.radius = 0;
		}

		// slowMoLength 0 disables slow motion; slowMoAfter 0 starts it at once, otherwise after
		// that many seconds.
		if (slowMoLength > 0) {
			if (slowMoAfter > 0){
				StartCoroutine ("slowMoCoroutine");
			}else{
				runSlowMo ();
			}
		}

	}

	private void runSlowMo (){
			SlowMoTrigg trigg = gameObject.AddComponent<SlowMoTrigg> ();
			trigg.transitionEnterLenth = 0.1f;
			trigg.runSlowMo (slowMoRate, slowMoLength);
	}

	IEnumerator slowMoCoroutine() {
		yield return new WaitForSeconds (slowMoAfter);
		runSlowMo ();
	}
 
	IEnumerator explosionProcess(RagDoll doll) {
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		doll.addExplosionAtPosition (transform.position, power * 1000, radius);
	}

 



	/// <summary>
	/// Grows col.radius linearly to radius over expTime: from 0.5 toward 4, after 0.05 of 0.1
	/// seconds it is 2.25.
	/// </summary>
	IEnumerator explosionCor() {
		float startTime = Time.time;
		float startRadius = col.radius;
		while(Time.time < startTime + expTime) {
			col.radius = startRadius +  (radius-startRadius)* ((Time.time - startTime)/expTime);
			yield return new WaitForEndOfFrame ();
		}
	}
}

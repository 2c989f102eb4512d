/*
 * Spawns a copy of dieParticles at each ragdoll victim and keeps it above the victim's ribcage
 * every frame. Each copy fades in over 1.5 seconds, holds for eatDuration, fades out over 2.5
 * seconds, then is deactivated. victims and victimEaters are parallel lists, index i of one
 * matching index i of the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScarabeyBath : DieScenario {

	public ParticleSystem dieParticles;
	public float eatDuration = 2;
	public Color eatColor = new Color(0.6f, 0.6f, 0.6f, 0.5f);//128

	private List<RagDoll> victims;
	private List<ParticleSystem> victimEaters;

	void Start () {
		victims = new List<RagDoll> ();
		victimEaters = new List<ParticleSystem> ();
	}

	public override void runScenario (Transform _victim, Vector3 contactPoint, Vector3 victimVelocity){
			RagDoll doll = _victim.GetComponent<RagDoll> ();

					// An eaten death is counted for a Player-tagged victim even when it has no
					// RagDoll.
					if (_victim.tag == "Player") {
							DB.obj.getPlayerInfo ().eatedDieCount ++;
						}

			if (doll != null) {
						// Both lists gain one entry together, keeping them aligned for Update;
						// entries stay after their particles fade.
						victims.Add (doll);

						GameObject victimParticle = Instantiate (dieParticles.gameObject, _victim.position, dieParticles.transform.rotation) as GameObject;
						victimEaters.Add (victimParticle.GetComponent<ParticleSystem>());

					StartCoroutine ("turnOnParticles", victimEaters[victimEaters.Count - 1]);

				}
	}
	
	IEnumerator turnOnParticles(ParticleSystem particle) {
			
			float startTime = Time.time;
			float duration = 1.5f;

			particle.startColor = eatColor;

			while (Time.time < startTime + duration) {
					float delta = (Time.time - startTime) / duration;
					// The cap tracks elapsed time: at 0.75 of 1.5 seconds, delta is 0.5 and the
					// cap is 50.
					particle.maxParticles = (int)(100 * delta);
					yield return new WaitForEndOfFrame();
				}

				particle.maxParticles = 100;
				yield return new WaitForSeconds(eatDuration);

				startTime = Time.time;
				duration = 2.5f;

				while (Time.time < startTime + duration) {
						float delta = (Time.time - startTime) / duration;
						particle.maxParticles = 100 - (int)(100 * delta);
						yield return new WaitForEndOfFrame();
				}



				particle.maxParticles = 0;
				particle.gameObject.SetActive (false);
		
	}

	void Update(){
		
		for (int i = 0; i < victimEaters.Count; i++) {
				
			victimEaters[i].transform.position = victims[i].getPart("ribcage").position + (Vector3.up * .8f) + (Vector3.right * 0.1f);
		}
	}
}

/*
 * Plays impact effects, a camera shake and particles, when the object hits or enters something
 * tagged Ground, but only once can is true.
 */
using UnityEngine;

public class HeavyObj : MonoBehaviour {
    public ParticleSystem particles;
    public QualityObjects qualityParticles;
    public float shakeRate;
	public bool dynamicHeavy;
	public bool can;
	private bool particleDone;
	public bool particleOnce = true;

	void OnCollisionEnter(Collision col) {
		// The dynamicHeavy alternative still meets the inner can check, so nothing plays while can
		// is false.
		if((can && col.collider.tag == "Ground") || 
		(dynamicHeavy && col.collider.tag == "Ground")){
			if(can){
		        // With particleOnce set, only the first qualifying collision plays effects.
		        if (!particleOnce || (particleOnce && !particleDone)) {
		            Camera2D.shakeCamStatic (shakeRate, 0.2f);
		        	ParticleSystem p = particles;
				 if (particles != null) {
					// Dynamic objects get a fresh particle copy at the first contact point, so
					// each impact has its own system. Otherwise the assigned system plays where it
					// already is.
					if(dynamicHeavy){
						particles.transform.position = col.contacts[0].point;
		     		    GameObject particlesGO = Instantiate(particles.gameObject, col.contacts[0].point, particles.transform.rotation) as GameObject ;
		    		    p = particlesGO.GetComponent<ParticleSystem>();
					}
					p.Play();
		         }
		            particleDone = true;
		        }
			}
		}
	}

	/// <summary>
	/// The trigger path ignores particleOnce but still sets particleDone. A later ground collision
	/// with particleOnce set then plays nothing.
	/// </summary>
	void OnTriggerEnter(Collider other) {
        if (other.tag == "Ground" && can) {
			if (shakeRate > 0) {Camera2D.shakeCamStatic(shakeRate, 0.2f);}
            if (particles != null) {particles.Play();}
            if (qualityParticles != null) qualityParticles.runParticles();
			particleDone = true;
        }
    }
	
	/// <summary>
	/// Sets can, which both handlers need before any effect plays.
	/// </summary>
	void CanParticle(){
		can = true;
	}
}

/*
 * On each collision, clones the first child's particle system at the first contact point, plays
 * the clone and logs its duration.
 */
using UnityEngine;

public class HitParticle : MonoBehaviour {

    ParticleSystem particle;
	// Use this for initialization
	void Start () {
        // GetChild(0) needs the object to have at least one child.
        particle = transform.GetChild(0).GetComponent<ParticleSystem>();
	}
	
    void OnCollisionEnter(Collision col) {
        if (particle != null) {
            GameObject go = Instantiate(particle.gameObject, col.contacts[0].point, particle.transform.rotation) as GameObject;
            ParticleSystem p = go.GetComponent<ParticleSystem>();
            p.Play();
            Debug.Log(p.duration);
        }
    }
}

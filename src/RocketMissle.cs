/*
 * A missile that gains a rigidbody when turnOn is called, detaches from its launcher and is pushed
 * forward. From then on FixedUpdate points its nose along its velocity. On its first collision it
 * leaves its explosion effects, camera shake, wave and sound behind and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class RocketMissle : MonoBehaviour {

	public ParticleSystem particles;
	public ParticleSystem boomParticles;
    public GameObject wave;
    public GameObject boomSoundObj;
	public float mass = 30f;
	public float force = 10f;
    public float shake = 0.2f;
    public float shakeAmount = 0.08f;

    public void turnOn() {
        StartCoroutine("shootCor");
    }

    void OnCollisionEnter(Collision col) {
        // The explosion is placed at the first contact point.
        boomParticles.transform.position = col.contacts[0].point;
        boomParticles.transform.parent = null;
        // Effects are unparented first because destroying this object would also destroy its
        // children.
        particles.transform.parent = null;
        particles.Stop();
        boomParticles.Play();
        Camera2D.shakeCamStatic(shake, shakeAmount);
        wave.transform.parent = null;
        wave.SetActive(true);

        SoundObject so = boomSoundObj.GetComponent<SoundObject>();
        if (so != null) {
            so.playAudio();
        }

        Destroy(gameObject);
    }

    IEnumerator shootCor() {
        // The new rigidbody is configured only after waiting to the end of the frame.
        gameObject.AddComponent<Rigidbody>();
        yield return new WaitForEndOfFrame();

        transform.parent = null;

        if (transform.rigidbody != null) {
            transform.rigidbody.mass = mass;
            transform.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            collider.enabled = true;
            // Acceleration mode ignores mass, so the default force of 10 gives a one-step
            // acceleration of 1000; mass affects only collisions and other forces.
            transform.rigidbody.AddForce(transform.forward * force * 100f, ForceMode.Acceleration);

            SoundObject so = transform.GetComponent<SoundObject>();
            if (so != null) {
                so.playAudio();
            }

            if (particles != null) {
                particles.Play();
            }
        }
    }

    void FixedUpdate() {
        if (transform.rigidbody != null) {
            // Without the rigidbody check, the missile would try to face along a velocity it does
            // not have yet.
            transform.LookAt(transform.position + rigidbody.velocity);
        }
    }
	
}

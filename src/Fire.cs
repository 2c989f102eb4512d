/*
 * Switches a set of particle systems, an optional quality-dependent particle group, this object's
 * collider and a light on or off together. It can also forward playAudio or stopAudio to particles
 * that carry a SoundObject. When autoTurnOff is positive, turnOn schedules turnOff through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class Fire : MonoBehaviour {
    public ParticleSystem[] particles;
    public QualityObjects qualityParticles;
    public GameObject light;
    public bool isOn;
	public bool once;
	private bool done;
	public bool colliderOff = true;
	public float autoTurnOff;
	public bool playAudioSend;

	void Start () {
		if(isOn) turnOn();
		else turnOff();
	}
	
	public void turnOn(){
		// With once set, only the first turnOn has any effect, because turnOff never clears done.
		if(once && done) return;
		done = true;
        foreach (ParticleSystem p in particles) {
            if (p == null) {continue;}
            p.Play();
            if (playAudioSend && p.GetComponent<SoundObject>())
                p.SendMessage("playAudio");
        }
        if (qualityParticles != null) qualityParticles.runParticles();
        if (collider != null) collider.enabled = true;
        if (light != null) light.SetActive(true);
		// The delay is autoTurnOff seconds of scaled time, so a paused game holds the fire on.
		if(autoTurnOff > 0.0f) StartCoroutine("delayCor");
    }

	IEnumerator delayCor(){
		yield return new WaitForSeconds(autoTurnOff);
		turnOff();
	}
	
    public void turnOff() {
        foreach (ParticleSystem p in particles) {
            if (p != null) {
                if (playAudioSend && p.GetComponent<SoundObject>())
                    p.SendMessage("stopAudio");
                p.Stop();
            }
        }
        if (qualityParticles != null) qualityParticles.stopParticles();
        // When colliderOff is false, the collider stays enabled after turnOff.
        if (collider != null & colliderOff) collider.enabled = false;
        if (light != null) light.SetActive(false);
    }
}

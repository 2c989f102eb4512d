/*
 * Trigger that plays this object's ParticleSystem when a collider tagged tagActivator enters, with
 * a chance of randomPercent. A linked sound plays with it and stops after stopSoundTime.
 */
using UnityEngine;
using System.Collections;

public class PlayParticles : MonoBehaviour {

	public bool once = false;

	public string tagActivator = "Player";
	[Range(0.0f, 1.0f)]
	public float randomPercent = 1.0f;
	public SoundObject sandSound;
	public float stopSoundTime = 2.0f;
	/// <summary>
	/// Set on any matching entry even when the roll fails, so with once the chance is taken a
	/// single time.
	/// </summary>
	bool done = false;

	void OnTriggerEnter(Collider other) {
		if (once && done) {
			return;
		}
		if (other.tag == tagActivator) {
			done = true;
			// The roll lies in 0..0.99, so randomPercent 1 always plays and 0.25 plays about a
			// quarter of the time.
			float awesomeRandom = Random.Range(0.0f, 0.99f);
			if(awesomeRandom < randomPercent) {
				playPart();
			}
		}
	}
	void playPart() {
		ParticleSystem part = this.transform.GetComponent<ParticleSystem> ();
		if (part != null) {
			part.Play();
			if(sandSound != null) {
				sandSound.SendMessage("playAudio");
				StartCoroutine("stopThisSound");
			}
		}
	}

	IEnumerator stopThisSound() {
		yield return new WaitForSeconds(stopSoundTime);
		sandSound.SendMessage("stopAudio");
	}
}

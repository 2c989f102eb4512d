// The player's voice: now and then plays a named clip (a PlayerEmotions name) on its own AudioSource.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour {

	/// <summary>
	/// Plays with the given chance in percent (100 always), unless the last one is still playing.
	/// </summary>
	public void chancePlayAudio(int percent, string clipName) {
		AudioSource source = GetComponent<AudioSource>();
		if (source.isPlaying || Random.Range(0, 100) >= percent)
			return;
		AudioClip clip = SoundManager.obj.getClip(clipName);
		if (clip == null)
			return;
		source.clip = clip;
		source.volume = GlobalVariables.soundVolume;
		source.mute = SoundObject.mute;
		source.Play();
	}
}

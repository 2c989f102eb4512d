// A level object's sound: plays its clip (by name, from SoundManager's clips) on its own AudioSource; reached by SendMessage("playAudio"/"stopAudio").
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundObject : MonoBehaviour {

	/// <summary>
	/// Set while the game is paused or the level is over: silences every sound object but those
	/// with ignoreMute (the popups' own sounds).
	/// </summary>
	public static bool mute;

	public string clipName = "";
	public float volume = 1f;
	public bool loop;
	public bool ignoreMute;

	AudioSource source {
		get { return GetComponent<AudioSource>(); }
	}

	public void turnOn() {
		playAudio();
	}

	public void playAudio() {
		playAudioByName(clipName);
	}

	public void playAudioByName(string clip) {
		AudioClip c = SoundManager.obj.getClip(clip);
		if (c == null)
			return;
		AudioSource s = source;
		s.clip = c;
		s.loop = loop;
		Update();
		s.Play();
	}

	public void stopAudio() {
		source.Stop();
	}

	void Update() {
		source.volume = volume * GlobalVariables.soundVolume;
		source.mute = mute && !ignoreMute;
	}
}

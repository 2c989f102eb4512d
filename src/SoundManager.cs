// Plays the game's sounds by name (clips from a SoundLibraty filled from Resources/Sounds) on the channels of ChannelType and the music channel; one object kept across scenes.
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	public string mainTheme = "MainTheme";
	public string ambienceTheme = "AmbienceTheme";
	public string winTheme = "WinTheme";
	public string relaxMusic = "RelaxMusic";
	// Seconds a theme takes to fade out plus the next one to fade in.
	public float musicFade = 1f;

	// One AudioSource each; the channel volume eases from 'from' to 'to' over 'length' real seconds.
	class Channel {
		public AudioSource source;
		public float volume = 1f, from = 1f, to = 1f, start, length;
		public float clipVolume = 1f;
		public bool muted;
		public AudioClip next;
		public bool nextLoop;
	}

	SoundLibraty library;
	Channel[] channels; // by ChannelType, the music last
	Channel music;
	bool soundMuted, musicMuted;

	void Awake() {
		library = gameObject.AddComponent<SoundLibraty>();
		library.soundPak = new StringSoundPack();
		// Names match ignoring case: "popup" and "Popup" are one clip, as one folder can't hold both files everywhere.
		AudioClip[] clips = Resources.LoadAll<AudioClip>("Sounds");
		library.soundPak.soundSets = new StringSoundSet[clips.Length];
		for (int i = 0; i < clips.Length; i++) {
			library.soundPak.soundSets[i] = new StringSoundSet();
			library.soundPak.soundSets[i].name = clips[i].name.ToLowerInvariant();
			library.soundPak.soundSets[i].clips = new AudioClip[] { clips[i] };
		}

		channels = new Channel[System.Enum.GetValues(typeof(ChannelType)).Length + 1];
		for (int i = 0; i < channels.Length; i++) {
			channels[i] = new Channel();
			channels[i].source = gameObject.AddComponent<AudioSource>();
			channels[i].source.playOnAwake = false;
		}
		music = channels[channels.Length - 1];
	}

	/// <summary>
	/// A name with no clip is reported and gives null.
	/// </summary>
	public AudioClip getClip(string name) {
		AudioClip clip = library.getClipByName(name.ToLowerInvariant());
		if (clip == null)
			Debug.Log("No sound clip named " + name);
		return clip;
	}

	/// <summary>
	/// A one-shot over whatever the channel plays.
	/// </summary>
	public void playAudio(string name, ChannelType channel = ChannelType.Default, float volume = 1f, Callback done = null, float pitch = 1f) {
		AudioClip clip = getClip(name);
		if (clip == null)
			return;
		Channel c = channels[(int)channel];
		c.source.pitch = pitch;
		c.source.PlayOneShot(clip, volume);
		apply(c);
	}

	/// <summary>
	/// Replaces the channel's sound with the clip looped at that volume.
	/// </summary>
	public void playLoopedAudio(string name, ChannelType channel, float volume) {
		play(channels[(int)channel], getClip(name), true, volume);
	}

	void play(Channel c, AudioClip clip, bool loop, float volume) {
		if (clip == null)
			return;
		c.next = null;
		c.clipVolume = volume;
		c.source.clip = clip;
		c.source.loop = loop;
		c.source.pitch = 1f;
		c.source.Play();
		apply(c);
	}

	public void stopPlayer(ChannelType channel) {
		channels[(int)channel].source.Stop();
	}

	/// <summary>
	/// Silences the channel until the next scene; what it plays goes on.
	/// </summary>
	public void mutePlayer(ChannelType channel) {
		channels[(int)channel].muted = true;
		apply(channels[(int)channel]);
	}

	public bool isChannelPlaying(ChannelType channel) {
		return channels[(int)channel].source.isPlaying;
	}

	public void setChannelVolumeSmooth(ChannelType channel, float volume, float duration) {
		ease(channels[(int)channel], volume, duration);
	}

	/// <summary>
	/// Eases the channel back to its default volume, 1.
	/// </summary>
	public void setDefChannelVolumeSmooth(ChannelType channel, float duration) {
		ease(channels[(int)channel], 1f, duration);
	}

	void ease(Channel c, float to, float length) {
		c.from = c.volume;
		c.to = to;
		c.start = Time.unscaledTime;
		c.length = length;
		apply(c);
	}

	public void playMainTheme() {
		playTheme(mainTheme, true, musicFade);
	}

	public void playWinTheme() {
		playTheme(winTheme, false, 0f);
	}

	public void playRelaxMusic(bool instant) {
		playTheme(relaxMusic, true, instant ? 0f : musicFade);
	}

	public void playAmbienceTheme() {
		playLoopedAudio(ambienceTheme, ChannelType.Ambience, 1f);
	}

	/// <summary>
	/// A theme already playing (or coming) goes on; with a fade the old one fades out, then the new
	/// one fades in.
	/// </summary>
	void playTheme(string name, bool loop, float fade) {
		AudioClip clip = getClip(name);
		if (clip == null || ((music.next ?? music.source.clip) == clip && music.source.isPlaying))
			return;
		if (fade > 0f && music.source.isPlaying) {
			music.next = clip;
			music.nextLoop = loop;
			ease(music, 0f, fade / 2f);
		}
		else {
			play(music, clip, loop, 1f);
			ease(music, 1f, 0f);
		}
	}

	public void muteSound() {
		soundMuted = true;
	}

	public void unMuteSound() {
		soundMuted = false;
	}

	public void muteMusic() {
		musicMuted = true;
	}

	public void unMuteMusic() {
		musicMuted = false;
	}

	void Update() {
		foreach (Channel c in channels) {
			if (c.next != null && c.volume <= 0f) {
				play(c, c.next, c.nextLoop, 1f);
				ease(c, 1f, musicFade / 2f);
			}
			apply(c);
		}
	}

	/// <summary>
	/// Volumes follow the options (GlobalVariables.musicVolume and soundVolume) as they change.
	/// </summary>
	void apply(Channel c) {
		c.volume = c.length > 0f ? Mathf.Lerp(c.from, c.to, (Time.unscaledTime - c.start) / c.length) : c.to;
		bool isMusic = c == music;
		c.source.volume = c.volume * c.clipVolume * (isMusic ? GlobalVariables.musicVolume : GlobalVariables.soundVolume);
		c.source.mute = c.muted || (isMusic ? musicMuted : soundMuted);
	}

	/// <summary>
	/// A new scene starts with the sound channels silent, unmuted and at their default volume; the
	/// music goes on.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		for (int i = 0; i < channels.Length - 1; i++) {
			channels[i].source.Stop();
			channels[i].muted = false;
			ease(channels[i], 1f, 0f);
		}
	}

	public static SoundManager obj {
		get {
			if (iAm == null) {
				GameObject go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				iAm = go.AddComponent<SoundManager>();
			}
			return iAm;
		}
	}

	static SoundManager iAm;
}

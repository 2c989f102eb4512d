// Stand-in for UnityEngine.AudioSource: keeps clip, volume, pitch, loop; a clip plays for its length (scaled by pitch) on the real-time clock until stopped.
using System;

namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, playOnAwake = true;
		bool _loop;
		float _pitch = 1f;
		// Seconds of the clip played and the longest one-shot's seconds left, both as of the real time mark.
		[NonSerialized] float played, shotLeft, mark;
		[NonSerialized] bool playing;

		float run { get { return (Time.unscaledTime - mark) * Math.Abs(_pitch); } }
		void rebase() { float e = run; if(playing) played += e; shotLeft -= e; mark = Time.unscaledTime; }
		float position { get { return played + (playing ? run : 0f); } }

		public float pitch { get { return _pitch; } set { rebase(); _pitch = value; } }
		// Turning looping off lets the clip end at the end of its current round.
		public bool loop {
			get { return _loop; }
			set { if(_loop && !value && playing && clip != null) { rebase(); played %= clip.length; } _loop = value; }
		}
		public bool isPlaying { get { return shotLeft > run || playing && clip != null && (_loop || position < clip.length); } }

		public void Play() {
			if(clip == null) return;
			rebase();
			played = 0f;
			playing = true;
		}
		public void Stop() { rebase(); playing = false; played = shotLeft = 0f; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { rebase(); shotLeft = Math.Max(shotLeft, clip.length); }

		void OnEnable() { if(playOnAwake) Play(); }
		void OnDisable() { Stop(); }
	}
}

// Stand-ins for UnityEngine.ParticleSystem and the legacy ParticleEmitter: plain state; a system plays from Play (with its child systems) until Stop, nothing is emitted.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public float duration = 5f;
		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float emissionRate = 10f;
		public int maxParticles = 1000;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
		public void Stop() { foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
		public float maxEnergy = 3f;
	}
}

// Stand-in for Unity's ParticleSystem (UnityEngine): nothing is emitted; Play/Stop set isPlaying.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;
		float startTime;

		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;
		public float startRotation { get; set; }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;

		// One that does not loop stops once its duration has passed.
		public bool isPlaying { get { return playing && (loop || Time.time < startTime + duration); } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			playing = true;
			startTime = Time.time;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}

		public void Stop()
		{
			playing = false;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.playing = false;
		}

		public void Clear() { }
		/// <summary>
		/// Simulate here does not move playback time or isPlaying, unlike Unity, which
		/// fast-forwards the system by t seconds.
		/// </summary>
		public void Simulate(float t) { }
	}
}

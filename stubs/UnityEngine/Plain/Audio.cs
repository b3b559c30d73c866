// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): nothing is heard; Play sets isPlaying.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float panLevel { get; set; } = 1f;
		public bool ignoreListenerVolume { get; set; }
		public int timeSamples { get; set; }
		public float time { get; set; }

		// A clip that does not loop stops once its length has passed.
		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				return loop || Time.time < startTime + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
			}
		}

		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		/// <summary>
		/// Does nothing here, unlike Unity, which plays the clip once through this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}

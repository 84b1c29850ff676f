// Stand-in for the Unity engine's AudioSource, AudioClip and AudioListener: nothing sounds; what plays,
// at what volume, and the one-shots played are kept as values.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		private bool paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		/// <summary>True after Play (or UnPause of a paused source) until Stop or Pause.</summary>
		public bool isPlaying { get; private set; }
		/// <summary>How many one-shots were played, and the last one.</summary>
		public int oneShotCount { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }

		public void Pause()
		{
			if (isPlaying)
				paused = true;
			isPlaying = false;
		}

		public void UnPause()
		{
			if (paused)
				isPlaying = true;
			paused = false;
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			oneShotCount++;
			lastOneShot = clip;
		}
	}
}

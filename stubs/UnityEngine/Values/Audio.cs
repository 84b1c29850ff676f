// Stand-in for the Unity engine's AudioSource, AudioClip and AudioListener: nothing sounds; whether it
// plays, at what volume, and how many one-shots played are kept as values.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		/// <summary>True after Play until Stop or Pause.</summary>
		public bool isPlaying { get; private set; }
		/// <summary>How many one-shots were played.</summary>
		public int oneShotCount { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			oneShotCount++;
		}
	}
}

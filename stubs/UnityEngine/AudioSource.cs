// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (engine absent here): no sound; play state, time, loop, pitch and mute are kept.
namespace UnityEngine
{
	// A blank clip: it has no length, so a source plays it until stopped.
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		// Seconds into the clip: set before Play to start there; Stop rewinds it.
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying = true;
		}
	}
}

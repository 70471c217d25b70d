// Stand-in for the Unity engine: audio. Nothing is heard: sources and the listener keep their settings.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panLevel = 1f, time;
		public int priority = 128;
		public bool loop, playOnAwake = true;

		public bool isPlaying { get { return false; } }

		public void Play() { }
		public void Stop() { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}

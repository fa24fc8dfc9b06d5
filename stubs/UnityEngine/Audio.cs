// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): silent.
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float length;
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public static partial class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}
}

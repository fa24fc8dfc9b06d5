// Stand-in for Unity's audio (AudioClip, AudioSource): silent.
namespace UnityEngine
{
	public partial class AudioClip : Object { }

	public partial class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}

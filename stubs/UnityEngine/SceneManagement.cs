// Stand-in for Unity's UnityEngine.SceneManagement: only the namespace, which the game names in a using.
namespace UnityEngine.SceneManagement
{
	public static partial class SceneManager { }
}

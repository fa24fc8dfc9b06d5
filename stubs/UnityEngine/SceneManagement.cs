// Stand-in for Unity's UnityEngine.SceneManagement: loads a scene through Host like Application.LoadLevel.
namespace UnityEngine.SceneManagement
{
	public static partial class SceneManager
	{
		public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
	}
}

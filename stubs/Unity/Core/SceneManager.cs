// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are builders the host registers with PlayerLoop.RegisterScene).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Additive = 1 }

	public static class SceneManager
	{
		// The game only loads additively: the scene's objects join the ones there.
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			var builder = PlayerLoop.scenes[sceneBuildIndex];
			return new AsyncOperation(() => PlayerLoop.BuildScene(builder));
		}
	}
}

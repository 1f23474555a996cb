// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are builders the host registers with PlayerLoop.RegisterScene).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		// Single mode would unload the other scenes; the game only loads additively.
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (!PlayerLoop.scenes.TryGetValue(sceneBuildIndex, out var builder))
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return new AsyncOperation(() => PlayerLoop.BuildScene(builder));
		}
	}
}

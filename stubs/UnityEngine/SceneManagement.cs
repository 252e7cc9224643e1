// Stand-in for the Unity engine (not Unity's code): scene loading. A load takes effect at the start of
// the next frame: the objects not kept by DontDestroyOnLoad go, and Engine.SceneLoader (the host's
// scene table) makes the new scene's root objects; engine scenes themselves are not written.

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.s_ActiveScene };
		}

		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestScene(sceneName, op);
			return op;
		}
	}
}

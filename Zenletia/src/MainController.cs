using UnityEngine;
using Zenletia.Support;

/// <summary>
/// Lives for the whole run: sets up the local data at boot, loads scenes and holds the web image
/// cache.
/// </summary>
public class MainController : SingletonGameobject<MainController>
{
	public WebImageDownloader webImageDownloader = new WebImageDownloader();

	public void Initialize()
	{
		_dontDestroyOnLoad();
		LocalInfo.instance.Initialize();
	}

	public void LoadScene(string sceneName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}

	/// <summary>
	/// Each scene takes its language source (one dropped with its bundle comes back here).
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		LanguageSourceList.Instance.LevelWasLoaded(level);
	}

	public void ReloadScene()
	{
		LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Runs just before the loading screen starts loading the next scene.
	/// </summary>
	public void LoadLevelPrevChange(string nextSceneName)
	{
		TLog.Log("LoadLevelPrevChange: " + nextSceneName);
	}
}

/*
 * Keeps one I2 LanguageSource object alive across scene loads. For the active scene it uses the
 * LanguageInfo whose sceneName matches, or defaultLanguageInfo when none does. Instance returns
 * the cached component, or else one found by object name, or else a new copy of a Resources
 * prefab. ApplySceneLanguage runs from Awake, LevelWasLoaded and Refresh, and it keeps, refreshes
 * or replaces the current object. When a bundle named by the current info is unloaded, the object
 * is destroyed and the state is cleared, so the next apply builds it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

using Zenletia.Support;

using I2.Loc;

public class LanguageSourceList : MonoBehaviour
{
	[Serializable]
	public class LanguageInfo
	{
		public string sceneName;
		public string path;

		public string bundleName;
		public List<string> dependencyBundleNames;
		private List<string> languageAssetNames;

		/// <summary>
		/// Dependency bundles are loaded only when bundleName is set, and before the pool builds
		/// the object that may need them.
		/// </summary>
		public LanguageSource CreateObject(Transform parentTm)
		{
			if (!string.IsNullOrEmpty(bundleName)) {
				LoadDependencyBundles ();
			}

			var obj = SingletonGameobject<GameObjectPool>.instance.CreatePoolObject (bundleName, path, parentTm, true);
			obj.name = "I2Languages";

			LanguageSource src = obj.GetComponent<LanguageSource>();
			CheckLanguageAssets (src);

			return src;
		}

		/// <summary>
		/// Matches by the text of bundleName and path, not by reference; a null target never
		/// matches.
		/// </summary>
		public bool IsSameResource(LanguageInfo target)
		{
			if (target == null) {
				return false;
			}
			if (!bundleName.Equals (target.bundleName) || !path.Equals (target.path)) {
				return false;
			}
			return true;
		}

		public void RefreshDependency(LanguageSource source)
		{
			LoadDependencyBundles ();
			CheckLanguageAssets (source);
		}

		/// <summary>
		/// When this info's own bundleName is null or empty, nothing matches, not even an empty
		/// argument.
		/// </summary>
		public bool HasBundleName(string checkBundleName)
		{
			if (string.IsNullOrEmpty (bundleName)) {
				return false;
			}
			return bundleName.Equals (checkBundleName);
		}

		private void LoadDependencyBundles()
		{
			foreach (var dependencyBundleName in dependencyBundleNames) {
				AssetBundleManager.instance.LoadAssetBundle (dependencyBundleName, true);
			}
		}

		private UnityEngine.Object LoadDependencyObject(string objName)
		{
			foreach (var dependencyBundleName in dependencyBundleNames) {
				var obj = AssetBundleManager.instance.LoadFrom<UnityEngine.Object>(dependencyBundleName, objName, true);
				if (obj != null) {
					return obj;
				}
			}

			return null;
		}

		private void CheckLanguageAssets(LanguageSource source)
		{
		}
	}

	public LanguageInfo defaultLanguageInfo;
	public List<LanguageInfo> sceneLanguageInfos;

	private LanguageInfo currentLanguageInfo;
	private LanguageSource currentLanguageObject;

	private const string PREFAB_PATH = "Prefabs/LanguageSourceList";
	private const string gameobjectName = "LanguageSourceList";

	public static LanguageSourceList Instance {
		get {
			if (_instance != null) {
				return _instance;
			}

			var go = GameObject.Find (gameobjectName);
			if (go != null) {
				_instance = go.GetComponent<LanguageSourceList>();
				if (_instance != null) {
					return _instance;
				}
			}

			var prefab = Resources.Load<LanguageSourceList>(PREFAB_PATH);
			_instance = Instantiate (prefab);
			_instance.name = gameobjectName;
			return _instance;
		}
	}
	private static LanguageSourceList _instance;

	private void Awake()
	{
		// Passing the component makes its GameObject survive scene loads, so one instance serves
		// every scene.
		DontDestroyOnLoad (this);
		ApplySceneLanguage ();
	}

	private void Start()
	{
		AssetBundleManager.instance.onUnloadAssetBundleFile += OnUnloadAssetBundleFile;
	}

	public void LevelWasLoaded(int level)
	{
		ApplySceneLanguage ();
	}

	public void Refresh()
	{
		ApplySceneLanguage ();
	}

	private void ApplySceneLanguage()
	{
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		string sceneName = scene.name;
		// Scene names must match exactly, and the first matching entry wins.
		LanguageInfo targetInfo = sceneLanguageInfos.Find(s => s.sceneName.Equals(sceneName));
		if (targetInfo == null) {
			targetInfo = defaultLanguageInfo;
		}

		if (currentLanguageInfo != null) {
			// This is a reference check: if the same entry is already in use, there is nothing to
			// do.
			if (currentLanguageInfo == targetInfo) {
				return;
			}

			// 新しく使う言語情報が前に使っていた言語情報と同じのものなのであれば、
			// 依存アセットのみを再取得する
			if (currentLanguageInfo.IsSameResource (targetInfo)) {
				targetInfo.RefreshDependency (currentLanguageObject);
				currentLanguageInfo = targetInfo;
				return;
			}
		}

		// The old source is removed and destroyed before the new one is built, so only one exists
		// at a time.
		if (currentLanguageObject != null) {
			DestroyLanguage (currentLanguageObject);
			currentLanguageObject = null;
		}

		TLog.Log ("LanguageSource create: " + sceneName);
		currentLanguageObject = targetInfo.CreateObject (transform);
		currentLanguageObject.transform.SetParent (transform);
		currentLanguageInfo = targetInfo;
	}

	private void DestroyLanguage(LanguageSource languageObj)
	{
		// The source is unregistered from LocalizationManager first, so the manager does not keep
		// a destroyed source.
		LocalizationManager.RemoveSource (languageObj);
		Destroy (languageObj.gameObject);
	}

	private void OnUnloadAssetBundleFile(string bundleName)
	{
		// 特定のアセットバンドルが解放されたら、現在使用している多言語情報を解放し
		// シーンごとに適切な情報を生成させる。
		if (currentLanguageObject == null || currentLanguageInfo == null) {
			return;
		}
		if (!currentLanguageInfo.HasBundleName (bundleName)) {
			return;
		}

		DestroyLanguage (currentLanguageObject);
		currentLanguageObject = null;
		// Clearing currentLanguageInfo too stops the next ApplySceneLanguage from taking the
		// same-resource shortcut, which forces a fresh CreateObject.
		currentLanguageInfo = null;
	}
}

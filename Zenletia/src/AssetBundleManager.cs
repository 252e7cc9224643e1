using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

/// <summary>
/// Asset bundles by name (lowercase, as Unity names them). A bundle is read from the downloaded copy
/// under persistentDataPath/AssetBundles when there is one, else from the copy shipped with the game
/// (Bundles/ under Application.dataPath). A listed bundle is expired when its downloaded copy is
/// missing or was downloaded for another hash; downloads come from the patch server (the setting
/// ZENLETIA_PATCH_URL, with the server's assetBundleDownloadUrlBase).
/// </summary>
public class AssetBundleManager : SingletonGameobject<AssetBundleManager>
{
	private const string DEFAULT_PATCH_URL = "http://localhost:8080/";
	private const string HASH_KEY = "AssetBundleHash.";

	public event Action<string> onUnloadAssetBundleFile;

	private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
	private Dictionary<string, AssetBundleInfo> bundleInfos = new Dictionary<string, AssetBundleInfo>();
	private HashSet<string> cancelledAsyncLoads = new HashSet<string>();

	private void Awake()
	{
		_dontDestroyOnLoad();
	}

	private static string DownloadFolder
	{
		get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
	}

	private static bool IsDownloaded(string bundleName)
	{
		string path = Path.Combine(DownloadFolder, bundleName);
		return File.Exists(path) || Directory.Exists(path);
	}

	private AssetBundle GetBundle(string bundleName)
	{
		bundleName = bundleName.ToLowerInvariant();
		AssetBundle bundle;
		if (loadedBundles.TryGetValue(bundleName, out bundle))
		{
			return bundle;
		}
		AssetBundleInfo info;
		bool current = !bundleInfos.TryGetValue(bundleName, out info) || PlayerPrefs.GetString(HASH_KEY + info.bundleName) == info.hash;
		string path = IsDownloaded(bundleName) && current ? Path.Combine(DownloadFolder, bundleName) : Path.Combine(Application.dataPath, "Bundles", bundleName);
		bundle = AssetBundle.LoadFromFile(path);
		if (bundle != null)
		{
			loadedBundles[bundleName] = bundle;
		}
		return bundle;
	}

	public void LoadAssetBundle(string bundleName, bool keepLoaded)
	{
		GetBundle(bundleName);
	}

	/// <summary>
	/// Null when the bundle or the asset is not there; quiet leaves that unlogged.
	/// </summary>
	public T LoadFrom<T>(string bundleName, string assetName, bool quiet = false) where T : UnityEngine.Object
	{
		AssetBundle bundle = GetBundle(bundleName);
		T asset = bundle == null ? null : bundle.LoadAsset<T>(assetName);
		if (asset == null && !quiet)
		{
			TLog.LogWarning("AssetBundleManager> not found: " + bundleName + "/" + assetName);
		}
		return asset;
	}

	public void LoadFileAsync<T>(string bundleName, string assetName, Action<T> onLoaded) where T : UnityEngine.Object
	{
		cancelledAsyncLoads.Remove(bundleName + "/" + assetName);
		StartCoroutine(LoadLater(bundleName, assetName, onLoaded));
	}

	private IEnumerator LoadLater<T>(string bundleName, string assetName, Action<T> onLoaded) where T : UnityEngine.Object
	{
		yield return null;
		if (!cancelledAsyncLoads.Remove(bundleName + "/" + assetName))
		{
			onLoaded(LoadFrom<T>(bundleName, assetName));
		}
	}

	public void RemoveAsyncLoadFile(string bundleName, string assetName)
	{
		cancelledAsyncLoads.Add(bundleName + "/" + assetName);
	}

	public void GetExpiredAssetBundleInfos(Action<List<AssetBundleInfo>> onResult)
	{
		List<AssetBundleInfo> expired = new List<AssetBundleInfo>();
		if (SharedData.instance.assetBundleInfos != null)
		{
			foreach (AssetBundleInfo info in SharedData.instance.assetBundleInfos)
			{
				if (!IsDownloaded(info.bundleName) || PlayerPrefs.GetString(HASH_KEY + info.bundleName) != info.hash)
				{
					expired.Add(info);
				}
			}
		}
		onResult(expired);
	}

	/// <summary>
	/// Takes the server's list as the current bundles: a downloaded copy of a listed bundle is read
	/// only while it was downloaded for the listed hash.
	/// </summary>
	public void SetAssetBundleInfos()
	{
		bundleInfos.Clear();
		foreach (AssetBundleInfo info in SharedData.instance.assetBundleInfos ?? new List<AssetBundleInfo>())
		{
			bundleInfos[info.bundleName.ToLowerInvariant()] = info;
		}
	}

	/// <summary>
	/// A bundle file (fileName = the bundle name) is saved as it is; a ".zip" is unpacked into a
	/// folder named after the bundle. The size is checked against info.size.
	/// </summary>
	public void DownloadAssetBundle(AssetBundleInfo info, Action<float> onProgress, Action<AssetBundleInfo> onComplete, Action<FileDownloader.RequestState> onFail)
	{
		string patch = Environment.GetEnvironmentVariable("ZENLETIA_PATCH_URL");
		Uri baseUri = new Uri(new Uri(string.IsNullOrEmpty(patch) ? DEFAULT_PATCH_URL : patch), SharedData.instance.assetBundleDownloadUrlBase ?? string.Empty);
		string url = new Uri(baseUri, info.fileName).ToString();
		bool zipped = info.fileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase);

		string target = Path.Combine(DownloadFolder, info.bundleName);
		if (Directory.Exists(target))
		{
			Directory.Delete(target, true);
		}
		if (File.Exists(target))
		{
			File.Delete(target);
		}

		FileDownloader.OnDownloadProgressChangedDelegate progress = null;
		FileDownloader.OnDownloadCompleteDelegate complete = null;
		FileDownloader.OnDownloadErrorDelegate error = null;
		Action stopListening = () =>
		{
			FileDownloader.OnDownloadProgressChanged -= progress;
			FileDownloader.OnDownloadComplete -= complete;
			FileDownloader.OnDownloadError -= error;
		};
		progress = (fileUrl, rate) =>
		{
			if (fileUrl == url && onProgress != null)
			{
				onProgress(rate);
			}
		};
		complete = fileUrl =>
		{
			if (fileUrl != url)
			{
				return;
			}
			stopListening();
			PlayerPrefs.SetString(HASH_KEY + info.bundleName, info.hash);
			PlayerPrefs.Save();
			onComplete(info);
		};
		error = state =>
		{
			if (state.Url != url)
			{
				return;
			}
			stopListening();
			onFail(state);
		};
		FileDownloader.OnDownloadProgressChanged += progress;
		FileDownloader.OnDownloadComplete += complete;
		FileDownloader.OnDownloadError += error;

		FileDownloader.DownloadFile(url, zipped ? Path.Combine("AssetBundles", info.bundleName) : "AssetBundles", info.bundleName, info.size,
			zipped ? FileDownloader.DownloadType.UNZIP : FileDownloader.DownloadType.DOWNLOAD);
	}

	public void UnloadBundles(List<string> bundleNames)
	{
		foreach (string name in bundleNames)
		{
			string key = name.ToLowerInvariant();
			AssetBundle bundle;
			if (loadedBundles.TryGetValue(key, out bundle))
			{
				bundle.Unload(false);
				loadedBundles.Remove(key);
				if (onUnloadAssetBundleFile != null)
				{
					onUnloadAssetBundleFile(key);
				}
			}
		}
	}

	public List<string> GetLoadedAssetBundleNames()
	{
		return new List<string>(loadedBundles.Keys);
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads web images (notices, banners) once and keeps them by url. The image host of a url is
/// replaced by the setting ZENLETIA_CDN_URL when it is set.
/// </summary>
public class WebImageDownloader
{
	private Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

	public bool HasImage(string url)
	{
		return images.ContainsKey(url);
	}

	public Texture GetImage(string url)
	{
		Texture2D image;
		images.TryGetValue(url, out image);
		return image;
	}

	/// <summary>
	/// Both callbacks run once the request ends, on failure too: onDone with false, onTexture with
	/// null.
	/// </summary>
	public void Request(string url, Action<bool> onDone = null, Action<Texture2D> onTexture = null)
	{
		MainController.instance.StartCoroutine(Download(url, onDone, onTexture));
	}

	private IEnumerator Download(string url, Action<bool> onDone, Action<Texture2D> onTexture)
	{
		if (!HasImage(url))
		{
			WWW www = new WWW(Locate(url));
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				images[url] = www.texture;
			}
		}

		Texture2D image = GetImage(url) as Texture2D;
		if (onDone != null)
		{
			onDone(image != null);
		}
		if (onTexture != null)
		{
			onTexture(image);
		}
	}

	private static string Locate(string url)
	{
		string cdn = Environment.GetEnvironmentVariable("ZENLETIA_CDN_URL");
		if (string.IsNullOrEmpty(cdn))
		{
			return url;
		}
		Uri uri = new Uri(url);
		return new Uri(new Uri(cdn), uri.PathAndQuery.TrimStart('/')).ToString();
	}

	public void UnloadImages()
	{
		images.Clear();
	}
}

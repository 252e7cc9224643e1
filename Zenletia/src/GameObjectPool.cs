/*
 * Keeps instantiated bundle prefabs for reuse, keyed by "bundle/asset". CreatePoolObject pops a
 * hidden object from that key's stack; only when none is left does it load the prefab, instantiate
 * it and record its key. DestroyPoolObject hides a recorded object and pushes it back, and really
 * destroys any other. Preload calls its callback one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Objects made from bundle prefabs, kept for reuse: a destroyed one is only hidden, and the next
/// request for the same prefab takes it back.
/// </summary>
public class GameObjectPool : SingletonGameobject<GameObjectPool>
{
	private Dictionary<GameObject, string> keys = new Dictionary<GameObject, string>();
	private Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();

	public void Preload(Action done)
	{
		StartCoroutine(PreloadNextFrame(done));
	}

	private IEnumerator PreloadNextFrame(Action done)
	{
		yield return null;
		done();
	}

	public GameObject CreatePoolObject(string bundleName, string assetName, Transform parent, bool active)
	{
		string key = bundleName + "/" + assetName;
		Stack<GameObject> free;
		GameObject obj = null;
		// Pooled objects that Unity has already destroyed compare equal to null, so they are
		// dropped until a live one turns up or the stack runs out.
		while (obj == null && pool.TryGetValue(key, out free) && free.Count > 0)
		{
			obj = free.Pop();
		}
		if (obj == null)
		{
			GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>(bundleName, assetName);
			if (prefab == null)
			{
				return null;
			}
			obj = Instantiate(prefab);
			obj.name = assetName;
			keys[obj] = key;
		}
		obj.transform.SetParent(parent, false);
		obj.SetActive(active);
		return obj;
	}

	public void DestroyPoolObject(GameObject obj)
	{
		string key;
		if (obj == null || !keys.TryGetValue(obj, out key))
		{
			Destroy(obj);
			return;
		}
		obj.SetActive(false);
		if (!pool.ContainsKey(key))
		{
			pool[key] = new Stack<GameObject>();
		}
		pool[key].Push(obj);
	}
}

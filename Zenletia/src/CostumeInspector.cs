using System;
using UnityEngine;
using Zenletia.Support;

/// <summary>
/// Costumes worn by the characters: a costume is the prefab "SPINE_ID" (a Spine object's name and a
/// costume id) of the "costume" bundle.
/// </summary>
public class CostumeInspector
{
	/// <summary>
	/// The costume the player wears when none was chosen.
	/// </summary>
	private const string BASIC_COSTUME_ID = "01";

	private static CostumeInspector _instance;

	public static CostumeInspector instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CostumeInspector();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The hash of the costume data the client holds, posted with the world and stage requests;
	/// null while it holds none.
	/// </summary>
	public string costumeHash;

	/// <summary>
	/// Attaches the player's own costume (PlayerPrefs LocalInfo.COSTUME_ID) of the given Spine
	/// object.
	/// </summary>
	public GameObject AttachCostumeObjectByMe(GameObject parent, string spineName, Vector3 position, Vector3 scale)
	{
		string costumeId = PlayerPrefs.GetString(LocalInfo.COSTUME_ID, BASIC_COSTUME_ID);
		return AttachCostumeObjectById(parent, spineName, costumeId, position, scale, null);
	}

	/// <summary>
	/// Makes the costume under parent at the given local position and scale, then hands it to
	/// onAttached (when given). Null, and nothing attached, when the bundle has no such costume.
	/// </summary>
	public GameObject AttachCostumeObjectById(GameObject parent, string spineName, string costumeId, Vector3 position, Vector3 scale, Action<GameObject> onAttached)
	{
		GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("costume", spineName + "_" + costumeId, true);
		if (prefab == null)
		{
			return null;
		}

		GameObject costume = NGUITools.AddChild(parent, prefab);
		costume.transform.localPosition = position;
		costume.transform.localScale = scale;
		if (onAttached != null)
		{
			onAttached(costume);
		}
		return costume;
	}
}

using UnityEngine;
using Zenletia.Model;

/// <summary>
/// The treasure book (set from the server's treasureBook) and what is shown of a treasure: its
/// texts are the terms "Text.Treasure.<treasureId>.Name", ".FullName", ".FragmentName" and ".Skill"; its
/// pictures are in the "treasure" bundle.
/// </summary>
public class TreasureInspector
{
	private static TreasureInspector _instance;

	public static TreasureInspector instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TreasureInspector();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every treasure of the game; null until the book is loaded.
	/// </summary>
	public Treasure[] treasureBookList;

	/// <summary>
	/// Null when the book is not loaded or has no treasure with that id.
	/// </summary>
	public Treasure GetTreasureByID(string treasureId)
	{
		if (treasureBookList == null)
		{
			return null;
		}
		for (int i = 0; i < treasureBookList.Length; i++)
		{
			if (treasureBookList[i].treasureId == treasureId)
			{
				return treasureBookList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// What the treasure gives at that level; null when the treasure or the level is unknown.
	/// </summary>
	public TreasureEffect GetTreasureEffect(string treasureId, int level)
	{
		Treasure treasure = GetTreasureByID(treasureId);
		if (treasure == null || treasure.effects == null)
		{
			return null;
		}
		return treasure.effects.Find(effect => effect.level == level);
	}

	public string GetTreasureNameString(string treasureId, bool isFullName)
	{
		return I2.Loc.ScriptLocalization.Get("Text.Treasure." + treasureId + (isFullName ? ".FullName" : ".Name"));
	}

	public string GetTreasureFragmentName(string treasureId)
	{
		return I2.Loc.ScriptLocalization.Get("Text.Treasure." + treasureId + ".FragmentName");
	}

	/// <summary>
	/// The skill text of the treasure, with the value it has at that level in place of {0}.
	/// </summary>
	public string GetTreasureSkillString(string treasureId, int level)
	{
		TreasureEffect effect = GetTreasureEffect(treasureId, level);
		string text = I2.Loc.ScriptLocalization.Get("Text.Treasure." + treasureId + ".Skill");
		return effect == null ? text : string.Format(text, effect.val);
	}

	public Texture GetTextureLarge(string treasureId)
	{
		return AssetBundleManager.instance.LoadFrom<Texture>("treasure", treasureId + "_l", true);
	}

	public Texture GetTextureFragment(string treasureId)
	{
		return AssetBundleManager.instance.LoadFrom<Texture>("treasure", treasureId + "_f", true);
	}

	public Texture GetTextureFragmentBackground(int grade)
	{
		return AssetBundleManager.instance.LoadFrom<Texture>("treasure", "fragment_bg_" + grade, true);
	}

	public Texture GetTextureGrade(int grade)
	{
		return AssetBundleManager.instance.LoadFrom<Texture>("treasure", "grade_" + grade, true);
	}
}

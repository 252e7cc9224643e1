using System;
using I2.Loc;
using UnityEngine;
using Zenletia.Support;

/// <summary>
/// The language choice at first launch: the choice is saved as LANGUAGE and used at once, then the
/// layer closes and runs the action it was opened with.
/// </summary>
public class LanguageSelectLayer : LayerManager
{
	private Action onSelected;

	public override void Initialize(params object[] param)
	{
		base.Initialize(param);
		onSelected = param[0] as Action;
		Show();
	}

	private void OnClickJapanese()
	{
		Select(SystemLanguage.Japanese);
	}

	private void OnClickEnglish()
	{
		Select(SystemLanguage.English);
	}

	private void OnClickChinese()
	{
		Select(SystemLanguage.Chinese);
	}

	private void Select(SystemLanguage language)
	{
		PlayerPrefs.SetString("LANGUAGE", language.ToString());
		PlayerPrefs.Save();
		if (LocalizationManager.HasLanguage(language.ToString()))
		{
			LocalizationManager.CurrentLanguage = language.ToString();
		}
		SceneManager.instance.HideLayer(onSelected);
	}
}

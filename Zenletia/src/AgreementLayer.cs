using System;
using Zenletia.Support;

/// <summary>
/// The terms of use at first launch; agreeing closes it and runs the action it was opened with.
/// </summary>
public class AgreementLayer : LayerManager
{
	private Action onAgree;

	public override void Initialize(params object[] param)
	{
		base.Initialize(param);
		onAgree = param[0] as Action;
		Show();
	}

	private void OnClickAgree()
	{
		SceneManager.instance.HideLayer(onAgree);
	}
}

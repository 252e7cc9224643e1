using System;
using UnityEngine;
using Zenletia.Support;

/// <summary>
/// A message with OK, and Cancel unless it only informs (GENERAL). Each button closes the popup and
/// then runs the caller's action for it.
/// </summary>
public class PopupLayer : LayerManager
{
	public enum PopupType
	{
		APPLICATION_QUIT,
		CONFIRM,
		GENERAL,
	}

	public UILabel messageLabel;
	public GameObject cancelButton;

	private Action okCallback;
	private Action cancelCallback;

	/// <summary>
	/// param: message, PopupType, OK action, Cancel action, pivot of the message.
	/// </summary>
	public override void Initialize(params object[] param)
	{
		base.Initialize(param);

		messageLabel.text = (string)param[0];
		cancelButton.SetActive((PopupType)param[1] != PopupType.GENERAL);
		okCallback = param[2] as Action;
		cancelCallback = param[3] as Action;
		messageLabel.pivot = (UIWidget.Pivot)param[4];

		Show();
	}

	private void OnClickOK()
	{
		SceneManager.instance.HideLayer(okCallback);
	}

	private void OnClickCancel()
	{
		SceneManager.instance.HideLayer(cancelCallback);
	}
}

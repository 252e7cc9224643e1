using I2.Loc;
using UnityEngine;

/// <summary>
/// The message shown while the boot signs in and loads the player's data.
/// </summary>
public class IntroInitLayer : MonoBehaviour
{
	public enum Message
	{
		LINE_LOGIN,
		GET_BASIC_INFO,
		GAME_SERVER_LOGIN,
	}

	public UILabel messageLabel;

	public void Show(int message)
	{
		gameObject.SetActive(true);
		messageLabel.text = ScriptLocalization.Get("Text.Intro." + (Message)message);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}

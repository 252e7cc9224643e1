using System.Collections;
using UnityEngine;

/// <summary>
/// The title background of the Intro scene.
/// </summary>
public class IntroBackground : MonoBehaviour
{
	/// <summary>
	/// Shows or hides the background, and gives it a second to appear unless the intro animation
	/// is skipped.
	/// </summary>
	public IEnumerator ShowBackground(bool show)
	{
		gameObject.SetActive(show);
		if (show && !SharedData.instance.skipIntroAnimation)
		{
			yield return new WaitForSeconds(1f);
		}
	}
}

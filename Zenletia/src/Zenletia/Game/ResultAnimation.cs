using System.Collections;
using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// The end-of-play animation on the "ResultAnimation" object, which GameManager shows when the
	/// play ends: the clear or the fail animation plays for duration seconds, then a loading
	/// animation stays until the result is shown, and ResultManager is told the animation is over.
	/// </summary>
	public class ResultAnimation : MonoBehaviour {

		public GameObject clearAnimation;
		public GameObject failAnimation;
		public GameObject loadingAnimation;
		public float duration = 2f;

		void OnEnable() {
			StartCoroutine(PlayAnimation());
		}

		IEnumerator PlayAnimation() {
			GameObject gameManager = GameObject.Find("GameManager");
			bool cleared = gameManager.GetComponent<GameManager>().GetCleared();

			loadingAnimation.SetActive(false);
			clearAnimation.SetActive(cleared);
			failAnimation.SetActive(!cleared);

			yield return new WaitForSeconds(duration);

			// The server's answer may still be on its way; ResultManager hides this with
			// HideLoadingAnimation once it shows the result.
			loadingAnimation.SetActive(true);
			gameManager.GetComponent<ResultManager>().isFinishAnimation = true;
		}

		public void HideLoadingAnimation() {
			loadingAnimation.SetActive(false);
		}
	}
}

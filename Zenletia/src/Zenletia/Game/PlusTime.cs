using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// The +3 seconds item at the end of the play: its effect object shows, and the clock runs on
	/// for three more seconds.
	/// </summary>
	public class PlusTime : MonoBehaviour {

		public float seconds = 3f;

		public void Play() {
			gameObject.SetActive(true);
			BoardController.instance.TimeManager.StartPlusTime(seconds);
		}
	}
}

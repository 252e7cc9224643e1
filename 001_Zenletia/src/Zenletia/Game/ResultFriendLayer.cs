using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// The friend who played along (its own screen is not part of this port). ResultManager
	/// shows it while the result has a companion, so its close clears that before the next step.
	/// </summary>
	public class ResultFriendLayer : ResultStepLayer {

		protected override void OnClickClose() {
			GameObject.Find("GameManager").GetComponent<ResultManager>().result.companion = null;
			base.OnClickClose();
		}
	}
}

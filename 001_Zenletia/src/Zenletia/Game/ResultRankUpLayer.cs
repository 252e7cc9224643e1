using UnityEngine;
using Zenletia.Model;

namespace Zenletia.Game {
	/// <summary>
	/// The new ranking after a play (its own screen is not part of this port). ResultManager
	/// shows it while the result has a rank-up, so its close clears that before the next step.
	/// </summary>
	public class ResultRankUpLayer : ResultStepLayer {

		protected override void OnClickClose() {
			GameResult result = GameObject.Find("GameManager").GetComponent<ResultManager>().result;
			result.rankUp = false;
			result.becameTopRanker = false;
			base.OnClickClose();
		}
	}
}

using UnityEngine;
using Zenletia.Model;

namespace Zenletia.Game {
	/// <summary>
	/// The new ranking after a play: that the user became the top ranker, or else their place
	/// among the result's friend rankings. ResultManager shows it while the result has a rank-up,
	/// so its close clears that before the next step.
	/// </summary>
	public class ResultRankUpLayer : ResultStepLayer {

		public GameObject topRanker;
		public UILabel rank;

		string[] rankPostFix = {"st", "nd", "rd", "th"};

		public override void Initialize(params object[] param) {
			base.Initialize(param);

			GameResult result = GameObject.Find("GameManager").GetComponent<ResultManager>().result;
			topRanker.SetActive(result.becameTopRanker);
			int place = result.becameTopRanker || result.friendRankings == null ? -1 : result.friendRankings.FindIndex(r => r.mine);
			rank.gameObject.SetActive(place >= 0);
			if (place >= 0) {
				// The suffix follows the list position, as on the clear screen's ranking.
				rank.text = result.friendRankings[place].rank + rankPostFix[Mathf.Min(place, 3)];
			}
		}

		protected override void OnClickClose() {
			GameResult result = GameObject.Find("GameManager").GetComponent<ResultManager>().result;
			result.rankUp = false;
			result.becameTopRanker = false;
			base.OnClickClose();
		}
	}
}

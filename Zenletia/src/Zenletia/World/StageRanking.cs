/*
 * Fills a stage ranking panel with a world best entry and friend rows, plus a swap button that
 * toggles between two views by sliding the row strip. ShowRanking sets each row's rank text, name,
 * score and photo. ShowMyRank and ShowFriendRank are called by name through swapButtonMessage, and
 * each sets that name to the other method, so the button alternates between them. Photos are
 * requested from ProfilePhotoManager only when the URL is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenletia.Support;
using Zenletia.Model;

namespace Zenletia.World
{
	public class StageRanking :UnityEngine.MonoBehaviour
	{
		public GameObject worldBestExist;
		public GameObject worldBestNotExist;
		public GameObject worldBestPic;
		public UILabel worldBestDisplayName;
		public UILabel worldBestScore;
		public GameObject worldBestNotFriendDefaultPic;
		public GameObject rankingExist;
		public GameObject rankingNotExist;
		public GameObject[] ranks;
		public GameObject swap;
		public UILabel swapText;
		public UIButtonMessage swapButtonMessage;
		public GameObject[] bars;
		public GameObject[] backGroundBg;
		public TweenPosition rankingsTweenPosition;

		/// <summary>
		/// Styling for the player's own row: white rank text with a dark orange outline, applied in
		/// AttachRankingInfo.
		/// </summary>
		private Color myRankColor = new Color (1f, 1f, 1f);
		private Color myRankBorderColor = new Color (0.7529412f, 0.28235295f, 0);

		/// <summary>
		/// Picked by list position, not by rank value: entry i gets rankPostFix[i] appended to its
		/// rank number.
		/// </summary>
		private string[]  rankPostFix = {"st", "nd", "rd", "th"};

		public void ShowRanking(List<Ranking> friendRankings, Ranking bestRanking)
		{
			// ベストレコードはフレンドじゃなくても表示
			if (bestRanking != null) {
				worldBestExist.SetActive (true);
				worldBestNotExist.SetActive (false);
				// The pictureUrl value NOT_FRIEND marks a best record that is not from a friend;
				// the default picture is shown and no photo is loaded.
				if (bestRanking.gameFriend.pictureUrl.Equals ("NOT_FRIEND")) {
					worldBestNotFriendDefaultPic.SetActive (true);
					ZenleTiaUtils.DisplayName (worldBestDisplayName, bestRanking.gameFriend.displayName);
					worldBestScore.text = bestRanking.score.ToString("n0");
				} else {
					worldBestNotFriendDefaultPic.SetActive (false);
					LoadPicture (bestRanking.gameFriend.pictureUrl, worldBestPic);
					ZenleTiaUtils.DisplayName (worldBestDisplayName, bestRanking.gameFriend.displayName);
					worldBestScore.text = bestRanking.score.ToString("n0");
				}
			}
			else {
				worldBestExist.SetActive (false);
				worldBestNotExist.SetActive (true);
			}
			
			if (friendRankings != null && friendRankings.Count > 0)
			{
				rankingExist.SetActive (true);
				rankingNotExist.SetActive (false);
				int len = friendRankings.Count;
				for (int i = 0; i < len; i++) {
					// Rows for existing entries are turned on, and background placeholders fill
					// the slots after them up to index 2; for example, two entries turn on only
					// backGroundBg[2].
					ranks[i].SetActive(true);
				}
				for (int i = len; i < 3; i++) {
					backGroundBg[i].SetActive(true);
				}
				
				for (int i = 0; i < friendRankings.Count; i++)
				{
					AttachRankingInfo(ranks[i], friendRankings[i], friendRankings[i].rank + rankPostFix[i]);
				}
				// The swap button appears only with exactly four entries, the case in which
				// ShowMyRank has a ranks[3] row to slide into view.
				if (friendRankings.Count == 4) {
					swap.SetActive(true);
				}
				
			} else {
				rankingExist.SetActive (false);
				rankingNotExist.SetActive (true);
			}
		}

		void AttachRankingInfo(GameObject go, Ranking ranking, string rank)
		{
			UILabel rankLabel = go.transform.FindChild("Rank").GetComponent<UILabel>();
			rankLabel.text = rank;
			// The player's own row gets the highlight colours and loses its Bg child.
			if (ranking.mine == true){
				rankLabel.color = myRankColor;
				rankLabel.effectStyle = UILabel.Effect.Outline;
				rankLabel.effectColor = myRankBorderColor;
				go.transform.FindChild("Bg").gameObject.SetActive(false);
			}
			ZenleTiaUtils.DisplayName(go.transform.FindChild("Name").GetComponent<UILabel>(), ranking.gameFriend.displayName);
			go.transform.FindChild("Score").GetComponent<UILabel>().text = ranking.score.ToString("n0");
			LoadPicture(ranking.gameFriend.pictureUrl, go.transform.FindChild("Pic").gameObject);
		}
		
		private void LoadPicture(string url, GameObject go)
		{
			if(string.IsNullOrEmpty(url))
				return;
			ProfilePhotoManager.instance.LoadPhoto(url, go.GetComponent<UITexture>());
		}

		/// <summary>
		/// Slides the rows 220 units left over 0.3 seconds to bring ranks[3] into view and hide
		/// ranks[0], and swaps the frame sprites of ranks[1] and ranks[2]. The bars are hidden
		/// during the slide and shown again by the onFinished handler.
		/// </summary>
		void ShowMyRank()
		{
			for (int i = 0; i < bars.Length; i++) {
				bars [i].SetActive (false);
			}
			ranks [3].SetActive (true);
			// Resetting before setting from and to makes PlayForward run the full slide from its
			// start on every call.
			rankingsTweenPosition.ResetToBeginning();
			rankingsTweenPosition.from = new Vector3(0f, 0f, 0f);
			rankingsTweenPosition.to = new Vector3(-220f, 0f, 0f);
			rankingsTweenPosition.duration = 0.3f;
			rankingsTweenPosition.PlayForward ();

			if (ranks [1].transform.FindChild ("Bg") != null) {
				ranks [1].transform.FindChild ("Bg").GetComponent<UISprite> ().spriteName = "03_up_frame02_ld";	
			}
			if (ranks [2].transform.FindChild ("Bg") != null) {
				ranks [2].transform.FindChild ("Bg").GetComponent<UISprite> ().spriteName = "03_up_frame03_ld";	
			}
			ranks [0].SetActive (false);

			// SwapButton
			swapButtonMessage.functionName = "ShowFriendRank";
			swapText.text = I2.Loc.ScriptLocalization.Get ("Text.Button.Friends");
			swapText.transform.localPosition = new Vector3 (5, 0, 0);

			// ランキングアニメーション完了時
			EventDelegate.Add (rankingsTweenPosition.onFinished, delegate {
				for (int i = 0; i < bars.Length; i++) {
					bars [i].SetActive (true);
				}
			});
		}

		/// <summary>
		/// Reverses ShowMyRank: it slides from -220 back to 0, shows ranks[0], hides ranks[3] and
		/// restores the frame sprites.
		/// </summary>
		void ShowFriendRank()
		{
			for (int i = 0; i < bars.Length; i++) {
				bars [i].SetActive (false);
			}
			ranks [0].SetActive (true);
			rankingsTweenPosition.ResetToBeginning();
			rankingsTweenPosition.from = new Vector3(-220f, 0f, 0f);
			rankingsTweenPosition.to = new Vector3(0f, 0f, 0f);
			rankingsTweenPosition.duration = 0.3f;
			rankingsTweenPosition.PlayForward ();
			if (ranks [1].transform.FindChild ("Bg") != null) {
				ranks [1].transform.FindChild ("Bg").GetComponent<UISprite> ().spriteName = "03_up_frame03_ld";	
			}
			if (ranks [2].transform.FindChild ("Bg") != null) {
				ranks [2].transform.FindChild ("Bg").GetComponent<UISprite> ().spriteName = "03_up_frame02_ld";	
			}
			ranks [3].SetActive (false);

			// SwapButton
			swapButtonMessage.functionName = "ShowMyRank";
			swapText.text = I2.Loc.ScriptLocalization.Get ("Text.Button.My");
			swapText.transform.localPosition = new Vector3 (0, 0, 0);

			// ランキングアニメーション完了時
			EventDelegate.Add (rankingsTweenPosition.onFinished, delegate {
				for (int i = 0; i < bars.Length; i++) {
					bars [i].SetActive (true);
				}
			});
		}

		void InviteFriend()
		{
			// The layer is opened only from the callback passed to SwitchToLoginUserIfGuest, with
			// HidePrevLayerType.ONE.
			SNS.instance.SwitchToLoginUserIfGuest(()=>{
				SceneManager.instance.ShowLayer("LineFriendLayer", SceneManager.HidePrevLayerType.ONE);
			});
		}
	}
}

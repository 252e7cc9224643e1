/*
 * Shows the player's result from the last ranked match: grade icon, level, profile photo,
 * shortened display name, ordinal rank and a vertical list of top rankings. The values are read
 * from SharedData and LocalInfo when the layer opens. Initialize calls Show at once, and Show uses
 * the widget references that GetRefObject stores. Pressing OK either closes the layer or, when the
 * last result carries goods or pet rewards, opens BattleRankingRewardPopup with a callback that
 * closes this layer once that popup is dismissed.
 */
using UnityEngine;
using Zenletia.Support;
using Zenletia.Model;
using Zenletia.World;
using Zenletia.Common;
using Zenletia.Serialization;
using Zenletia.Net.Api.Apiset;
using Zenletia.Net;
using System.Collections.Generic;

namespace Zenletia.Battle
{
	public class BattleRankingRewardLayer : WorldPopupLayer
	{
		private UISprite userLevelIcon;
		private UILabel  userLevelText;
		private UITexture userProfile;
		private UILabel userName;
		private UILabel userRank;
		private EndlessScrollView globalScrollView;

		public BattleRankingRewardLayer() : base()
		{
		}
		
        public override  void Initialize(params object[] param)
        {
        	base.Initialize(param);
        	Show();
        }

        protected override void GetRefObject()
        {
			userLevelIcon = transform.Find("Banner/Level/Icon").GetComponent<UISprite>();
			userLevelText = transform.Find("Banner/Level/Text").GetComponent<UILabel>();
			userProfile = transform.Find("Banner/Profile").GetComponent<UITexture>();
			userName = transform.Find("Banner/Name").GetComponent<UILabel>();
			userRank = transform.Find("Banner/Rank").GetComponent<UILabel>();
			globalScrollView = transform.Find("List").GetComponent<EndlessScrollView>();
		}

		protected override void SetActiveStatus()
		{
		}

        protected override void Show()
        {
			// Grade is zero-padded to two digits, so grade 3 gives sprite "vs_lv_03_s". With no
			// last result the level keeps the view's own.
			if(SharedData.instance.lastMatchRanking != null){
				userLevelIcon.spriteName = string.Format("vs_lv_{0}_s", SharedData.instance.lastMatchRanking.matchGrade.ToString("D2"));
				userLevelText.text = string.Format("Lv.{0}", SharedData.instance.lastMatchRanking.level);
			}
			ProfilePhotoManager.instance.LoadPhoto(SingletonGameobject<LocalInfo>.instance.User.pictureUrl, userProfile);
			string displayName = SingletonGameobject<LocalInfo>.instance.User.displayName;
			// If setting the name throws ArgumentException, the name is re-encoded from UTF-32
			// bytes to UTF-8 and set a second time; a second throw is not caught here.
			try{
				SetDisplayName(displayName);
			}catch(System.ArgumentException){
				byte[] convIn = System.Text.Encoding.UTF32.GetBytes(displayName);
				byte[] convOut = System.Text.Encoding.Convert (System.Text.Encoding.UTF32, System.Text.Encoding.UTF8, convIn);
				displayName = System.Text.Encoding.UTF8.GetString (convOut);
				SetDisplayName(displayName);
			}
			
			// A missing result or a rank of zero or less shows the fixed text instead of an
			// ordinal.
			if(SharedData.instance.lastMatchRanking != null && SharedData.instance.lastMatchRanking.ranking > 0){
				userRank.text = GetRankSuffix(SharedData.instance.lastMatchRanking.ranking);
			}else{
				userRank.text = "No Score";
			}

			// 랭킹 표기
			globalScrollView.List = SharedData.instance.lastMatchTopRankings;
			globalScrollView.Refresh();
			globalScrollView.movement = UIScrollView.Movement.Vertical;
			
            base.Show();
        }
		
		/// <summary>
		/// Names longer than six UTF-16 characters are cut to the first six plus "...", so
		/// "Alexander" becomes "Alexan...".
		/// </summary>
		private void SetDisplayName(string displayName)
		{
			if (displayName.Length > 6) {
				userName.text = displayName.Substring(0, 6) + "...";
			} else {
				userName.text = displayName;
			}
		}
		
		/// <summary>
		/// Checks the last two digits first so that 11 to 13 get "th": 112 gives "112th", while 22
		/// falls through to the last digit and gives "22nd".
		/// </summary>
		private string GetRankSuffix(int rank)
		{
			string rankString = rank.ToString();
			int temp = rank % 100;
			if(temp ==11 ||  temp ==12 || temp ==13){
				rankString += "th";
			}else{
				temp = rank % 10;
				if(temp == 1)
					rankString += "st";
				else if(temp == 2)
					rankString += "nd";
				else if(temp == 3)
					rankString += "rd";
				else
					rankString += "th";
			}
			return rankString;
		}

		/// <summary>
		/// The reward popup gets a callback that closes this layer, so the layer stays open until
		/// the popup runs its Close; with no result or no rewards the layer closes directly.
		/// </summary>
		private void OnOK()
		{
			if(SharedData.instance.lastMatchRanking != null){
				if((SharedData.instance.lastMatchRanking.goodsList != null && SharedData.instance.lastMatchRanking.goodsList.Count > 0) || (SharedData.instance.lastMatchRanking.rewardPets != null && SharedData.instance.lastMatchRanking.rewardPets.Count > 0)){
					SoundManager.instance.PlaySound("result_global_ranking", false);
					SceneManager.instance.ShowLayer("BattleRankingRewardPopup", SceneManager.HidePrevLayerType.NONE, new object[]{
						new System.Action(() => { 
							Close();
						})
					});
				}else{
					Close();
				}
			}else{
				Close();
			}
		}
		
        protected override  void Close()
        {
        	base.Close();
        }
	}
}

/*
 * Lists the rewards from the last ranked match in two fixed slots, filling goods first and pets
 * after them, then waits for OK. The ranking is captured from SharedData on Initialize. A single
 * parameter, if given, is taken as the action to run when the popup closes;
 * BattleRankingRewardLayer passes one that closes itself.
 */
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;
using Zenletia.World;

namespace Zenletia.World
{
	public class BattleRankingRewardPopup : LayerManager
	{
		private MatchLastMyRanking matchLastRanking;
		private System.Action closeAction;
		/// <summary>
		/// Four parallel arrays sized for two slots; index i holds the widgets found under
		/// "Reward/" followed by i+1.
		/// </summary>
		private GameObject[] rewards = new GameObject[2];
		private UISprite[] rewardItem = new UISprite[2];
		private UITexture[] rewardPet = new UITexture[2];
		private UILabel[] rewardAmount = new UILabel[2];
		
		public BattleRankingRewardPopup() : base()
		{
		}
		
		public override void Initialize(params object[] param)
		{
			matchLastRanking = SharedData.instance.lastMatchRanking;
			
			base.Initialize(param);
			
			// closeAction stays null unless exactly one parameter is passed.
			if (param != null && param.Length == 1)
			{
				closeAction = param[0] as System.Action;
			}

			GetRefObject();
			SetActiveStatus();
			Show();
		}
		
		protected override void GetRefObject()
		{
			for(int i=0; i<rewards.Length; i++){
				rewards[i] = transform.Find("Reward/" + (i+1)).gameObject;
				rewardItem[i] = rewards[i].transform.Find("Item").GetComponent<UISprite>();
				rewardPet[i] = rewards[i].transform.Find("Pet").GetComponent<UITexture>();
				rewardAmount[i] = rewards[i].transform.Find("Amount").GetComponent<UILabel>();
			}
		}
		
		protected override void SetActiveStatus()
		{
			
		}
		
		private void Show()
		{
			SetRewardInfo();
			Show(null, null, false);
		}
		
		private void SetRewardInfo()
		{
			if((matchLastRanking.goodsList != null && matchLastRanking.goodsList.Count > 0) || (matchLastRanking.rewardPets != null && matchLastRanking.rewardPets.Count > 0)){
				int goodsListCount = 0;
				if(matchLastRanking.goodsList != null){
					goodsListCount = matchLastRanking.goodsList.Count;
				}
				
				int rewardPetsCount = 0;
				if(matchLastRanking.rewardPets != null){
					rewardPetsCount = matchLastRanking.rewardPets.Count;
				}
				
				// Goods take the first slots and pets start at the index after the last good, so
				// one good and one pet put rewardPets[0] in slot 1. Slots not filled here keep the
				// state the prefab gave them.
				for(int i=0; i<goodsListCount; i++){
					rewards[i].SetActive(true);
					rewardItem[i].gameObject.SetActive(true);
					rewardPet[i].gameObject.SetActive(false);
					rewardItem[i].atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("world", ZenleTiaUtils.GetGoodsAtlasName(matchLastRanking.goodsList[i].goodsType), true);
					rewardItem[i].spriteName = ZenleTiaUtils.GetGoodsLargeIconName(matchLastRanking.goodsList[i].goodsType);
					// MakePixelPerfect sizes the sprite to its source before the fixed 0.6 scale
					// shrinks it.
					rewardItem[i].MakePixelPerfect();
					rewardItem[i].transform.localScale = new Vector3(0.6f, 0.6f, 0);
					rewardAmount[i].text = string.Format("x{0}", matchLastRanking.goodsList[i].amount);
				}
				for(int i=goodsListCount; i < goodsListCount + rewardPetsCount; i++){
					rewards[i].SetActive(true);
					rewardItem[i].gameObject.SetActive(false);
					rewardPet[i].gameObject.SetActive(true);
					rewardPet[i].mainTexture = PetInspector.instance.GetTextureMedium(PetInspector.instance.GetPetInfo(matchLastRanking.rewardPets[i - goodsListCount].pet, true).petString);
					rewardAmount[i].text = string.Format("x{0}", matchLastRanking.rewardPets[i - goodsListCount].amount);
				}
			}
		}
		
		private void OnOK()
		{
			Close();
		}
		
		private void Close()
		{
			// The close action is handed to HideLayer as its callback, so the caller's own close
			// runs from there.
			SceneManager.instance.HideLayer(() => {
				closeAction();
			});
		}
	}
}

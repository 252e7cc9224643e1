/*
 * Drives the stage-clear result screen. Initialize reads the GameResult from the ResultManager on
 * the "GameManager" object, picks one exit button and hides the bonus panels. It then shows the
 * layer instantly with ShowResultInfo as the callback, which fills the quest, bonus-world or
 * normal panel and starts PerformStarAnimation. That coroutine reveals stars, then starts either
 * the score or the bonus-world sequence. Both sequences run one count-up at a time through
 * StartUpdateLabel and Update, which share one set of fields and are polled through isDisplaying.
 * Each bonus popup is held open until OnCompleteBonusAnimation clears waiting.
 */
using UnityEngine;
using System;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using Zenletia.Game;
using Zenletia.Model;
using Zenletia.Quest;
using Zenletia.Support;
using Zenletia.World;
using Zenletia.Extensions;

namespace Zenletia.Game
{
	public class ResultClearLayer : LayerManager
	{
        public GameObject gameManager;
		public GameObject resultAnimation;
		public GameObject stageNum;
        public GameObject[] stars;
		public GameObject[] particles;
        public UILabel score;
        public UILabel coin;
		public UILabel diamond;
        public GameObject diamondObject;
        public UISprite diamondSprite;
        public UILabel blockForBonusWorld;
		public UILabel coinForBonusWorld;
      	public UILabel diamondForBonusWorld;
        public GameObject diamondObjectForBonusWorld;
        public UISprite diamondSpriteForBonusWorld;
		private GameObject panda;
        public GameObject ranking;
        public GameObject quest;
        public GameObject retry;
        public GameObject next;
        public GameObject home;
        public GameObject borderForNormal;
        public GameObject bottomPanelForBonusWorld;
		public GameObject borderForBonusWorld;
        public GameObject bonus;
        public GameObject bossBonus;
		public GameObject petBonus;
		public GameObject specialBonus;
		public GameObject eventBonus;
		public GameObject costumeBonus;
		public GameObject starBonus;
		public ParticleSystem bonusParticle;
		public ParticleSystem scoreBonusParticle;
       	public ParticleSystem bonusParticleForBonusWorld;
        public GameObject frameBgNormalWorld;
        public GameObject frameBgBonusWorld;
        public GameObject textXForBonusWorld;
	    public UIGrid treasureBonusGrid;

		private Zenletia.Model.GameResult result;

        private GameObject medalFrame;
        private GameObject medalEffect;

        private GameObject closeButton;

        private UILabel medalAmount;

        /// <summary>
        /// Length in seconds of each label count-up in Update.
        /// </summary>
        private float duration = 0.5f;

		/// <summary>
		/// Set before each bonus popup and polled by the coroutines; OnCompleteBonusAnimation
		/// clears it when a tween on bonus finishes.
		/// </summary>
		private bool waiting;

        /// <summary>
        /// State for the single running count-up, written by StartUpdateLabel and read by Update; a
        /// second call before the first ends redirects the animation.
        /// </summary>
        private UILabel upgradeLabel;
        private int targetValue;
        private int startValue;
        private int displayValue;
        private float displayStartTime;
        private bool isDisplaying;
		private bool isTime;

        /// <summary>
        /// Goods types listed here get the reward icon from CheckRewardType; any other type gets
        /// the small icon.
        /// </summary>
        private int[] specialRewardCuponType = {6, 7, 8, 9, 21, 39, 64};
		/// <summary>
		/// Particle spot over the coin label; the special-stage spot is used for a first-clear gift
		/// that is not coins.
		/// </summary>
		private Vector3 bonusParticleNormalPosition = new Vector3(-85, -75, 0);
		private Vector3 bonusParticleSpecialStagePosition = new Vector3(75, -75, 0);

		protected override Vector3 GetInitPosition()
		{
			return new Vector3 (0.0f, 470.0f, 0.0f);
		}


        public override void Initialize(params object[] param)
        {
            // Integer half of the spare height below 1280. For example, manualHeight 1000 gives
            // remain 140 and delta 76, so the close button moves down 76; at manualHeight 1152 or
            // more it stays put.
            int remain = (1280 - SceneManager.instance.GetComponent<UIRoot >().manualHeight) / 2;
            int delta = remain - 64;
            if (delta > 0) {
                closeButton = transform.Find("Top/Frame/Top/Close").gameObject;
				closeButton.transform.localPosition -= new Vector3 (0, delta, 0);
            }

            SharedData.instance.challengeWorldStages = null;
            // Replaces any inspector assignment; result is read from it and must be available
            // before ShowButton and the coroutines run.
            gameManager = GameObject.Find("GameManager");
			resultAnimation = GameObject.Find("ResultAnimation");
			result = gameManager.GetComponent<ResultManager>().result;
            base.Initialize(param);
            SetRefObject();
			ShowButton();
            bonus.SetActive(false);
			petBonus.SetActive (false);
			specialBonus.SetActive (false);
			eventBonus.SetActive (false);
            borderForNormal.SetActive(false);
			bottomPanelForBonusWorld.SetActive (false);
			borderForBonusWorld.SetActive (false);
			textXForBonusWorld.SetActive (false);

			// Direction NONE with zero duration makes the layer appear without a transition;
			// ShowResultInfo is passed as Show's callback.
			Hashtable args = new Hashtable();
			args.Add("direction", LayerManager.Direction.NONE);
			args.Add("duration", 0.0f);

			Show(() => {
				ShowResultInfo();
			}, args, false);



			// Leaderboard and achievement checks run only on a first clear outside the quest
			// world.
			if (!ZenleTiaUtils.IsQuestWorld () && result.firstClear) {
				GameCenterManager.instance.CheckScore (ZenleTiaUtils.GetIngameCurrentStage ());
				GameCenterManager.instance.CheckAchievement (ZenleTiaUtils.GetIngameCurrentStage ());
			}
        }

        private void SetRefObject()
        {
            // Each path must exist under this layer; if Find returns null, the .gameObject or
            // GetComponent access throws.
            panda = transform.Find("Top/Body/Panda").gameObject;
            medalFrame = transform.Find("Top/Body/Medal/Body").gameObject;
            medalEffect = transform.Find("Top/Body/Medal/Body/Effect").gameObject;
            medalAmount = transform.Find("Top/Body/Medal/Body/Amount").GetComponent<UILabel>();
        }

        private void SetCostume()
        {

            // Clearing the children first means repeated calls replace the costume instead of
            // stacking copies.
            NGUITools.DestroyChildren(panda.transform);
            GameObject pandaCostume = CostumeInspector.instance.AttachCostumeObjectByMe(panda, "stageresult_zenletia_spine", new Vector3(220.0f, -500.0f, 0.0f), new Vector3(70.0f, 70.0f, 0.0f));
            ZenleTiaUtils.SetToSameSortingLayer(pandaCostume, gameObject);
        }

        private void ShowButton()
        {
			// Only one exit button is switched on, in priority order: bonus world gets home, a
			// first clear gets next, anything else gets retry.
			if (ZenleTiaUtils.IsBonusWorld ()) {
				home.SetActive (true);
			} else if (result.firstClear) {
                next.SetActive(true);
            } else {
                retry.SetActive(true);
            }
        }

        private void ShowResultInfo()
        {
            // Both panels start hidden, and each world type re-enables only what it uses.
            ranking.SetActive(false);
            quest.SetActive(false);

            if (ZenleTiaUtils.IsQuestWorld())
            {
                quest.SetActive(true);
                borderForNormal.SetActive(true);

                stageNum.SetActive(true);
                stageNum.transform.FindChild("Num").GetComponent<UILabel>().text = ZenleTiaUtils.GetIngameCurrentStage().ToString();

                // After the quest world is cleared, the boss sprite and atlas are swapped, the
                // comment box is enlarged and centred, and the time display is hidden.
                if (SharedData.instance.clearQuestWorld)
                {
                    quest.transform.FindChild("Boss/Char").GetComponent<UISprite>().atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("questworld", "QuestWorldUI2Atlas");
                    quest.transform.FindChild("Boss/Char").GetComponent<UISprite>().spriteName = "lg_csc_boss";
                    quest.transform.FindChild("Comment/Frame").GetComponent<UISprite>().height = 220;
                    quest.transform.FindChild("Comment/Text").transform.localPosition = new Vector3(-170, -33, 0);
                    quest.transform.FindChild("Comment/Text").GetComponent<UILabel>().height = 190;
                    quest.transform.FindChild("Comment/Text").GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
                    quest.transform.FindChild("Comment/Text").GetComponent<UILabel>().text = ScriptLocalization.Get("Text.QuestWorld.BossComment2");
                    quest.transform.FindChild("Time").gameObject.SetActive(false);
                }
                else
                {
					// Integer division of the remaining seconds. For example, 200000 s gives 2
					// days and (200000 % 86400) / 3600 = 7 hours; below one day, 5000 s gives 1
					// hour and 23 minutes.
					int questWorldDays = SharedData.instance.questWorldRemainSeconds/(60 * 60 * 24);

					if (questWorldDays > 0) {
						int remainedHours = SharedData.instance.questWorldRemainSeconds % (60 * 60 * 24) / (60 * 60);
						quest.transform.FindChild ("Time/Text").GetComponent<UILabel> ().text = string.Format (ScriptLocalization.Get ("Text.QuestWorld.LeftTime1"), questWorldDays, remainedHours);
					} else {
						int remainedHours = SharedData.instance.questWorldRemainSeconds / (60 * 60);
						int remainedMinutes = (SharedData.instance.questWorldRemainSeconds % (60 * 60)) / 60;
						quest.transform.FindChild ("Time/Text").GetComponent<UILabel> ().text = string.Format (ScriptLocalization.Get ("Text.QuestWorld.LeftTime2"), remainedHours, remainedMinutes);
					}

					if (QuestWorldManager.instance.questWorld.rewardType == (int)RewardType.PET)
					{
						quest.transform.FindChild("Comment/Text").GetComponent<UILabel>().text = string.Format(ScriptLocalization.Get("Text.QuestWorld.BossComment3"), ScriptLocalization.Get("Text.Word.Pet"));
					}
					else
					{
						quest.transform.FindChild("Comment/Text").GetComponent<UILabel>().text = string.Format(ScriptLocalization.Get("Text.QuestWorld.BossComment1"), ScriptLocalization.Get("Text.Word.Treasure"));
					}
				}
			} else if (ZenleTiaUtils.IsBonusWorld ()) {
				borderForBonusWorld.SetActive (true);
				bottomPanelForBonusWorld.SetActive (true);
			} else {
                stageNum.SetActive(true);
                stageNum.transform.FindChild("Num").GetComponent<UILabel>().text = ZenleTiaUtils.GetIngameCurrentStage().ToString();

                ranking.SetActive(true);
                borderForNormal.SetActive(true);
                ranking.GetComponent<StageRanking>().ShowRanking(result.friendRankings, result.bestRanking);
            }

			// 追加でもらえるアイテムがあれば、それも表示する
			if (result.treasureRewards != null && result.treasureRewards.Count > 0) {
				foreach (Goods goods in result.treasureRewards) {
					DisplayGoods.FromGoods (goods, treasureBonusGrid.gameObject, true);
				}
				treasureBonusGrid.repositionNow = true;
			}

			ChangeFrameBG ();
            SetCostume();

            StartCoroutine(PerformStarAnimation());
        }

		private void ChangeFrameBG(){
			frameBgNormalWorld.SetActive (false);
			frameBgBonusWorld.SetActive (false);
			if(ZenleTiaUtils.IsBonusWorld()){
				frameBgBonusWorld.SetActive (true);
			}else{
				frameBgNormalWorld.SetActive (true);
			}
		}

		private IEnumerator PerformStarAnimation()
        {
			// Stars appear one by one up to clearGrade, each with its own numbered sound and a
			// shake 0.35 s later; stars needs at least clearGrade entries.
			yield return new WaitForSeconds (1.0f);

            int num = 0;
				while (num < result.clearGrade) {
					stars [num].SetActive (true);
					SoundManager.instance.PlaySound ("se_result_success_star" + (num + 1),false);
					yield return new WaitForSeconds (0.35f);
					
					gameObject.Shake();
					num += 1;
				}

			// StartCoroutine does not wait, so the medal display below runs alongside the score or
			// bonus-world sequence.
			if (ZenleTiaUtils.IsBonusWorld ()) {
				StartCoroutine (PerformBonusWorldAnimation ());
			} else {
				StartCoroutine (PerformScoreAnimation ());
			}

            if (result.medalPoint > 0)
            {
                ShowCollectedMedal();
            }
        }

        private void ShowCollectedMedal()
        {
            SoundManager.instance.PlaySound("", false);
            medalFrame.SetActive(true);
            medalAmount.text = result.medalPoint.ToString();

            TweenPosition tween = medalFrame.GetComponent<TweenPosition>();

            // Set replaces any earlier onFinished handler, so the effect is switched on once the
            // frame tween ends.
            EventDelegate.Set(tween.onFinished, () => {
                SoundManager.instance.PlaySound("", false);
                medalEffect.SetActive(true);
            });
            tween.PlayForward();
        }

		/// <summary>
		/// Each of these public methods switches on one entry of particles, so the array needs at
		/// least three entries.
		/// </summary>
		public void FirstStarParticle(){
			particles [0].SetActive (true);
		}

		public void SecondStarParticle(){
			particles [1].SetActive (true);
		}

		public void ThirdStarParticle(){
			particles [2].SetActive (true);
		}

		/// <summary>
		/// Counts the base score and coins up first, then plays each bonus popup and adds its
		/// share. Pet, treasure and costume scores are removed from the total so that they can be
		/// added back. For example, score 1000 with petScore 100 and treasureScore 50 counts 0 to
		/// 850, then 850 to 950, then 950 to 1000.
		/// </summary>
		private IEnumerator PerformScoreAnimation()
        {
			eventBonus.SetActive (false);
			petBonus.SetActive (false);
			specialBonus.SetActive (false);

			yield return new WaitForSeconds(1.0f);

			int gameScore = result.score;
			int nextGameScore = 0;
            int gameCoin = result.clearCoin;
            int nextGameCoin = 0;

			if (result.petScore > 0) {
				gameScore -= result.petScore;
			}

			if (result.treasureScore > 0) {
				gameScore -= result.treasureScore;
			}

			if (result.costumeScore > 0) {
				gameScore -= result.costumeScore;
			}

			StartUpdateLabel (score, gameScore, 0, false);
			// Each count-up must finish before the next starts, because they share one set of
			// fields.
			while (isDisplaying) {
				yield return null;
			}

			StartUpdateLabel (coin, gameCoin, 0, false);
			while (isDisplaying) {
				yield return null;
			}

			// ボスステージ報酬
			if (result.bossStageReward != null && result.bossStageReward.rewardAmount > 0) {
				waiting = true;
			
				bossBonus.SetActive (true);
				SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
				PlayBonusAnimation ();
				while (waiting) {
					yield return null;
				}
				bonus.SetActive (false);
				bossBonus.SetActive (false);

				// 終了演出
				gameObject.Shake ();

				// 表示演出
				if (result.bossStageReward.rewardAmount > 0) {
					// The boss reward only adds coins; the count runs from the coins already
					// shown.
					nextGameCoin = gameCoin + result.bossStageReward.rewardAmount;
					bonusParticle.gameObject.transform.localPosition = bonusParticleNormalPosition;
					bonusParticle.Play ();

		         	StartUpdateLabel (coin, nextGameCoin, gameCoin, false);
					while (isDisplaying) {
						yield return null;
					}
				}
			}
			// Carrying the new totals forward makes the next bonus count from what the labels
			// already display.
			if (nextGameCoin > gameCoin) {
				gameCoin = nextGameCoin;
			}

			// ペットボーナス
			if (result.petCoin > 0 || result.petScore > 0) {
				waiting = true;

				petBonus.SetActive (true);
				SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
				PlayBonusAnimation ();
				while (waiting) {
					yield return null;
				}
				bonus.SetActive (false);
				petBonus.SetActive (false);

				// 終了演出
				gameObject.Shake ();

				// 表示演出
				if (result.petScore > 0) {
					nextGameScore = gameScore + result.petScore;
					scoreBonusParticle.Play ();

		         	StartUpdateLabel (score,nextGameScore, gameScore, false);
					while (isDisplaying) {
						yield return null;
					}
				}
				if (result.petCoin > 0) {
					nextGameCoin = gameCoin + result.petCoin;
					bonusParticle.gameObject.transform.localPosition = bonusParticleNormalPosition;
					bonusParticle.Play ();

		         	StartUpdateLabel (coin, nextGameCoin, gameCoin, false);
					while (isDisplaying) {
						yield return null;
					}
				}
			}
			if (nextGameScore > gameScore) {
				gameScore = nextGameScore;
			}
			if (nextGameCoin > gameCoin) {
				gameCoin = nextGameCoin;
			}

			// イベントボーナス
			if (result.treasureCoin > 0 || result.treasureScore > 0) {
				waiting = true;

				eventBonus.SetActive (true);
				SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
				PlayBonusAnimation ();
				while (waiting) {
					yield return null;
				}
				bonus.SetActive (false);
				eventBonus.SetActive (false);

				// 終了演出
				gameObject.Shake ();

				// 表示演出
				if (result.treasureScore > 0) {
					nextGameScore = gameScore + result.treasureScore;
					scoreBonusParticle.Play ();

		         	StartUpdateLabel (score,nextGameScore, gameScore, false);
					while (isDisplaying) {
						yield return null;
					}
				}
				if (result.treasureCoin > 0) {
					nextGameCoin = gameCoin + result.treasureCoin;
					bonusParticle.gameObject.transform.localPosition = bonusParticleNormalPosition;
					bonusParticle.Play ();

		         	StartUpdateLabel (coin, nextGameCoin, gameCoin, false);
					while (isDisplaying) {
						yield return null;
					}
				}
			}
			if (nextGameScore > gameScore) {
				gameScore = nextGameScore;
			}
			if (nextGameCoin > gameCoin) {
				gameCoin = nextGameCoin;
			}

			// コスチュームボーナス
			if (result.costumeCoin > 0 || result.costumeScore > 0) {
				waiting = true;

				costumeBonus.SetActive (true);
				SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
				PlayBonusAnimation ();
				while (waiting) {
					yield return null;
				}
				bonus.SetActive (false);
				costumeBonus.SetActive (false);

				// 終了演出
				gameObject.Shake ();

				// 表示演出
				if (result.costumeScore > 0) {
					nextGameScore = gameScore + result.costumeScore;
					scoreBonusParticle.Play ();

		         	StartUpdateLabel (score,nextGameScore, gameScore, false);
					while (isDisplaying) {
						yield return null;
					}
				}
				if (result.costumeCoin > 0) {
					nextGameCoin = gameCoin + result.costumeCoin;
					bonusParticle.gameObject.transform.localPosition = bonusParticleNormalPosition;
					bonusParticle.Play ();

		         	StartUpdateLabel (coin, nextGameCoin, gameCoin, false);
					while (isDisplaying) {
						yield return null;
					}
				}
			}
			if (nextGameScore > gameScore) {
				gameScore = nextGameScore;
			}
			if (nextGameCoin > gameCoin) {
				gameCoin = nextGameCoin;
			}

			// 初回クリア報酬（プレミアムガチャ回数、通常ガチャ回数も含む）
			if (result.specialGift != null && result.specialGift.amount > 0) {

                // The icon is chosen before the popup appears, so the gift graphic is ready when
                // it is shown.
                if (CheckRewardType((int)result.specialGift.goodsType))
                {
                    diamondSprite.SetGoodsRewardIcon(result.specialGift.goodsType);
                }
                else
                {
				    diamondSprite.SetGoodsSmallIcon(result.specialGift.goodsType);
                }

				diamondSprite.MakePixelPerfect();

				waiting = true;

				specialBonus.SetActive (true);
				SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
				PlayBonusAnimation ();
				while (waiting) {
					yield return null;
				}
				bonus.SetActive (false);
				specialBonus.SetActive (false);

				// 終了演出
				if (result.specialGift.goodsType == GoodsType.COIN) {
					bonusParticle.gameObject.transform.localPosition = bonusParticleNormalPosition;
				} else {
					bonusParticle.gameObject.transform.localPosition = bonusParticleSpecialStagePosition;
				}
				bonusParticle.Play ();
				gameObject.Shake ();

				// 表示演出
				if (result.specialGift.goodsType == GoodsType.COIN) {
					nextGameCoin = gameCoin + result.specialGift.amount;
		         	StartUpdateLabel (coin, nextGameCoin, gameCoin, false);
					while (isDisplaying) {
						yield return null;
					}
				} else {
					int amount = result.specialGift.amount;

					// A HEART gift is shown together with first-clear event hearts. This
					// assignment overwrites the helper's own sum with the combined amount; for
					// example, a gift of 5 plus event hearts of 1 and 2 shows 8.
					if (result.specialGift.goodsType == GoodsType.HEART) {
						amount += ShowFirstClearEventReward();

                    }

                    diamond.text = amount.ToString();
					diamondObject.SetActive (true);
				}
			} else {
				ShowFirstClearEventReward ();
			}
        }

        /// <summary>
        /// Adds up only the HEART entries in firstClearEventRewards, sets the icon from them, and
        /// shows the diamond label even when the sum is 0. Returns the sum, or 0 when the list is
        /// null, in which case the label is left untouched.
        /// </summary>
        private int ShowFirstClearEventReward()
        {
            if (result.firstClearEventRewards != null)
            {
                int specialAmount = 0;
                for (int index = 0; index < result.firstClearEventRewards.Count; ++index) {
                    if (result.firstClearEventRewards [index].goodsType == GoodsType.HEART) {
                        specialAmount += result.firstClearEventRewards [index].amount;

                        if (CheckRewardType((int)result.firstClearEventRewards [index].goodsType))
                        {
                            diamondSprite.SetGoodsRewardIcon(result.firstClearEventRewards [index].goodsType);
                        }
                        else
                        {
                            diamondSprite.SetGoodsSmallIcon(result.firstClearEventRewards [index].goodsType);
                        }
                    }
                }

                diamondSprite.MakePixelPerfect();
				diamond.text = specialAmount.ToString();
				diamondObject.SetActive (true);

                return specialAmount;
            }

            return 0;
        }
				
        /// <summary>
        /// Linear search of specialRewardCuponType; returns true on the first match.
        /// </summary>
        private bool CheckRewardType(int goodsType)
        {
            for (int i = 0; i < specialRewardCuponType.Length; i++)
            {
                if (specialRewardCuponType[i] == goodsType)
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// In the bonus world, cleared blocks are counted first and then coins. Each bonus counts
		/// from the running total of earlier ones; a bonus of 0 adds nothing, so these sums stay
		/// correct. For example, clearCoin 100, clearGradeCoin 30 and petCoin 20 count 0 to 100,
		/// then 100 to 130, then 130 to 150.
		/// </summary>
		private IEnumerator PerformBonusWorldAnimation ()
		{
		eventBonus.SetActive (false);
		petBonus.SetActive (false);
		specialBonus.SetActive (false);
		starBonus.SetActive (false);

		yield return new WaitForSeconds (1.0f);

		textXForBonusWorld.SetActive (true);

		StartUpdateLabel (blockForBonusWorld, gameManager.GetComponent<GameManager>().removedBlockCount, 0, false);
		while (isDisplaying) {
			yield return null;
		}

		StartUpdateLabel (coinForBonusWorld, result.clearCoin, 0, false);
		while (isDisplaying) {
			yield return null;
		}

		// 星の数ボーナス
		if (result.clearGradeCoin > 0) {
			waiting = true;

			starBonus.SetActive (true);
			SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
			PlayBonusAnimation ();
			while (waiting) {
				yield return null;
			}
			bonus.SetActive (false);
			starBonus.SetActive (false);

			// 終了演出
			gameObject.Shake ();

			// 表示演出
			bonusParticleForBonusWorld.gameObject.transform.localPosition = bonusParticleNormalPosition;
			bonusParticleForBonusWorld.Play ();
			StartUpdateLabel (coinForBonusWorld, result.clearGradeCoin + result.clearCoin, result.clearCoin, false);
			while (isDisplaying) {
				yield return null;
			}
		}

		// ペットボーナス
		if (result.petCoin > 0) {
			waiting = true;

			petBonus.SetActive (true);
			SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
			PlayBonusAnimation ();
			while (waiting) {
				yield return null;
			}
			bonus.SetActive (false);
			petBonus.SetActive (false);

			// 終了演出
			gameObject.Shake ();

			// 表示演出
			bonusParticleForBonusWorld.gameObject.transform.localPosition = bonusParticleNormalPosition;
			bonusParticleForBonusWorld.Play ();
			StartUpdateLabel (coinForBonusWorld, result.petCoin + result.clearGradeCoin + result.clearCoin, result.clearGradeCoin + result.clearCoin, false);
			while (isDisplaying) {
				yield return null;
			}
		}

		// イベントボーナス
		if (result.treasureCoin > 0) {
			waiting = true;

			eventBonus.SetActive (true);
			SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
			PlayBonusAnimation ();
			while (waiting) {
				yield return null;
			}
			bonus.SetActive (false);
			eventBonus.SetActive (false);

			// 終了演出
			gameObject.Shake ();

			// 表示演出
			bonusParticleForBonusWorld.gameObject.transform.localPosition = bonusParticleNormalPosition;
			bonusParticleForBonusWorld.Play ();
			StartUpdateLabel (coinForBonusWorld, result.treasureCoin + result.petCoin + result.clearGradeCoin + result.clearCoin, result.petCoin + result.clearGradeCoin + result.clearCoin, false);
			while (isDisplaying) {
				yield return null;
			}
		}

		// 初回クリア報酬（プレミアムガチャ回数、通常ガチャ回数も含む）
		if (result.specialGift != null && result.specialGift.amount > 0) {
            
			// Here the small icon is always used; CheckRewardType is not consulted.
			diamondSpriteForBonusWorld.SetGoodsSmallIcon (result.specialGift.goodsType);
			diamondSpriteForBonusWorld.MakePixelPerfect ();

			waiting = true;

			specialBonus.SetActive (true);
			SoundManager.instance.PlaySound("se_result_pet_special_reward", false);
			PlayBonusAnimation ();
			while (waiting) {
				yield return null;
			}
			bonus.SetActive (false);
			specialBonus.SetActive (false);

			// 終了演出
			if (result.specialGift.goodsType == GoodsType.COIN) {
				bonusParticleForBonusWorld.gameObject.transform.localPosition = bonusParticleNormalPosition;
			} else {
				bonusParticleForBonusWorld.gameObject.transform.localPosition = bonusParticleSpecialStagePosition;
			}
			bonusParticleForBonusWorld.Play ();
			gameObject.Shake ();

			// 表示演出
			if (result.specialGift.goodsType == GoodsType.COIN) {
				StartUpdateLabel (coinForBonusWorld, result.treasureCoin + result.clearGradeCoin + result.petCoin + result.clearCoin + result.specialGift.amount, result.treasureCoin + result.clearGradeCoin + result.petCoin + result.clearCoin, false);
				while (isDisplaying) {
					yield return null;
				}
			} else {
				diamondForBonusWorld.text = result.specialGift.amount.ToString ();
				diamondObjectForBonusWorld.SetActive (true);
			}
		}
	}

		private void PlayBonusAnimation()
		{
            // Each tween on bonus restarts from the beginning. Set replaces its finish handler, so
            // whichever tween finishes first ends the wait.
            bonus.SetActive(true);

			UITweener[] tweens = bonus.GetComponents<UITweener>();

			foreach (UITweener tween in tweens)
			{
				tween.ResetToBeginning();
				EventDelegate.Set(tween.onFinished, OnCompleteBonusAnimation);
				tween.PlayForward();
			}
		}

        /// <summary>
        /// When time is true, the value is shown as minutes and seconds instead of a grouped
        /// number.
        /// </summary>
        private void StartUpdateLabel(UILabel label, int to, int from, bool time)
        {
            upgradeLabel = label;
            targetValue = to;
            startValue = from;
            displayStartTime = Time.time;
            isDisplaying = true;
			isTime = time;
        }

        private void Update()
        {
            if (isDisplaying)
            {
                // Lerp clamps its fraction to 0..1, and CeilToInt rounds up. For example, from 0
                // to 850 after 0.25 s gives t = 0.5 and shows 425; the count ends once the value
                // reaches targetValue.
                displayValue = Mathf.CeilToInt(Mathf.Lerp(startValue, targetValue, (Time.time - displayStartTime) / duration));

                if (displayValue >= targetValue)
                {
                    displayValue = targetValue;
                    isDisplaying = false;
                }

				if (isTime)
				{
					// In time mode, 125 is shown as "02:05".
					upgradeLabel.text = string.Format ("{0:D2}:{1:D2}", (displayValue/60), (displayValue%60));
				}
				else
				{
					// N0 adds digit grouping for the current culture, such as 1,234.
					upgradeLabel.text = displayValue.ToString("N0");
				}
            }
        }

        private void Close()
        {
			// The stage to return to is recorded, and the result flow advanced, only after the
			// layer has been hidden.
			SceneManager.instance.HideLayer(() => {
				SharedData.instance.goToCurrnentStage = SharedData.instance.stage;
				gameManager.GetComponent<ResultManager>().NextStep();

			});
        }

        private void Retry()
        {
            // 確認なしでシーン遷移する為に、リトライ化改定
            SharedData.instance.isRetry = true;
            gameManager.GetComponent<ResultManager>().NextStep();
        }

        /// <summary>
        /// The next-stage flag must be set before Close starts the hide and next step.
        /// </summary>
        private void NextStage()
        {
            SharedData.instance.isPlayNextStage = true;
            Close();
        }
			
		/// <summary>
		/// Releases whichever coroutine is polling waiting for the current bonus popup.
		/// </summary>
		public void OnCompleteBonusAnimation()
		{
			 waiting = false;
		}
    }
}

/*
 * Sends the finished game's stats to the save API, or loads a canned response in test mode, then
 * stores the returned GameResult and its side data in SharedData. Init starts the save request and
 * the ShowGameResult coroutine together. The coroutine polls until result is set and
 * isFinishAnimation is raised, then calls NextStep. NextStep shows at most one layer per call and
 * records progress on result or the flags before returning, so each later call moves on to the
 * next screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenletia.Support;
using Zenletia.Model;

namespace Zenletia.Game {
	// 経験値、褒賞
	public class ResultManager: MonoBehaviour {

		/// <summary>
		/// Stays null until the save callback or the test response fills it, and ShowGameResult
		/// waits on that null.
		/// </summary>
		public GameResult result;
		/// <summary>
		/// Set from outside this class; ShowGameResult will not call NextStep until it is true.
		/// </summary>
		[HideInInspector]
		public bool isFinishAnimation;
		/// <summary>
		/// Set from result.cleared; NextStep resets it after showing ResultClearLayer, so the clear
		/// screen appears once.
		/// </summary>
		private bool isClear;
		/// <summary>
		/// Set when result.cleared is false; NextStep resets it after showing ResultFailLayer.
		/// </summary>
		private bool isFail;
		/// <summary>
		/// Taken from the save response's itemSuggestTerm and passed to ResultFailLayer; it stays 0
		/// in test mode.
		/// </summary>
		int leadItemBuyNextStep;

		public void Init() {
			SharedData.instance.isPlayNextStage = false;
			SharedData.instance.goToCurrnentStage = 1;

			// In test mode no stats are sent, and the clear or fail flag comes straight from the
			// test response.
			if (SharedData.instance.isGameTestMode) {
				string json = ApiRequestTest.GetApiTest("/api/game/save").text;
				ApiResponse response = JsonAliasMapper.ToObject<ApiResponse>(json);
				result = response.result.gameResult;

				if (result.cleared) {
					isClear = true;
				} else {
					isFail = true;
				}
				StartCoroutine(ShowGameResult());
			} else {
				// The save call is asynchronous, so the coroutine is started at once and waits for
				// result.
				GetGameResult();
				StartCoroutine(ShowGameResult());
			}
		}

		/// <summary>
		/// Builds the save parameters from GameManager and TimeManager, then applies the response
		/// to SharedData.
		/// </summary>
		private void GetGameResult(){
			GameManager gameManager = BoardController.instance.GameManager;
			TimeManager timeManager = BoardController.instance.TimeManager;
			int stage = SharedData.instance.stage;
			// Booleans are lowercased so that True becomes true, both in the checksum text and in
			// the sent values.
			string cleared = gameManager.GetCleared().ToString().ToLower();
			string timeExtendItem10Used = timeManager.timeExtendItem10Used.ToString().ToLower();
			string timeExtendItem20Used = timeManager.timeExtendItem20Used.ToString().ToLower();
			string timeExtend2Item10Used = timeManager.timeExtend2Item10Used.ToString().ToLower();
			string timeExtend2Item20Used = timeManager.timeExtend2Item20Used.ToString().ToLower();
			int usedItemsCount = gameManager.usedItems.Count;
			int missionComboCount = gameManager.missionComboCount;
			int removedBlockCount = gameManager.removedBlockCount;
			int removedExpBlockCount = gameManager.removedExpBlockCount;
			string remainSeconds = timeManager.remainSeconds;
			int clearSpadeBlockCount =  gameManager.clearSpadeBlockCount;
			int clearHeartBlockCount = gameManager.clearHeartBlockCount;
			// Milliseconds since the Unix epoch in UTC, e.g. 10,000 ticks per millisecond means
			// 10,000,000 ticks make 1000 ms.
			long ticks = DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks;
			// Example: 25,000,000 ticks past the epoch divided by 10,000 ticks per millisecond
			// gives 2500 ms.
			long endTime = (ticks / TimeSpan.TicksPerMillisecond);

			Hashtable parameters = new Hashtable();
			parameters.Add("gamekey", SharedData.instance.gameKey);
			parameters.Add("stageNum", stage);
			// Thirteen values are joined with colons in a fixed order before hashing, e.g. stage 3
			// cleared starts as 3:true:. Reordering or reformatting any value changes the digest.
			parameters.Add("checksum", HashUtil.digest(stage + ":" + cleared + ":" + remainSeconds + ":" + usedItemsCount + ":" + timeExtendItem10Used + ":" + timeExtendItem20Used + ":" + missionComboCount + ":" + removedBlockCount + ":" + removedExpBlockCount + ":" + timeExtend2Item10Used + ":" + timeExtend2Item20Used + ":" + clearSpadeBlockCount + ":" + clearHeartBlockCount));
			parameters.Add("remainSeconds", remainSeconds);
			parameters.Add("cleared", cleared);
			parameters.Add("timeExtendItem10Used", timeExtendItem10Used);
			parameters.Add("timeExtendItem20Used", timeExtendItem20Used);
			// The stored usedItems string is read here, before it is cleared below, so the order
			// of these two steps matters.
			parameters.Add("usedItemsStr", PlayerPrefs.GetString("usedItems"));
			parameters.Add("fiveComboCount", missionComboCount);
			parameters.Add("clearedBlockPairCount", removedBlockCount);
			parameters.Add("clearedMatchExpPairCount", removedExpBlockCount);
			parameters.Add("timeExtend2Item10Used", timeExtend2Item10Used);
			parameters.Add("timeExtend2Item20Used", timeExtend2Item20Used);
			parameters.Add("clearedSpadePairCount", clearSpadeBlockCount);
			parameters.Add("clearedHeartPairCount", clearHeartBlockCount);
			parameters.Add("startTime", gameManager.startTime.ToString());
			parameters.Add("endTime", endTime.ToString());
			PlayerPrefs.SetString("usedItems", string.Empty);
			PlayerPrefs.Save();
			// 保存時に解放する
			SharedData.instance.ingameTreasureBoxType = TreasureBoxType.NONE;
			// The first delegate receives the save Result; the second sends the player to
			// QuestWorld or World instead.
			ApiRequest.SaveGame(parameters, true).Call(delegate(Result r) {
				leadItemBuyNextStep = r.itemSuggestTerm;
				result = r.gameResult;

				// isClear and isFail are set before result is read by NextStep, because the
				// coroutine only checks that result is non-null.
				if (result.cleared) {
					isClear = true;
				} else {
					isFail = true;
				}

				SharedData.instance.masterGift = result.masterGift;
				SharedData.instance.stageArriveReward = result.stageArriveReward;
				SharedData.instance.isOpenGate = result.gateOpenAvailable;
				SharedData.instance.specialGift = result.specialGift;
				SharedData.instance.isOpenNextStage = result.nextStageOpen;
				SharedData.instance.questWorldFirstCleared = result.questWorldFirstCleared;
				SharedData.instance.questWorldClearRewardType = result.questWorldClearRewardType;
				SharedData.instance.questWorldClearGoodsType = result.questWorldClearGoodsType;
				SharedData.instance.questWorldClearGoodsAmount = result.questWorldClearGoodsAmount;
				SharedData.instance.bossStageFirstCleared = result.bossFirstClear;

				// A boss treasure piece takes priority over a regular one. When neither exists the
				// ID is cleared, and on a failed game it is left unchanged.
				if (result.cleared) {
					if (result.bossStageReward != null && result.bossStageReward.bossTreasurePieceResult != null) {
						SharedData.instance.lastObtainedTreasureID = result.bossStageReward.bossTreasurePieceResult.treasureId;
					} else if (result.treasurePieceResult != null) {
						SharedData.instance.lastObtainedTreasureID = result.treasurePieceResult.treasureId;
					} else {
						SharedData.instance.lastObtainedTreasureID = null;
					}
				}

				// The stored temporary result data is deleted only after the response has been
				// applied.
				GameResultTemporaryStorage.DeleteResultData();
			}, delegate {
				if (ZenleTiaUtils.IsQuestWorld()) {
					SceneManager.instance.GoToScene("QuestWorld");
				} else {
					SceneManager.instance.GoToScene("World");
				}
			 });
		}

		/// <summary>
		/// Checks every 0.1 s. If result never arrives or isFinishAnimation is never set, it keeps
		/// waiting.
		/// </summary>
		IEnumerator ShowGameResult() {
			while (result == null || !isFinishAnimation) {
				yield return new WaitForSeconds(0.1f);
			}

			GameObject.Find("ResultAnimation").GetComponent<ResultAnimation>().HideLoadingAnimation();
			NextStep();
			 
		}

		/// <summary>
		/// Creates the shared list if it is null, then removes the current stage, which is a no-op
		/// if the stage is absent. The same shared list is returned, not a copy.
		/// </summary>
		List<int> UpdateClearedChallengeWorldStages() {
			if (SharedData.instance.NotClearedChallengeWorldStages == null) {
				SharedData.instance.NotClearedChallengeWorldStages = new List<int>();
			}
			SharedData.instance.NotClearedChallengeWorldStages.Remove(SharedData.instance.stage);

			return SharedData.instance.NotClearedChallengeWorldStages;
		}

		// 褒賞を徐々に出して行く
		public void NextStep() {
			// A failed game shows only the fail layer, and clearing isFail lets a repeated call
			// fall through to the later checks.
			if (isFail) {
				isFail = false;
				SceneManager.instance.ShowLayer("ResultFailLayer", SceneManager.HidePrevLayerType.ONE, leadItemBuyNextStep);

			} else {

				// 宝のかけらを取得したら出す。返す時にnullを入れてあげないと無限ループになる。
				if (isClear && result.treasurePieceResult != null) {
					// The first call shows the piece and marks it displayed. The next call shows
					// the reward layer if there is a pet or goods, then nulls the piece so this
					// block is skipped afterwards.
					if (!result.treasurePieceResult.resultDisplayed) {
						SceneManager.instance.ShowLayer("IngameChestBossBonusPieceLayer", SceneManager.HidePrevLayerType.ONE, result.treasurePieceResult);
						result.treasurePieceResult.resultDisplayed = true;
						return;
					} else if (result.treasurePieceResult.rewardPet >= 0 || (result.treasurePieceResult.rewardGood != null && result.treasurePieceResult.rewardGood.goodsType != GoodsType.NONE)) {
						SceneManager.instance.ShowLayer("IngameChestRewardLayer", SceneManager.HidePrevLayerType.ONE, result.treasurePieceResult);
						result.treasurePieceResult = null;
						return;
					} else {
						// With no pet or goods the piece is dropped silently and the code
						// continues to the boss rewards on this same call.
						result.treasurePieceResult = null;
					}
				}

				// Boss rewards advance through NONE, REWARD2, PIECE, EVENT_REWARD and END. Each
				// stage is advanced before its layer is shown, and empty stages are passed over in
				// the same call. For example, with no reward but a reward2, one call moves NONE to
				// REWARD2, then shows reward2 and leaves PIECE.
				if (isClear && result.bossStageReward != null) {
					if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.NONE && result.bossStageReward.reward != GoodsType.NONE) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.REWARD2;
						SceneManager.instance.ShowLayer("IngameChestBossBonusLayer", SceneManager.HidePrevLayerType.ONE, result.bossStageReward);
						return;
					} else if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.NONE) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.REWARD2;
					} 

					if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.REWARD2 && result.bossStageReward.reward2 != GoodsType.NONE) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.PIECE;
						SceneManager.instance.ShowLayer("IngameChestBossBonusRewardLayer", SceneManager.HidePrevLayerType.ONE, result.bossStageReward, BossBonusResultDisplayStep.REWARD2);
						return;
					} else if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.REWARD2) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.PIECE;
					} 

					if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.PIECE && result.bossStageReward.bossTreasurePieceResult != null) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.EVENT_REWARD;
						SceneManager.instance.ShowLayer("IngameChestBossBonusPieceLayer", SceneManager.HidePrevLayerType.ONE, result.bossStageReward.bossTreasurePieceResult);
						return;
					} else if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.PIECE) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.EVENT_REWARD;
					} 

					if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.EVENT_REWARD && result.bossStageReward.eventReward != GoodsType.NONE) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.END;
						SceneManager.instance.ShowLayer("IngameChestBossBonusRewardLayer", SceneManager.HidePrevLayerType.ONE, result.bossStageReward, BossBonusResultDisplayStep.EVENT_REWARD);
						return;
					} else if (result.bossStageReward.resultDisplayed == BossBonusResultDisplayStep.EVENT_REWARD) {
						result.bossStageReward.resultDisplayed = BossBonusResultDisplayStep.END;
					}
				}

				// Clearing isClear here means the next call checks rank-up, companion and retry in
				// turn, and each of those shows one layer without changing its own condition.
				if (isClear) {
					isClear = false;
					SharedData.instance.lastPlayedStage = SharedData.instance.stage;
					SceneManager.instance.ShowLayer("ResultClearLayer", SceneManager.HidePrevLayerType.ONE, GetComponent<TimeManager>().remainSeconds);
				} else if (result.rankUp || result.becameTopRanker) {
					SceneManager.instance.ShowLayer("ResultRankUpLayer", SceneManager.HidePrevLayerType.ONE);
				} else if (result.companion != null && result.companion.mid != "NOBODY") {
					SceneManager.instance.ShowLayer("ResultFriendLayer", SceneManager.HidePrevLayerType.ONE);
				} else if (SharedData.instance.isRetry) {
					SharedData.instance.isRetry = false;
					SceneManager.instance.ShowLayer("StageInfo_Layer", SceneManager.HidePrevLayerType.ONE);
				} else {
					// When no layer is left to show, the player returns to QuestWorld if they are
					// in a quest world or came from it, and to World otherwise.
					if (ZenleTiaUtils.IsQuestWorld()) {
						SceneManager.instance.GoToScene("QuestWorld");
					} else if (SharedData.instance.beforeWorldSceneName == "QuestWorld") {
						SceneManager.instance.GoToScene("QuestWorld");
					} else {
						SceneManager.instance.GoToScene("World");
					}
				}

			}

		}

	}
}

/*
 * Ingame-scene tests each sign in with canned server answers and set the SharedData, MapData or
 * LocalInfo singletons the scene uses. They then load a scene through the host and drive it with
 * waits, clicks and animation triggers. The result tests end a play by sending Clear to the
 * GameManager and follow the result layers back to the World. Along the way they parse the save
 * request's body. The other tests cover the clear screen's figures, the boss bonus layers, the
 * freeze clock, pausing, firecrackers and the booster balloon, the battle guide and the tutorial
 * board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;
using Zenletia.Game;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Quest;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class IngameTests
	{
		const string Layers = "UI Root/Layers/";

		static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

		/// <summary>A host in the state a guest login leaves.</summary>
		static Host LoggedIn(ServerData server)
		{
			Host host = server.SignedIn();
			GameCenterManager.Create();
			return host;
		}

		static string Text(Host host, string path) { return host.Find(path).GetComponent<UILabel>().text; }

		/// <summary>
		/// Calls GameObject.Find directly. As with Unity's GameObject.Find, an object that exists
		/// but is inactive is reported as absent.
		/// </summary>
		static bool Active(string path) { return GameObject.Find(path) != null; }

		/// <summary>The Ingame scene of a stage of the given time, as the stage info leaves it.</summary>
		static void Play(Host host, int seconds = 60)
		{
			// The given seconds are the stage's time limit. Play(host, 100) makes the 100 s stage
			// of the time-up test.
			MapData.instance.LoadMapData(new PlayMap { time = seconds });
			host.LoadScene("Ingame");
		}

		static void EndPlayAndStartResult(Host host)
		{
			// Clear ends the play as cleared; three seconds later the first result layer is up.
			host.Send("UI Root/GameManager", "Clear");
			host.Wait(3);
		}

		[Fact]
		public void TheResultSavesThePlayShowsItsLayersInTurnAndGoesBackToTheMap()
		{
			// This answer feeds the result layers in turn. rewardGood's amount 9 shows as x9 in
			// the chest reward layer, the player's own ranking row (rank 2) shows as 2nd, and the
			// companion's displayName Ann appears in the friend layer.
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World).Write("api/game/save.json",
				"{\"result\": {\"treasureBook\": [{\"treasureId\": \"t1\", \"grade\": 2}], \"gameResult\": {\"cleared\": true, \"clearGrade\": 1, \"firstClear\": true, \"rankUp\": true, \"companion\": {\"mid\": \"f1\", \"displayName\": \"Ann\"}," +
				" \"friendRankings\": [{\"rank\": 1, \"gameFriend\": {}}, {\"rank\": 2, \"mine\": true, \"gameFriend\": {}}]," +
				" \"treasurePieceResult\": {\"treasureId\": \"t1\", \"rewardPet\": -1, \"rewardGood\": {\"goodsType\": 1, \"amount\": 9}}, \"bossStageReward\": {\"reward\": 1, \"rewardAmount\": 5}}}}"))
			using (Host host = LoggedIn(server))
			{
				Play(host);
				SharedData.instance.stage = 7;
				SharedData.instance.gameKey = "key-1";
				GameManager game = host.Find("UI Root/GameManager").GetComponent<GameManager>();
				// Both counters reach the save. The 12 removed blocks become
				// clearedBlockPairCount, and both values go into the checksum string below.
				game.removedBlockCount = 12;
				game.missionComboCount = 2;
				EndPlayAndStartResult(host);

				host.Send(Layers + "IngameChestBossBonusPieceLayer(Clone)/Center/AnimationRoot", "AnimationTrigger", "ShowComplete");
				// Each step in turn: its close, and a value it was handed.
				foreach (string[] step in new[] { new[] { "IngameChestBossBonusPieceLayer(Clone)/Center/AnimationRoot/Close" }, new[] { "IngameChestRewardLayer(Clone)/Close", "Popup/Item/Amount", "x9" },
					new[] { "IngameChestBossBonusLayer/Close" }, new[] { "ResultClearLayer(Clone)/Top/Bottom/Next" }, new[] { "ResultRankUpLayer(Clone)/Close", "Rank", "2nd" }, new[] { "ResultFriendLayer(Clone)/Close", "Name", "Ann" } })
				{
					// Exactly one layer is open under Layers at every step, so each close must
					// replace its layer with the next one rather than stack them.
					Assert.Equal(1, host.Find("UI Root/Layers").transform.childCount);
					// The layer name is the close path up to its first slash. For the reward step
					// that is IngameChestRewardLayer(Clone), whose Popup/Item/Amount must read x9.
					if (step.Length > 1) Assert.Equal(step[2], Text(host, Layers + step[0].Split('/')[0] + "/" + step[1]));
					host.Click(Layers + step[0]);
					host.Wait(1);
				}
				host.Wait(5);

				Assert.Equal("World", ActiveScene);
				JsonElement save = JsonDocument.Parse(host.Server.Requests.Single(r => r.Path == "api/game/save").Body).RootElement;
				// The checksum is the lowercase hex SHA-256 of a colon-joined field string. In it,
				// 7, 60, 2 and 12 match the stage, the 60 s stage time, the mission combo count
				// and the removed blocks set above.
				string digest = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("7:true:60:0:false:false:2:12:0:false:false:0:0"))).ToLowerInvariant();
				Assert.Equal(digest, save.GetProperty("checksum").GetString());
				Assert.Equal("key-1", save.GetProperty("gamekey").GetString());
				Assert.Equal(12, save.GetProperty("clearedBlockPairCount").GetInt32());
				// After the clear, the shared state keeps stage 7 as the last and current stage,
				// flags the next stage for play, and keeps t1 from the piece result.
				Assert.Equal(7, SharedData.instance.lastPlayedStage);
				Assert.Equal(7, SharedData.instance.goToCurrnentStage);
				Assert.True(SharedData.instance.isPlayNextStage);
				Assert.Equal("t1", SharedData.instance.lastObtainedTreasureID);
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));

				// A quest stage goes back to the quest world, whatever world came before it.
				Play(host);
				SharedData.instance.stage = 10003;
				ResultManager results = host.Find("UI Root/GameManager").GetComponent<ResultManager>();
				results.result = new GameResult();
				// Stage 10003 takes the quest branch: even an empty GameResult sent through
				// NextStep names QuestWorld as the next scene.
				results.NextStep();
				Assert.Equal("QuestWorld", SharedData.instance.nextSceneName);
			}
		}

		[Fact]
		public void AFailedSaveIsKeptAndLeavesATimeUpAtTheStagesTimeSavesAndShowsTheFailAndTestModeReadsTheCannedAnswer()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = LoggedIn(server))
			{
				Play(host);
				EndPlayAndStartResult(host);
				host.Wait(5);
				Assert.Equal("World", ActiveScene);
				// No save answer was written, so the save fails. The flow still returns to the
				// World, and the result stays in PlayerPrefs under RecentResult.
				Assert.True(PlayerPrefs.HasKey("RecentResult"));

				// A stage of 100 s plays past 60 s; its time-up sends the save and, after the fail
				// animation, shows the fail step.
				server.Write("api/game/save.json", "{\"result\": {\"itemSuggestTerm\": 2, \"gameResult\": {\"cleared\": false}}}");
				Play(host, 100);
				// At 99 s the 100 s limit is not yet reached; 1.5 s later it has passed, the save
				// has gone out and the fail animation is up.
				host.Wait(99);
				Assert.False(Active("UI Root/ResultAnimation"));
				Assert.Equal(1, host.Server.Requests.Count(r => r.Path == "api/game/save")); // the failed one above
				host.Wait(1.5f);
				Assert.True(Active("UI Root/ResultAnimation/Fail"));
				JsonElement save = JsonDocument.Parse(host.Server.Requests.Last(r => r.Path == "api/game/save").Body).RootElement;
				// The save body carries these fields as strings; remainSeconds 0 shows the time
				// ran out in full.
				Assert.Equal("false", save.GetProperty("cleared").GetString());
				Assert.Equal("0", save.GetProperty("remainSeconds").GetString());
				host.Wait(2.5f);
				// The answered save removes the result the failed save had left stored.
				Assert.False(PlayerPrefs.HasKey("RecentResult"));
				host.Click(Layers + "ResultFailLayer(Clone)/Close");
				host.Wait(5);
				Assert.Equal("World", ActiveScene);

				int requests = host.Server.Requests.Count;
				// In test mode the clear layer shows 15,000 and the request count stays the same,
				// so the result was read without a save request.
				SharedData.instance.isGameTestMode = true;
				Play(host);
				EndPlayAndStartResult(host);
				host.Wait(8);
				Assert.Equal("15,000", Text(host, Layers + "ResultClearLayer(Clone)/Top/Body/Score"));
				Assert.Equal(requests, host.Server.Requests.Count);
			}
		}

		[Fact]
		public void TheClearScreenCountsScoreCoinsAndEachBonusThenShowsTheMedalAndRanking()
		{
			using (ServerData server = new ServerData().Write("api/game/save.json",
				"{\"result\": {\"gameResult\": {\"cleared\": true, \"firstClear\": true, \"clearGrade\": 3, \"score\": 15000, \"petScore\": 1000, \"treasureScore\": 500," +
				" \"clearCoin\": 120, \"petCoin\": 30, \"treasureCoin\": 10, \"costumeCoin\": 5, \"medalPoint\": 3, \"bossStageReward\": {\"rewardAmount\": 50}," +
				" \"specialGift\": {\"goodsType\": 2, \"amount\": 5}, \"friendRankings\": [{\"rank\": 1, \"score\": 15000, \"gameFriend\": {\"displayName\": \"Ann\"}}, {\"rank\": 2, \"score\": 900, \"mine\": true, \"gameFriend\": {}}]}}}"))
			using (Host host = LoggedIn(server))
			{
				Play(host);
				EndPlayAndStartResult(host);
				const string top = Layers + "ResultClearLayer(Clone)/Top/";
				Assert.True(Active(top + "Bottom/Next"));
				Assert.Equal("cl_pan_ani_04", host.Find(top + "Body/Panda").GetComponent<UISprite>().spriteName);
				// The figures are read only after 12 s, once their count-ups are over.
				host.Wait(12);

				// clearGrade 3 lights star 3.
				Assert.True(Active(top + "Body/Stars/3"));
				Assert.Equal("15,000", Text(host, top + "Body/Score"));
				// Coin is clearCoin 120 + petCoin 30 + treasureCoin 10 + costumeCoin 5 + the boss
				// stage rewardAmount 50 = 215.
				Assert.Equal("215", Text(host, top + "Body/Coin"));
				// The special gift of goodsType 2 and amount 5 shows as 5 next to the small
				// diamond icon.
				Assert.Equal("5", Text(host, top + "Body/Diamond/Amount"));
				Assert.Equal("icon_diamond_s", host.Find(top + "Body/Diamond/Icon").GetComponent<UISprite>().spriteName);
				Assert.Equal("3", Text(host, top + "Body/Medal/Body/Amount"));
				Assert.True(Active(top + "Body/Medal/Body/Effect"));
				// Ranking rows follow friendRankings: rank 1 reads 1st, and the row marked mine
				// shows its score, 900.
				Assert.Equal("1st", Text(host, top + "Body/Ranking/Friends/Ranks/1/Rank"));
				Assert.Equal("900", Text(host, top + "Body/Ranking/Friends/Ranks/2/Score"));
				// A normal stage leaves the Bonus panel off.
				Assert.False(Active(top + "Body/Bonus"));

				// OnCompleteAnimation moves the panda to another frame with its particle off; a
				// second later it is back on frame 04.
				host.Send(top + "Body/Panda", "OnCompleteAnimation");
				host.Wait(0.1f);
				Assert.NotEqual("cl_pan_ani_04", host.Find(top + "Body/Panda").GetComponent<UISprite>().spriteName);
				Assert.False(Active(top + "Body/PandaParticle"));
				host.Wait(1);
				Assert.Equal("cl_pan_ani_04", host.Find(top + "Body/Panda").GetComponent<UISprite>().spriteName);
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
			}
		}

		[Fact]
		public void TheClearScreenOfABonusOrQuestStageShowsItsOwnFiguresAndAHeartGiftAddsTheEventHearts()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = LoggedIn(server))
			{
				const string top = Layers + "ResultClearLayer(Clone)/Top/";
				// Plays a stage, puts the given result on the ResultManager and 40 removed blocks
				// on the GameManager, then opens ResultClearLayer directly instead of ending the
				// play, and gives the figures 10 s.
				Action<GameResult> show = result =>
				{
					Play(host);
					host.Find("UI Root/GameManager").GetComponent<ResultManager>().result = result;
					host.Find("UI Root/GameManager").GetComponent<GameManager>().removedBlockCount = 40;
					host.Layer("ResultClearLayer");
					host.Wait(10);
				};

				// A playable bonus stage swaps Next for Home and fills the BonusWorld panel.
				SharedData.instance.bonusStage = new BonusStage { bonusStagePlayable = true };
				show(new GameResult { firstClear = true, clearCoin = 100, clearGradeCoin = 20, petCoin = 3, specialGift = new StageSpecialGift { goodsType = GoodsType.COIN, amount = 7 } });
				Assert.True(Active(top + "Bottom/Home"));
				Assert.False(Active(top + "Bottom/Next"));
				Assert.Equal("40", Text(host, top + "Body/BonusWorld/Block"));
				// BonusWorld coins are clearCoin 100 + clearGradeCoin 20 + petCoin 3 + the coin
				// gift of 7 = 130; Block is the 40 removed blocks.
				Assert.Equal("130", Text(host, top + "Body/BonusWorld/Coin"));

				SharedData.instance.bonusStage = null;
				// Stage 10003 is shown below as stage 3 of a quest.
				SharedData.instance.stage = 10003;
				// 90061 s is 86400 (1 day) + 3600 (1 hour) + 61 s, shown as 1d 1h with the last
				// minute and second left out.
				SharedData.instance.questWorldRemainSeconds = 90061;
				GameObject questWorldScene = new GameObject();
				questWorldScene.SetActive(false);
				// The quest world manager sits on an inactive object. Its reward type PET selects
				// the pet comment checked below.
				QuestWorldManager.instance = questWorldScene.AddComponent<QuestWorldManager>();
				QuestWorldManager.instance.questWorld = new QuestWorld { rewardType = (int)RewardType.PET };
				show(new GameResult { clearCoin = 1, specialGift = new StageSpecialGift { goodsType = GoodsType.HEART, amount = 2 },
					firstClearEventRewards = new List<Goods> { new Goods { goodsType = GoodsType.HEART, amount = 3 }, new Goods { goodsType = GoodsType.COIN, amount = 9 } } });
				// A quest stage offers Retry.
				Assert.True(Active(top + "Bottom/Retry"));
				Assert.Equal("3", Text(host, top + "Body/StageNum/Num"));
				Assert.Equal("1d 1h left", Text(host, top + "Body/Quest/Time/Text"));
				Assert.Equal("Beat the boss to win a pet!", Text(host, top + "Body/Quest/Comment/Text"));
				// Hearts add up: the heart gift of 2 plus the first-clear event heart of 3 gives
				// 5. The event's 9 coins are not added to Coin, which stays at clearCoin 1.
				Assert.Equal("5", Text(host, top + "Body/Diamond/Amount"));
				Assert.Equal("1", Text(host, top + "Body/Coin"));
			}
		}

		[Fact]
		public void BossBonusRewardAndPieceLayersShowTheirItemsAndTheLevelUpThenMoveTheResultOn()
		{
			using (ServerData server = new ServerData().Write("api/game/save.json",
				"{\"result\": {\"treasureBook\": [{\"treasureId\": \"t1\", \"grade\": 2}], \"gameResult\": {\"cleared\": true, \"bossStageReward\": {\"reward2\": 3, \"rewardAmount2\": 2, \"eventReward\": 2, \"eventRewardAmount\": 4," +
				" \"bossTreasurePieceResult\": {\"treasureId\": \"t1\", \"boxType\": \"SILVER\", \"levelUpgrade\": true, \"level\": 3, \"nextLevel\": 4, \"nextRemainPiece\": 12, \"oldLevelMaxPiece\": 25}}}}}"))
			using (Host host = LoggedIn(server))
			{
				Play(host);
				EndPlayAndStartResult(host);
				host.Wait(1);
				const string reward = Layers + "IngameChestBossBonusRewardLayer(Clone)/";
				Assert.Equal("You got Heart x2", Text(host, reward + "ResultItem/Description"));
				Assert.Equal("icon_heart_l", host.Find(reward + "ResultItem/Item").GetComponent<UISprite>().spriteName);
				Assert.True(Active(reward + "Spark"));
				host.Click(reward + "Close");
				host.Wait(1);

				const string piece = Layers + "IngameChestBossBonusPieceLayer(Clone)/Center/";
				Assert.True(Active(piece + "AnimationRoot/Statue/ShakeParent/ChestPivot/TreasureChest(Clone)/SILVER"));
				// With levelUpgrade set, the remaining-pieces text stays off.
				Assert.False(Active(piece + "AnimationRoot/ResultGemStone/Texts/RemainInfo/text"));
				// The layer's animation triggers are sent by hand, in order: ShowComplete, then
				// OpenArms, then DropStoneComplete.
				host.Send(piece + "AnimationRoot", "AnimationTrigger", "ShowComplete");
				host.Wait(5.5f);
				Assert.False(Active(piece + "AnimationRoot/Arrow"));
				host.Send(piece + "AnimationRoot", "AnimationTrigger", "OpenArms");
				host.Wait(1);
				host.Send(piece + "AnimationRoot", "AnimationTrigger", "DropStoneComplete");
				// Once the stone drops, the bar shows the old level full: 25 of oldLevelMaxPiece
				// 25.
				Assert.Equal("25/25", host.Find(piece + "AnimationRoot").transform.parent.Find("GemPanel/Progressbar/label").GetComponent<UILabel>().text);
				host.Click(piece + "AnimationRoot/Close");
				host.Wait(1.5f);
				Assert.Equal("Treasure level up!", Text(host, piece + "GemPanel/Text"));
				Assert.Equal("Lv.2", Text(host, piece + "GemPanel/Progressbar/unlocked/level_new/label"));
				// CreateRotationGemStone empties the bar (0/25 at value 0). ShowNextLevel then
				// rescales it to nextRemainPiece 12 and labels nextLevel 4.
				host.Send(piece + "GemPanel", "AnimationTrigger", "CreateRotationGemStone");
				host.Wait(4);
				Assert.Equal("0/25", Text(host, piece + "GemPanel/Progressbar/label"));
				Assert.Equal(0f, host.Find(piece + "GemPanel/Progressbar").GetComponent<UIProgressBar>().value);
				host.Send(piece + "GemPanel", "AnimationTrigger", "ShowNextLevel");
				Assert.Equal("0/12", Text(host, piece + "GemPanel/Progressbar/label"));
				Assert.Equal("Lv.4", Text(host, piece + "GemPanel/Progressbar/unlocked/level_next"));
				host.Click(piece + "GemPanel/Close");
				host.Wait(1);

				// After the piece layer the reward layer returns with the event reward, and its
				// close leaves the clear layer.
				Assert.Equal("You got Gem x4", Text(host, reward + "ResultItem/Description"));
				host.Click(reward + "Close");
				host.Wait(1);
				Assert.True(Active(Layers + "ResultClearLayer(Clone)"));
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));

				// A piece that neither unlocks nor levels up tells the pieces still needed.
				LayerManager only = SceneManager.instance.ShowLayer("IngameChestBossBonusPieceLayer", SceneManager.HidePrevLayerType.NONE,
					new TreasurePieceResult { treasureId = "t1", level = 3, nextRemainPiece = 6, oldLevelMaxPiece = 10 });
				// Opened directly with no earlier layer hidden, a piece result without unlock or
				// level-up names the 6 pieces still needed, within 0.2 s.
				host.Wait(0.2f);
				Assert.Equal("6 more pieces to level up", only.transform.Find("Center/AnimationRoot/ResultGemStone/Texts/RemainInfo/text").GetComponent<UILabel>().text);
			}
		}

		[Fact]
		public void TheFreezeClockCountsDownAddingEachSecondThenBreaksAndPlayResumes()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = LoggedIn(server))
			{
				// With the freezer purchased, the time-up freezes the clock instead of failing at
				// once.
				LocalInfo.instance.User.gameFreezerPurchased = true;
				Play(host);
				TimeManager time = host.Find("UI Root/GameManager").GetComponent<TimeManager>();
				// Half a second past the 60 s limit, the frozen clock counts from 5.
				host.Wait(60.5f);
				Assert.True(time.IsFreezed());
				Assert.Equal("5", Text(host, "UI Root/FreezedClock/Clock/Time"));
				// ExtendTime during the freeze fills the gauge to 1, while the clock keeps
				// counting down from 5 to 2 in 3 s.
				time.ExtendTime(10);
				host.Wait(3);
				Assert.Equal("2", Text(host, "UI Root/FreezedClock/Clock/Time"));
				Assert.Equal(1f, host.Find("UI Root/FreezedClock/Gauge").GetComponent<UISlider>().value);
				// When the clock reaches 0 the freeze breaks: play resumes with 4 s left and the
				// break gauge replaces the clock.
				host.Wait(3.1f);
				Assert.True(time.IsPlay());
				Assert.Equal("4", time.remainSeconds);
				Assert.True(Active("UI Root/FreezedClock/BreakGauge"));
				Assert.False(Active("UI Root/FreezedClock/Clock"));
				// Those 4 s run out during this wait, ending in the fail state and its animation.
				host.Wait(4);
				Assert.True(time.IsFail());
				Assert.True(Active("UI Root/ResultAnimation/Fail"));
			}
		}

		[Fact]
		public void TheBackKeyOrTheAppLeavingPausesThePlayUnderAPauseLayerAndTheNextBackKeyContinues()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = LoggedIn(server))
			{
				Play(host);
				TimeManager time = host.Find("UI Root/GameManager").GetComponent<TimeManager>();
				// The pause is raised two ways in turn: the Escape key, and the app leaving and
				// returning through Pause(true) then Pause(false).
				foreach (Action pause in new Action[] { () => host.Key("Escape"), () => { host.Pause(true); host.Pause(false); } })
				{
					// Each round plays 2.1 s, pauses, stays paused through 5 s, then continues
					// with Escape and leaves no layer open.
					host.Wait(2.1f);
					pause();
					host.Wait(5);
					Assert.True(time.IsPause());
					Assert.True(Active(Layers + "PauseLayer(Clone)"));
					host.Key("Escape");
					host.Wait(0.5f);
					Assert.True(time.IsPlay());
					Assert.Equal(0, host.Find("UI Root/Layers").transform.childCount);
				}
				Assert.InRange(int.Parse(time.remainSeconds), 55, 56); // the 10 s of pause are not counted
			}
		}

		[Fact]
		public void FirecrackersFlyFromAlternatingCornersOutOfAPoolAndTheBalloonNamesTheBoostersBeforePlay()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = LoggedIn(server))
			{
				SharedData.instance.gameStart_EasyItemEquipped = true;
				SharedData.instance.gameStart_AutoHintItemEquipped = true;
				Play(host);
				TimeManager time = host.Find("UI Root/GameManager").GetComponent<TimeManager>();
				const string balloon = "UI Root/Effect/EasyModeEffect(Clone)/animationRoot/balloon/Item/";
				// Two equipped boosters light balloon icons 1 and 3, leave icon 2 off, and set the
				// background width to 340.
				Assert.True(Active(balloon + "Icon/1") && Active(balloon + "Icon/3") && !Active(balloon + "Icon/2"));
				Assert.Equal(340, host.Find(balloon + "Background").GetComponent<UISprite>().width);
				// Two seconds in, the time manager is in transition. The balloon's complete
				// trigger starts play at once, with no wait in between.
				host.Wait(2);
				Assert.True(time.IsTransition());
				host.Send("UI Root/Effect/EasyModeEffect(Clone)/animationRoot", "AnimationTrigger", "complete");
				Assert.True(time.IsPlay());
				// 1.1 s later the effect object is gone and the board holds no
				// EasyModeEffectController.
				host.Wait(1.1f);
				Assert.False(Active("UI Root/Effect/EasyModeEffect(Clone)"));
				Assert.False(BoardController.instance.HasChildController<EasyModeEffectController>());

				Transform grid = host.Find("UI Root/BlockGrid").transform;
				// The grid starts with 8 children; three blocks are then added as targets.
				Assert.Equal(8, grid.childCount);
				List<Block> targets = Enumerable.Range(0, 3).Select(i => NGUITools.AddChild(grid.gameObject).AddComponent<Block>()).ToList();
				// Fire returns true when it launches; after the pause below it returns false.
				Assert.True(FirecrackerController.instance.Fire(grid.gameObject, targets));
				List<Firecracker> shot = new List<Firecracker>();
				List<int> sides = new List<int>();
				// Over 12 frames, each newly appeared Firecracker is recorded once, with the sign
				// of its local x: -1 for left of the grid's origin, 1 for right.
				for (int frame = 0; frame < 12; frame++)
				{
					host.Wait(Host.Frame);
					foreach (Firecracker f in grid.GetComponentsInChildren<Firecracker>().Except(shot).ToList())
					{
						shot.Add(f);
						sides.Add(Math.Sign(f.transform.localPosition.x));
					}
				}
				// The three shots alternate corners: left, right, left.
				Assert.Equal(new[] { -1, 1, -1 }, sides);

				host.Find("UI Root/GameManager").GetComponent<GameManager>().Pause();
				Assert.False(FirecrackerController.instance.Fire(grid.gameObject, targets));
			}
		}

		[Fact]
		public void TheBattleGuidePagesThroughNinePagesLockedAtFirstAndTheTutorialBoardFlipsAndMatchesWithAGuideLine()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = LoggedIn(server))
			{
				Play(host);
				// The first opening shows the guide at page 1 without Close and records
				// Battle.Tutorial as 1.
				host.Layer("BattleReadyLayer");
				const string guide = Layers + "BattleReadyLayer/Tutorial";
				Assert.False(Active(guide + "/Top/Close"));
				Assert.Equal(1, PlayerPrefs.GetInt("Battle.Tutorial"));
				// Eight Next clicks go from page 1 to page 9, where Next reads OK and Back is
				// hidden.
				for (int page = 2; page <= 9; page++) host.Click(guide + "/Bottom/Next");
				Assert.Equal("The top ranks get rewards each season. Good luck!", Text(host, guide + "/Contents/Message"));
				Assert.Equal("OK", Text(host, guide + "/Bottom/Next/Text"));
				Assert.False(Active(guide + "/Bottom/Back"));
				// OK closes the guide. Help reopens it at page 1, now with a Close button.
				host.Click(guide + "/Bottom/Next");
				Assert.False(Active(guide));
				host.Click(Layers + "BattleReadyLayer/Help");
				Assert.True(Active(guide + "/Top/Close"));
				Assert.Equal("Welcome to Battle! Play against other players.", Text(host, guide + "/Contents/Message"));

				host.LoadScene("Tutorial");
				host.Wait(0.5f);
				Assert.Equal("oj_blockImage_2", host.Find("UI Root/Board/B/Image").GetComponent<UISprite>().spriteName);
				// On the tutorial board, tapping A, B and C draws no line. Tapping A again draws
				// one for about a second, after which the images of A and C are off and B's stays
				// on.
				host.Click("UI Root/Board/A");
				host.Click("UI Root/Board/B");
				host.Click("UI Root/Board/C");
				Assert.Null(GameObject.Find("Line"));
				host.Click("UI Root/Board/A");
				host.Wait(0.15f);
				Assert.NotNull(GameObject.Find("Line"));
				host.Wait(1);
				Assert.Null(GameObject.Find("Line"));
				Assert.False(host.Find("UI Root/Board/A/Image").GetComponent<UISprite>().enabled);
				Assert.False(host.Find("UI Root/Board/C/Image").GetComponent<UISprite>().enabled);
				Assert.True(host.Find("UI Root/Board/B/Image").GetComponent<UISprite>().enabled);
			}
		}
	}
}

/*
 * Loads the QuestWorld event scene against canned server answers and checks what it builds. This
 * includes the map and background picked by the quest map id, gates marked by their clear grades,
 * gifts, boss stages, the time left, and where the bear walks after a stage. Other tests cover the
 * clear rewards (random box, pet, coupon item), the wait for a boss to escape after its first
 * clear, and the popup shown when the event is closed. SharedData fields are set before each load
 * to play the state a finished stage leaves, then read back afterwards. Stage numbers are 10000
 * plus the gate number, so 10003 is gate 3.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Quest;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class QuestWorldTests
	{
		const string Map = "UI Root/WorldMap/WorldPanel/";

		static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

		/// <summary>
		/// The quest world answer: map 2 of five stages with these grades and event time, a gift and an
		/// arrival reward on stage 5; more fields of the quest world and of the result.
		/// </summary>
		static string Quest(string grades, int remainSeconds, string quest, string result = "")
		{
			// Grades fill clearGrades in gate order, so "3, 2, 1" clears gates 1 to 3. The quest
			// argument must hold at least one field, since a comma precedes it. The result
			// argument, when given, must begin with its own comma.
			return "{\"result\": {\"questWorld\": {\"available\": true, \"questMapId\": \"2\", \"clearGrades\": [" + grades + "], \"remainSeconds\": " + remainSeconds
				+ ", \"specialGifts\": [{\"stageNum\": 10005, \"goodsType\": 2, \"amount\": 3}], \"stageArriveRewards\": [{\"stageNum\": 10005, \"goodsType\": 1, \"amount\": 50}], " + quest + "}" + result + "}}";
		}

		static string Text(Host host, string path) { return host.Find(path).GetComponent<UILabel>().text; }

		static string Sprite(Host host, string path) { return host.Find(path).GetComponent<UISprite>().spriteName; }

		/// <summary>
		/// GameObject.Find returns only active objects, so this is false for a hidden object as
		/// well as a missing one.
		/// </summary>
		static bool Active(string path) { return GameObject.Find(path) != null; }

		[Fact]
		public void QuestWorldBuildsTheEventMapFromItsBundleAndWalksTheBearToTheOpenedStage()
		{
			// Puts a boss on gate 5 and gives a stage answer with a one-cell play map, which the
			// stage info asks for once the bear arrives.
			using (ServerData server = new ServerData().Write("api/quest/world.json", Quest("3, 2, 1", 90061, "\"rewardType\": 100", ", \"bossStages\": {\"10005\": \"1\"}"))
				.Write("api/stage.json", "{\"result\": {\"stageStatus\": {}, \"playMap\": {\"time\": 60, \"map\": [[[1, 0]]]}, \"bonusStage\": {}}}"))
			using (Host host = server.SignedIn())
			{
				// As the save of stage 3 leaves it (ResultManager): cleared, the next stage opened.
				SharedData.instance.stage = 10003;
				SharedData.instance.isOpenNextStage = true;
				host.LoadScene("QuestWorld");
				Assert.NotNull(host.Find("UiRootCreator").GetComponent<QuestWorldUiRootCreator>());
				host.Wait(3);

				Assert.Contains("api/quest/world", host.Server.Requests.Select(r => r.Path));
				Assert.True(Active(Map + "Map/2") && !Active(Map + "Map/1") && Active("UI Root/CutScene/Boss/2"));
				Assert.Equal("QuestBg_02-2_Img", host.Find(Map + "Bg2").GetComponent<UITexture>().mainTexture.name);
				// Gate 2 was cleared with grade 2, so it shows two grade sprites.
				Assert.Equal(2, host.Find(Map + "Stages/2/StageGrade").GetComponentsInChildren<UISprite>().Length);
				// Gate 3 is cleared with grade 1, while gates 4 and 5 have no grade and show as
				// closed.
				Assert.True(Active(Map + "Stages/3/Cleared") && Active(Map + "Stages/4/Closed") && Active(Map + "Stages/5/Closed"));
				// The special gift of stage 10005 shows its amount of 3 on gate 5.
				Assert.Equal("3", Text(host, Map + "Stages/5/SpecialGift/Amount"));
				Assert.Equal("icon_diamond_r", Sprite(host, Map + "Stages/5/SpecialGift/Icon"));
				Assert.True(Active(Map + "Stages/5/StageNpc(Clone)") && Active(Map + "Stages/5/StageBossBattle(Clone)/TuTu"));
				Assert.Equal("rd_box_b_01", Sprite(host, Map + "Reward/Gift/Icon"));
				Assert.False(Active(Map + "Reward/Comment") || Active("UI Root/InitDim"));
				// 90061 seconds is 1 day, 1 hour, 1 minute and 1 second; the label shows only the
				// two largest units.
				Assert.Equal("1d 1h left", Text(host, "UI Root/LeftTime"));
				// The shared counter started at 90061 and has counted down over the waits, so only
				// a range is checked.
				Assert.InRange(SharedData.instance.questWorldRemainSeconds, 90050, 90060);
				Assert.Contains("Log: SoundManager> PlayBGM bgm_world_event", host.Log);

				// The bear went from stage 3 to stage 4 and the map took stage 4 as the one to play.
				Assert.Equal(host.Find(Map + "Stages/4").transform.localPosition, host.Find(Map + "Stages/Bear").transform.localPosition);
				// Arriving on gate 4 makes it the stage to play and clears the open-next flag.
				Assert.Equal(10004, SharedData.instance.stage);
				Assert.False(SharedData.instance.isOpenNextStage || Active("UI Root/Disable") || Active(Map + "Stages/3/MyProfile"));
				// Arrived, the map opens the stage's info, which asks the server for the stage.
				Assert.True(Active("UI Root/Layers/StageInfo_Layer(Clone)"));
				Assert.Equal("api/stage", host.Server.Requests.Last().Path);
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));

				// A tap on a cleared gate opens the info of its quest stage.
				host.Click("UI Root/Layers/StageInfo_Layer(Clone)/Child/Close");
				host.Wait(1);
				// Tapping gate 2 reopens the info for that gate, and its request names stage
				// 10002.
				host.Click(Map + "Stages/2");
				host.Wait(1);
				Assert.Equal("2", Text(host, "UI Root/Layers/StageInfo_Layer(Clone)/Child/Top/Stage/Num"));
				Assert.Contains("\"stageNum\":10002", host.Server.Requests.Last().Body);
			}
		}

		[Fact]
		public void TheFirstClearOfTheQuestWorldOpensItsRandomBoxOnTap()
		{
			// Five grades clear every gate, and the random box offers a coin and a gem.
			using (ServerData server = new ServerData().Write("api/quest/world.json", Quest("3, 3, 3, 3, 2", 600, "\"rewardType\": 100, \"randomGoods\": {\"goodsList\": [{\"goodsType\": 1}, {\"goodsType\": 2}]}")))
			using (Host host = server.SignedIn())
			{
				// This is the state a first clear of the event leaves: a random box whose result
				// is 5 gems.
				SharedData.instance.questWorldFirstCleared = true;
				SharedData.instance.questWorldClearRewardType = RewardType.MYSTERIOUS_RANDOMBOX;
				SharedData.instance.questWorldClearGoodsType = GoodsType.DIAMOND;
				SharedData.instance.questWorldClearGoodsAmount = 5;
				host.LoadScene("QuestWorld");
				host.Wait(2);

				Assert.True(SharedData.instance.clearQuestWorld && Active(Map + "Stages/5/Cleared") && Active(Map + "Reward/Clear") && !Active(Map + "Reward/Gift"));
				// The scene consumes the first-clear flag and marks the event cleared, showing the
				// clear reward in place of the gift.
				Assert.False(SharedData.instance.questWorldFirstCleared);
				const string box = "UI Root/Clear/RewardBox/";
				Assert.Equal(new[] { "rd_box_b_01", "rd_box_b_02", "icon_coin_s", "icon_diamond_s", "icon_diamond_l" },
					new[] { "Box/ClosedBox", "Box/OpendBox", "Goods/1", "Goods/2", "Result/Icon" }.Select(p => Sprite(host, box + p)));

				host.Click(box + "Box");
				// The test expects a second tap on the box to throw ArgumentException once the
				// first has opened it.
				Assert.Throws<System.ArgumentException>(() => host.Click(box + "Box"));
				// Sends the box animation's events in order, which play the opening sound, write
				// the result name and play the pickup sound.
				host.Send("UI Root/Clear/RewardBox", "OnPlaySound", "1");
				host.Send("UI Root/Clear/RewardBox", "ChangeResultItemName");
				host.Send("UI Root/Clear/RewardBox", "OnPlaySound", "2");
				Assert.Equal("You got Gem x5", Text(host, box + "Result/Name"));
				Assert.Contains("Log: SoundManager> PlaySound se_box_open", host.Log);
				Assert.Contains("Log: SoundManager> PlaySound se_box_getitem", host.Log);
				host.Click(box + "Close");
				Assert.False(Active("UI Root/Clear"));
			}
		}

		[Fact]
		public void PetRewardIsNewUnlessOwnedAboveLevelOneAndTheCouponItemGetsItsIcon()
		{
			// Pet 7 has grade 1 and one skill, so the pet reward shows one skill slot.
			string pets = ", \"petMetas\": {\"bunny\": {\"code\": 7, \"grade\": 1, \"skill\": [1]}}, \"petSkillMetas\": {\"1\": {\"skillType\": 1, \"baseFactor\": 2}}";
			using (ServerData server = new ServerData().Write("api/quest/world.json", Quest("3", 600, "\"rewardType\": 6, \"pet\": 7", pets)))
			using (Host host = server.SignedIn())
			{
				// The user owns pet 7 only at level 1, which still counts as new.
				LocalInfo.instance.User.ownPets = new List<UserPet> { new UserPet { pet = 7, level = 1 } };
				SharedData.instance.questWorldFirstCleared = true;
				SharedData.instance.questWorldClearRewardType = RewardType.PET;
				host.LoadScene("QuestWorld");
				host.Wait(2);

				const string pet = "UI Root/Clear/RewardPet/";
				Assert.Equal("Bunny", Text(host, pet + "Name"));
				Assert.Equal("psm_bg_plat", Sprite(host, pet + "Grade"));
				Assert.True(Active(pet + "New") && Active(pet + "EffectNew") && !Active(pet + "PowerUp"));
				Assert.True(Active(pet + "Skills/Skill1") && !Active(pet + "Skills/Skill2"));
				Assert.Contains("Log: SoundManager> PlaySound result_global_ranking", host.Log);
				// For a pet reward, the map's gift icon is a texture, not a sprite.
				Assert.True(host.Find(Map + "Reward/Gift/Icon").GetComponent<UITexture>().enabled && host.Find(Map + "Reward/Gift/Icon").GetComponent<UISprite>() == null);

				// Once raised above level 1, the same pet shows as a power-up instead of new.
				LocalInfo.instance.User.ownPets[0].level = 2;
				QuestWorldManager quest = host.Find("UI Root/QuestWorld").GetComponent<QuestWorldManager>();
				quest.rewardPet.GetComponent<RewardPetAnimation>().ShowPet(7);
				Assert.True(Active(pet + "PowerUp") && !Active(pet + "New") && !Active(pet + "EffectNew"));

				// The coupon item takes its own icon and two-line description, and the amount is
				// shown as x2.
				quest.rewardItem.GetComponent<RewardItemAnimation>().ShowItem(RewardType.PREMIUM_PET_SPIN_COUPON, GoodsType.NONE, 2);
				Assert.Equal("icon_pco_l", Sprite(host, "UI Root/Clear/RewardItem/Icon"));
				Assert.Equal(new[] { "Premium spin\ncoupon", "x2" }, new[] { "Desc", "Amount" }.Select(p => Text(host, "UI Root/Clear/RewardItem/" + p)));
			}
		}

		[Fact]
		public void AfterAFirstBossClearTheBearWaitsForTheBossToEscape()
		{
			using (ServerData server = new ServerData().Write("api/quest/world.json", Quest("3, 2, 3", 3700, "\"rewardType\": 100", ", \"bossStages\": {\"10003\": \"1\"}")))
			using (Host host = server.SignedIn())
			{
				// This is the state after a first clear of boss gate 3: the open-next flag and the
				// touch lock stay on until the boss escapes.
				SharedData.instance.stage = SharedData.instance.lastPlayedStage = 10003;
				SharedData.instance.bossStageFirstCleared = SharedData.instance.isOpenNextStage = true;
				host.LoadScene("QuestWorld");
				host.Wait(2);

				// 3700 seconds is 1 hour, 1 minute and 40 seconds.
				Assert.Equal("1h 1m left", Text(host, "UI Root/LeftTime"));
				Assert.True(Active("UI Root/Disable") && SharedData.instance.isOpenNextStage);
				// Sends the boss animation's escape event; only after it does the bear move on to
				// gate 4 and the flags clear.
				host.Send(Map + "Stages/3/StageBossBattle(Clone)/TuTu", "AnimationTrigger", "BossEscape");
				host.Wait(3);

				Assert.Contains("Log: SoundManager> PlaySound se_boss_tutu_clear_04", host.Log);
				Assert.False(SharedData.instance.bossStageFirstCleared || SharedData.instance.isOpenNextStage);
				Assert.Equal(10004, SharedData.instance.stage);
			}
		}

		[Fact]
		public void AnUnreachableEventOnlyLiftsTheDimAndAClosedOneLeadsBackToTheWorld()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = server.SignedIn())
			{
				// No quest world answer was written here, so the request fails and the scene only
				// lifts its dim, with no popup.
				host.LoadScene("QuestWorld");
				host.Wait(2);
				Assert.False(Active("UI Root/InitDim") || Active("UI Root/Layers/PopupLayer(Clone)"));

				// An answer marking the event unavailable brings up a popup whose OK leads back to
				// World.
				server.Write("api/quest/world.json", "{\"result\": {\"questWorld\": {\"available\": false}}}");
				host.LoadScene("QuestWorld");
				host.Wait(2);
				Assert.Equal("The event is not open now.", Text(host, "UI Root/Layers/PopupLayer(Clone)/Message"));
				host.Click("UI Root/Layers/PopupLayer(Clone)/OK");
				host.Wait(4);
				Assert.Equal("World", ActiveScene);
			}
		}
	}
}

/*
 * Tests for the World scene, driven through a Host, with no real game server. Each test writes
 * canned JSON replies into a ServerData and signs in a user built from a JSON fragment. It can set
 * SharedData flags before the scene loads, then loads the scene and waits one second for the map.
 * It then clicks, waits and sends keys, and asserts on the NGUI hierarchy, on the recorded server
 * requests and on the singleton state. SharedData.instance, LocalInfo.instance and
 * LeftChallengeTime.instance carry that state between the scene and the assertions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Support;
using Zenletia.World;

namespace Zenletia.Tests
{
	public class WorldTests
	{
		/// <summary>
		/// World map reply. The only "[3]" in it is masterLocations, since clearGrades begins
		/// "[3,". Map.Replace("[3]", "[7]") therefore moves only the master. Stages count on across
		/// worlds: stage 7 is child "2" of the second area, and stage 8 is child "3" of it.
		/// </summary>
		const string Map = "{\"result\": {\"clearGrades\": [3, 2, 0, 0, 0, 1], \"friendsLocations\": {\"2\": [{\"pictureUrl\": \"\"}], \"7\": [{}, {}]}, \"stageSpecialGifts\": [{\"stageNum\": 4, \"goodsType\": 2, \"amount\": 5}], \"masterLocations\": [3], \"stageArriveRewards\": [{\"stageNum\": 4}, {\"stageNum\": 8}], \"bossStages\": {\"2\": \"1\", \"6\": \"1\"}, \"rewardExistWorlds\": [1]}}";
		/// <summary>
		/// Stage info reply. The time 125 shows as "02:05". remainSeconds 90000 feeds
		/// LeftChallengeTime. The rankings hold ranks 1, 2, 3 and 7, and rank 7 has mine set with
		/// mid "me", the signed-in user. The free pass value 100 is the seconds the Plus3Sec timer
		/// counts down.
		/// </summary>
		const string Stage = "{\"result\": {\"stageStatus\": {\"clearGrade\": 2, \"bestRanking\": {\"score\": 98000, \"gameFriend\": {\"displayName\": \"Top\", \"pictureUrl\": \"NOT_FRIEND\"}}, \"friendRankings\": [{\"rank\": 1, \"gameFriend\": {\"mid\": \"f1\", \"displayName\": \"Ann\"}}, {\"rank\": 2, \"gameFriend\": {\"mid\": \"f2\", \"displayName\": \"Bob\"}}, {\"rank\": 3, \"gameFriend\": {\"mid\": \"f3\"}}, {\"rank\": 7, \"score\": 12000, \"mine\": true, \"gameFriend\": {\"mid\": \"me\", \"displayName\": \"Me\"}}]}, \"playMap\": {\"time\": 125, \"condition\": \"Clear all\", \"map\": [[[1, 0], [9001, 1]]]}, \"productsMap\": {\"EASY\": [{\"bundleGoodsType\": 10}], \"PLUS_3_SEC\": [{}], \"AUTO_HINT\": [{\"discountRate\": 30}, {\"bonusAmount\": 2, \"bonusRate\": 10}]}, \"plus3SecItem30MinFreePass\": 100, \"challengeWorldEvent\": {\"remainSeconds\": 90000}, \"bonusStage\": {}}}";
		/// <summary>
		/// Gate reply. The two gateKeys turn on two profile images, and salePrice 300 shows on the
		/// product button and in the confirm popup.
		/// </summary>
		const string Gate = "{\"result\": {\"gateKeys\": [{\"sender\": {}}, {\"sender\": {}}], \"product\": {\"purchaseMethod\": 0, \"salePrice\": 300}}}";

		/// <summary>The World scene for a signed-in user (JSON members), after prepare; the map built.</summary>
		static Host World(ServerData server, string user, Action prepare = null)
		{
			// The fragment is joined inside a user object that already has mid and totalCoin. It
			// must therefore be bare comma-separated members, with no braces and no trailing
			// comma. The totalCoin of 500 is what the coin-reward test adds to.
			Host host = server.SignedIn(JsonAliasMapper.ToObject<ApiResponse>("{\"result\": {\"user\": {\"mid\": \"me\", \"totalCoin\": 500, " + user + "}}}").result.user);
			// Runs after sign-in but before the scene loads, so flags set here are read when the
			// World scene starts.
			prepare?.Invoke();
			host.LoadScene("World");
			host.Wait(1);
			return host;
		}

		/// <summary>
		/// Child i of the map in sibling order. Tests use 0, 1 and 2 as the first, second and last
		/// world areas.
		/// </summary>
		static Transform Area(Host host, int i) { return host.Find("UI Root/WorldMap/Map").transform.GetChild(i); }

		/// <summary>
		/// Returns false both when the path is missing and when it is hidden by itself or by any
		/// parent. Asserting false therefore does not tell the two apart.
		/// </summary>
		static bool On(Transform t, string path) { Transform c = t.Find(path); return c != null && c.gameObject.activeInHierarchy; }

		static string Text(Host host, string path) { return host.Find(path).GetComponent<UILabel>().text; }

		[Fact]
		public void WorldMapAreasShowTheStageMarkersTheGateAndTheClouds()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map))
			using (Host host = World(server, "\"activeWorld\": 1, \"activeStage\": 3, \"maxClearedStage\": 2", () => SharedData.instance.isOpenGate = true))
			{
				Transform first = Area(host, 0), second = Area(host, 1), last = Area(host, 2);
				// Stage 2 has clear grade 2 (second entry of clearGrades), one friend (key "2")
				// and a boss (bossStages "2"). So Star2, FriendProfile and Castle show, and Star3
				// stays hidden.
				Assert.True(On(first, "Stages/2/FriendProfile") && On(first, "Stages/2/StageGrade/Star2") && On(first, "Stages/2/StageBossBattle/Stage/Castle"));
				Assert.False(On(first, "Stages/2/StageGrade/Star3"));
				// Stage 3 is the active stage and the master's location.
				Assert.True(On(first, "Stages/3/Open") && On(first, "Stages/3/MyProfile") && On(first, "Stages/3/StageMaster"));
				// Stage 4 lies past maxClearedStage 2, so it is closed. It has a special gift and
				// an arrive reward, which shows the NPC.
				Assert.True(On(first, "Stages/4/Closed") && On(first, "Stages/4/StageSpecialGift") && On(first, "Stages/4/StageNpc"));
				// The master shows only in the active world's area.
				Assert.False(On(second, "Stages/2/StageMaster"));
				Assert.True(On(first, "Gate/LockEnable") && On(first, "Gate/New"));
				// The isOpenGate flag set in prepare shows the New marker and is cleared once
				// used.
				Assert.False(SharedData.instance.isOpenGate);
				Assert.True(On(second, "Gate/LockDisable") && On(second, "Clouds/1"));
				Assert.False(On(first, "Clouds"));
				Assert.True(On(last, "LastWorldBg") && !On(last, "LastWorld"));
				Assert.Equal("WorldBg_2-2_Img", second.Find("Bg2").GetComponent<UITexture>().mainTexture.name);
				Assert.Equal("WorldBg_4-1_Img", last.Find("LastWorldBg").GetComponent<UITexture>().mainTexture.name);

				// Opening the gate directly turns the gate marker to Open and marks the world's
				// last stage, stage 5, as cleared.
				WorldInitializer.instance.GateOpen(1);
				host.Wait(0.1f);
				Assert.True(On(first, "Gate/Open") && On(first, "Stages/5/Cleared"));
				// A scene script that throws would only write to the log, so the log is checked
				// for exceptions.
				Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
			}
		}

		[Fact]
		public void WorldNavigateRowsShowTheOpenStateStarsAndFriends()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map))
			using (Host host = World(server, "\"activeWorld\": 2, \"activeStage\": 7"))
			{
				// The same button opens the navigate layer here and closes it again below.
				host.Click("UI Root/Menu/Right/WorldNavigate");
				Transform list = host.Find("UI Root/Menu/WorldNavigateLayer(Clone)/List").transform;
				Assert.True(On(list.GetChild(0), "Open") && On(list.GetChild(0), "Background/Tail") && On(list.GetChild(0), "Open/GameFriend1"));
				// The gathered-star label and the slider show the same ratio, 5 of 60, about
				// 0.083.
				Assert.Equal("[FFF900]5[-] / 60", list.GetChild(0).Find("Open/GatheredStar").GetComponent<UILabel>().text);
				Assert.Equal(5f / 60, list.GetChild(0).Find("Open/Progressbar").GetComponent<UISlider>().value, 3);
				// The row shows two friend icons, matching the two entries under friendsLocations
				// key "7", and no third one.
				Assert.True(On(list.GetChild(1), "OpenMax/GameFriend2") && !On(list.GetChild(1), "OpenMax/GameFriend3"));
				Assert.Equal(0.078f, list.GetChild(1).Find("OpenMax/Progressbar").GetComponent<UISlider>().value, 3);
				// World 3 is past activeWorld 2, so its row is not open and shows no friends.
				Assert.True(On(list.GetChild(2), "NoOpen/GameFriendEmpty"));

				host.Click("UI Root/Menu/Right/WorldNavigate");
				Assert.Null(SharedData.instance.menu.worldNavigateLayer);
			}
		}

		[Fact]
		public void NpcMasterAndBossCastleOnTheMap()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map.Replace("[3]", "[7]")))
			using (Host host = World(server, "\"activeWorld\": 2, \"activeStage\": 7, \"maxClearedStage\": 6", () =>
			{
				// With the boss stage just cleared and stage 6 last played, the boss on stage 6
				// (child "1" of the second area) plays its escape.
				SharedData.instance.bossStageFirstCleared = true;
				SharedData.instance.lastPlayedStage = 6;
			}))
			{
				Transform stages = Area(host, 1).Find("Stages");
				// Stage 8 holds an arrive reward, so its NPC prefab is spawned as a clone.
				Assert.True(On(stages, "3/StageNpc/wm_catch_2(Clone)"));
				string master = "UI Root/WorldMap/Map/WorldItem(Clone)/Stages/2/StageMaster";
				Assert.Equal("wm_mg_body_2", host.Find(master + "/Body").GetComponent<UISprite>().spriteName);
				// The first tap shows all gifts and fades the balloon to alpha 0. The second tap
				// brings the balloon back to alpha 1.
				host.Click(master);
				host.Wait(1.1f);
				Assert.True(On(stages, "2/StageMaster/AllGifts"));
				Assert.Equal(0f, host.Find(master + "/GiftBalloon").GetComponent<UISprite>().alpha);
				host.Click(master);
				host.Wait(1.1f);
				Assert.Equal(1f, host.Find(master + "/GiftBalloon").GetComponent<UISprite>().alpha);

				Transform boss = stages.Find("1/StageBossBattle");
				Assert.Equal(408, stages.Find("1/StageGrade/Star1").GetComponent<UISprite>().depth);
				Assert.True(On(boss, "TuTu/Escape/Body1") && !On(boss, "TuTu/Escape/Body3"));
				// Fires the animation event by hand, as the TuTu animation would, to switch Body1
				// to Body3.
				boss.Find("TuTu").GetComponent<AnimationEventReceiver>().AnimationTrigger(new AnimationEvent { stringParameter = "BossEscape" });
				Assert.True(On(boss, "TuTu/Escape/Body3") && !On(boss, "TuTu/Escape/Body1"));
				host.Wait(1);
				// About a second after the escape the first-clear flag is reset, and the speech
				// and escape bodies are hidden.
				Assert.False(SharedData.instance.bossStageFirstCleared);
				Assert.False(On(boss, "TuTu/Speech") || On(boss, "TuTu/Escape/Body3"));
			}
		}

		[Fact]
		public void StageInfoShowsTheStageAndRanksAndReadyStartsTheGameWithTheHeartEffect()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map).Write("api/stage.json", Stage))
			using (Host host = World(server, "\"activeWorld\": 1, \"activeStage\": 3"))
			{
				string info = "UI Root/Layers/StageInfo_Layer(Clone)/Child/";
				host.Click("UI Root/WorldMap/Map/WorldItem(Clone)/Stages/3");
				host.Wait(1);
				// Spaces are stripped so the check holds however the request body is formatted.
				Assert.Contains("\"stageNum\":3", host.Server.Requests.Last().Body.Replace(" ", ""));
				Assert.Equal("3", Text(host, info + "Top/Stage/Num"));
				// Star2 exists and is active, while Star3 is not in the scene at all, for a clear
				// grade of 2.
				Assert.True(host.Find(info + "Top/Stage/Star2").activeSelf && GameObject.Find(info + "Top/Stage/Star3") == null);
				Assert.Equal("02:05", Text(host, info + "Top/Time"));
				Assert.Equal("Clear all", Text(host, info + "Top/Condition/Text"));
				Assert.NotNull(host.Find(info + "Top/Stage/Map/Texture").GetComponent<UITexture>().mainTexture);
				Assert.Equal("Top", Text(host, info + "Ranking/WorldBest/Name"));
				Assert.Equal("2nd", Text(host, info + "Ranking/Friends/Ranks/2/Rank"));
				// About a second has passed since the 90000-second reply, and the range allows up
				// to ten seconds of drift.
				Assert.InRange(LeftChallengeTime.instance.LeftSecs, 89990, 89999);

				// Swap pages to the user's own rank. The page no longer holds rank 1, and rank 7
				// sits in row 4 without the Bg shown for other rows.
				host.Click(info + "Ranking/Friends/Swap");
				host.Wait(0.5f);
				Assert.Null(GameObject.Find(info + "Ranking/Friends/Ranks/1"));
				Assert.Equal("7th", Text(host, info + "Ranking/Friends/Ranks/4/Rank"));
				Assert.Null(GameObject.Find(info + "Ranking/Friends/Ranks/4/Bg"));

				host.Click(info + "Ready");
				host.Wait(1.5f);
				string ready = "UI Root/Layers/StageReady_Layer(Clone)/";
				Assert.Equal("Opens at stage 9", Text(host, ready + "Items/Easy/disabled/OpenStage"));
				// After Start the heart shows at once. The burst plays half a second later, and
				// the next scene is set to Ingame only after about two seconds.
				host.Click(ready + "Start");
				Assert.True(host.Find(ready + "UseHeart/CenterHeart").activeSelf);
				host.Wait(0.5f);
				Assert.True(host.Find(ready + "UseHeart/Particle/Burst").GetComponent<ParticleSystem>().isPlaying);
				Assert.Null(SharedData.instance.nextSceneName);
				host.Wait(1.5f);
				Assert.Equal("Ingame", SharedData.instance.nextSceneName);
				// Easy was never selected, so it is not equipped for the game.
				Assert.False(SharedData.instance.gameStart_EasyItemEquipped);
			}
		}

		[Fact]
		public void StartItemButtonsCountFreePassBadgeAndShop()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map).Write("api/stage.json", Stage))
			using (Host host = World(server, "\"activeWorld\": 2, \"activeStage\": 10, \"ownItems\": {\"16\": 12}"))
			{
				host.Click("UI Root/WorldMap/Map/WorldItem(Clone)/Stages/5");
				host.Wait(1);
				host.Click("UI Root/Layers/StageInfo_Layer(Clone)/Child/Ready");
				host.Wait(1.5f);
				string items = "UI Root/Layers/StageReady_Layer(Clone)/Items/";
				// The AutoHint badge reads "10%\nBONUS", the bonusRate of the second AUTO_HINT
				// product.
				Assert.Equal("10%\nBONUS", Text(host, items + "AutoHint/Event/Text"));
				// The owned count of 12 comes from ownItems.
				Assert.Equal("12", Text(host, items + "AutoHint/amount/Count"));
				Assert.Equal("prep_owns_03", host.Find(items + "AutoHint/amount/Frame").GetComponent<UISprite>().spriteName);
				// Selecting the item takes one from the shown count, from 12 to 11.
				host.Click(items + "AutoHint");
				Assert.Equal("11", Text(host, items + "AutoHint/amount/Count"));
				Assert.Equal("ITEM\nBONUS", Text(host, items + "Easy/Event/Text"));
				// Plus3Sec shows no owned count. It shows the free pass time left, about 01:37
				// after the waits above.
				Assert.Null(GameObject.Find(items + "Plus3Sec/amount"));
				Assert.StartsWith("01:3", Text(host, items + "Plus3Sec/off/FreeRemain"));
				host.Click(items + "Plus3Sec");
				Assert.True(host.Find(items + "Plus3Sec/on").activeSelf);
				// Once the free pass has run out it still turns off.
				host.Wait(102);
				// Tapping again turns it off without opening the buy layer, even after the pass
				// has run out.
				host.Click(items + "Plus3Sec");
				Assert.Null(GameObject.Find(items + "Plus3Sec/on"));
				Assert.Null(GameObject.Find("UI Root/Layers/ItemBuy_Layer(Clone)"));

				// Easy is not owned, so a tap opens the buy layer and leaves Easy off.
				host.Click(items + "Easy");
				Assert.Null(GameObject.Find(items + "Easy/on"));
				Assert.NotNull(GameObject.Find("UI Root/Layers/ItemBuy_Layer(Clone)"));
				// The bare buy layer shows, so the back key closes it and the Ready screen opens it again.
				host.Wait(1);
				host.Key("Escape");
				host.Wait(1);
				Assert.Null(GameObject.Find("UI Root/Layers/ItemBuy_Layer(Clone)"));
				host.Click(items + "Easy");
				Assert.NotNull(GameObject.Find("UI Root/Layers/ItemBuy_Layer(Clone)"));
			}
		}

		[Fact]
		public void TheLastWorldsButtonOpensItsScreen()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map))
			using (Host host = World(server, "\"activeWorld\": 3, \"activeStage\": 12"))
			{
				host.Click("UI Root/WorldMap/Map/WorldItem(Clone)/LastWorld/LastStage/Button");
				host.Wait(1);
				Assert.NotNull(GameObject.Find("UI Root/Layers/LastWorldLayer(Clone)"));
			}
		}

		[Fact]
		public void StageArriveRevealsTheRewardCreditsItOnCloseThenShowsTheStageInfo()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map).Write("api/stage.json", Stage))
			using (Host host = World(server, "\"activeWorld\": 1, \"activeStage\": 4", () =>
			{
				// A 100-coin arrive reward and isPlayNextStage make the scene open the arrive
				// layer for stage 4 on load.
				SharedData.instance.stageArriveReward = new StageReward { goodsType = GoodsType.COIN, amount = 100 };
				SharedData.instance.isPlayNextStage = true;
			}))
			{
				string layer = "UI Root/Layers/StageArriveLayer/";
				// During the intro the boss does not take taps, and Host.Click throws
				// ArgumentException.
				Assert.Throws<ArgumentException>(() => host.Click(layer + "AnimPanel/Boss"));
				host.Wait(2);
				Assert.True(host.Find(layer + "AnimPanel/Boss/IdleBody").activeSelf);
				host.Click(layer + "AnimPanel/Boss");
				host.Wait(0.3f);
				Assert.True(host.Find(layer + "AnimPanel/Boss/HitBody").activeSelf);
				host.Wait(0.6f);
				Assert.Equal("icon_coin_l", host.Find(layer + "ResultItem/Item").GetComponent<UISprite>().spriteName);
				Assert.Contains("100", Text(host, layer + "ResultItem/Description"));
				// The coins are not credited while the result is showing.
				Assert.Equal(500, LocalInfo.instance.User.totalCoin);

				host.Click(layer + "ResultItem/Close");
				host.Wait(0.5f);
				// Closing the result credits the reward, 500 + 100 = 600, and clears it from
				// SharedData.
				Assert.Equal("600", Text(host, "UI Root/Menu/Left/Coin/Label"));
				Assert.Null(SharedData.instance.stageArriveReward);
				Assert.Null(GameObject.Find("UI Root/Layers/StageArriveLayer"));
				Assert.Equal(4, SharedData.instance.stage);
				host.Wait(1);
				// The stage info that follows shows 5, the special gift amount for stage 4.
				Assert.Equal("5", Text(host, "UI Root/Layers/StageInfo_Layer(Clone)/Child/Top/Reward/Right/Amount"));
				host.Click("UI Root/Layers/StageInfo_Layer(Clone)/Child/Close");
				host.Wait(1);
				Assert.Null(GameObject.Find("UI Root/Layers/StageInfo_Layer(Clone)"));
			}
		}

		[Fact]
		public void GateLayerShowsKeysAndPriceAndOpensTheGateWithCoins()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map).Write("api/gate/keys.json", Gate).Write("api/gate/open.json", "{\"result\": {}}"))
			using (Host host = World(server, "\"activeWorld\": 1, \"activeStage\": 6, \"maxClearedStage\": 5"))
			{
				// Opens the gate layer directly instead of through the map.
				host.Layer("GateOpenLayer");
				host.Wait(1);
				string gate = "UI Root/Layers/GateOpenLayer/Buttons/";
				// Two keys show two profile images, and ProfileImg3 is not in the scene.
				Assert.True(host.Find(gate + "OpenViaKey/ProfileImg2").activeSelf && GameObject.Find(gate + "OpenViaKey/ProfileImg3") == null);
				Assert.Equal("Ask friends for keys", Text(host, gate + "OpenViaKey/Text"));
				Assert.True(host.Find(gate + "RequestCoupon").activeSelf && GameObject.Find(gate + "OpenViaCoupon") == null);
				Assert.Equal("300", Text(host, gate + "OpenViaProduct/Area/LabelCost"));
				Assert.Equal("icon_coin_r", host.Find(gate + "OpenViaProduct/Area/Icon").GetComponent<UISprite>().spriteName);

				host.Click(gate + "OpenViaProduct");
				host.Wait(1);
				Assert.Equal("Open the gate for 300 coins?", Text(host, "UI Root/Layers/PopupLayer(Clone)/Message"));
				host.Click("UI Root/Layers/PopupLayer(Clone)/OK");
				host.Wait(1);
				// Confirming the popup sends the gate open request with PRODUCT as its method.
				Assert.Contains("PRODUCT", host.Server.Requests.Last(r => r.Path == "api/gate/open").Body);
				Assert.Null(GameObject.Find("UI Root/Layers/GateOpenLayer"));
				Assert.True(On(Area(host, 0), "Gate/Open") && On(Area(host, 0), "Stages/5/Cleared"));
				// After the coin purchase the layer closes, the first area shows the gate open,
				// and the next stage is flagged to open.
				Assert.True(SharedData.instance.isOpenNextStage);
			}
		}

		[Fact]
		public void GateTutorialRunsItsStepsOnTapsAndEndsInTheNextWorld()
		{
			using (ServerData server = new ServerData().Write("api/world.json", Map).Write("api/gate/keys.json", Gate).Write("api/gate/open.json", "{\"result\": {}}"))
			using (Host host = World(server, "\"activeWorld\": 1, \"activeStage\": 6, \"maxClearedStage\": 5"))
			{
				host.Layer("GateOpenLayer");
				host.Wait(1);
				string tutorial = "UI Root/Layers/GateOpenLayer/Tutorial/";
				host.Send("UI Root/Layers/GateOpenLayer", "ShowTutorial");
				host.Wait(4.5f);
				Assert.Equal("Oh! A gate blocks the way to the next world.", Text(host, tutorial + "Desc/Text"));
				// Each tap moves the tutorial one step, and each wait lets that step's animation
				// finish before the next tap.
				foreach (float wait in new[] { 1, 1, 2, 1, 1, 1, 0.5f })
				{
					host.Click(tutorial + "Touch");
					host.Wait(wait);
				}
				// No tap while the master walks back.
				Assert.Null(GameObject.Find(tutorial + "Touch"));
				host.Wait(1.5f);
				Assert.Equal("This first time, I will open it for you!", Text(host, tutorial + "Desc/Text"));
				host.Click(tutorial + "Touch");
				// The last tap plays the gate opening to step 8.
				host.Wait(7);
				Assert.True(host.Find(tutorial + "Open3").activeSelf && host.Find(tutorial + "Step/8").activeSelf);
				Assert.Equal(74, host.Find("UI Root/Dim").GetComponent<UIPanel>().depth);
				// The tutorial opens the gate without sending a request.
				Assert.DoesNotContain(host.Server.Requests, r => r.Path == "api/gate/open");

				host.Click("UI Root/Layers/GateOpenLayer/NextWorld");
				host.Wait(1);
				// The request goes out only when NextWorld is tapped, and its method is NONE.
				Assert.Contains("NONE", host.Server.Requests.Last().Body);
				Assert.True(On(Area(host, 0), "Gate/Open"));
			}
		}
	}
}

/*
 * Opens each World-scene popup and shop against a fake server and checks what it shows and what it
 * sends back. World writes one world answer: a signed-in user with stage 20 cleared and 500 coins,
 * two pet metas, and world 1's star rewards pending. It then signs in and loads the scene. Each
 * test writes the answers its layer asks for, opens the layer with Open or host.Layer, and reads
 * labels and sprites through Of under the Layers root. Clicks go through host.Click and animation
 * events through host.Send, each followed by a wait so that coroutines and server replies finish;
 * request bodies are read back with Body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Support;
using Zenletia.World;

namespace Zenletia.Tests
{
	/// <summary>The popups and shops of the World scene, each opened as the menu opens it.</summary>
	public class WorldPopupTests
	{
		/// <summary>
		/// Path of the layer container under the NGUI root; Of, Shown and most clicks take paths
		/// below it.
		/// </summary>
		const string L = "UI Root/Layers/";

		/// <summary>JSON written with ' for ".</summary>
		static string J(string json) { return json.Replace('\'', '"'); }

		/// <summary>The World scene of a user who has cleared stage 20 and may claim world 1's star rewards; the world answer also holds <paramref name="more"/>.</summary>
		static Host World(ServerData server, string more = "")
		{
			// more is appended inside result after rewardExistWorlds, so it must start with a
			// comma; ownPets starts empty and every activePets slot holds -1.
			server.Write("api/world.json", J("{'result': {'user': {'mid': 'guest-1', 'displayName': 'Alexander', 'activeWorld': 1, 'maxClearedStage': 20, 'totalCoin': 500, 'ownPets': [], 'activePets': [{'pet': -1}, {'pet': -1}, {'pet': -1}, {'pet': -1}]}, "
				+ "'petMetas': {'p_cat': {'code': 1, 'grade': 1, 'skill': [11]}, 'p_dog': {'code': 2, 'grade': 3, 'skill': [11]}}, 'petSkillMetas': {'11': {'skillType': 1, 'baseFactor': 5}}, 'rewardExistWorlds': [1]" + more + "}}"));
			Host host = server.SignedIn();
			host.LoadScene("World");
			host.Wait(1);
			return host;
		}

		static void Open(Host host, string layer) { host.Layer(layer); host.Wait(1); }

		/// <summary>The label texts and sprite names at the paths under Layers, space-joined.</summary>
		static string Of(params string[] paths)
		{
			// Every path must exist, because GameObject.Find returns null for a missing or
			// inactive object and GetComponent then throws, so Shown is the check for absence; a
			// label gives its text, and anything else must carry a UISprite.
			return string.Join(" ", paths.Select(p => GameObject.Find(L + p)).Select(go => go.GetComponent<UILabel>() != null ? go.GetComponent<UILabel>().text : go.GetComponent<UISprite>().spriteName));
		}

		static bool Shown(string path) { return GameObject.Find(L + path) != null; }
		/// <summary>
		/// Returns the body of the latest request to the path, so a test sees only the last call.
		/// </summary>
		static string Body(Host host, string path) { return host.Server.Requests.Last(r => r.Path == path).Body; }

		static string Gifts(int amount)
		{
			// GIFT01's amount varies, so a refresh can be told apart from the first load;
			// giftOnePlusOne turns on the event banner.
			return J("{'result': {'products': [{'productId': 'GIFT01', 'totalGoodsAmount': " + amount + "}, {'productId': 'GIFT02', 'totalGoodsAmount': 60}], 'giftOnePlusOne': true}}");
		}

		[Fact]
		public void GiftShopRowsAreTheStoreProductsAndABuySendsAGiftThroughTheFriendPicker()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				const string G = "GiftShopLayer/Body/GiftList/";
				LocalInfo.instance.SetLoginInfo(true, null, "guest-1", null);
				// With no gift list from the server the shop closes.
				Open(host, "GiftShopLayer");
				Assert.False(Shown("GiftShopLayer"));
				server.Write("api/shop/gift.json", Gifts(10));
				Open(host, "GiftShopLayer");
				// Each row reads amount then price with no space; the prices are not in the gift
				// answer, so they come from the store's product list.
				Func<string> rows = () => string.Join(" ", host.Find(L + "GiftShopLayer/Body/GiftList").transform.Cast<Transform>().Select(r => r.GetComponent<GiftShopItem>().amountLabel.text + r.GetComponent<GiftShopItem>().priceLabel.text));
				Assert.Equal("10$0.99 60$4.99", rows());
				Assert.Equal("Event: send one gift and get one more!", Of("GiftShopLayer/Banner/Description"));

				// Buying the first row opens the friend picker, and the guest state has ended by
				// then.
				host.Click(L + G + "GiftListItem(Clone)");
				Assert.False(LocalInfo.instance.IsGuestUser);
				Assert.True(Shown("GameFriend_Layer(Clone)"));
				// The friend picker (not in the first commit) calls back once the gift is sent.
				server.Write("api/shop/gift.json", Gifts(20));
				// UpdateGiftShop makes the shop reload from the server, which now answers 20.
				host.Send(L + "GiftShopLayer", "UpdateGiftShop");
				host.Wait(1);
				Assert.Equal("20$0.99 60$4.99", rows());
			}
		}

		[Fact]
		public void AnEmptyStoreClosesTheGiftShopWithTheErrorPopup()
		{
			// The shipped assets without the store's product list.
			string assets = Path.Combine(AppContext.BaseDirectory, "Assets"), data = Path.Combine(Path.GetTempPath(), "zenletia-assets-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(data, "Resources"));
			// Scenes and Bundles are linked whole and Resources entry by entry, skipping only
			// StoreProducts.json, so the host sees the shipped data without the store list.
			foreach (string entry in new[] { "Scenes", "Bundles" }.Concat(Directory.GetFileSystemEntries(Path.Combine(assets, "Resources")).Select(e => Path.GetRelativePath(assets, e))))
				if (!entry.EndsWith("StoreProducts.json")) Directory.CreateSymbolicLink(Path.Combine(data, entry), Path.Combine(assets, entry));
			// UNITY_DATA_PATH points the host at that folder; it is set for the whole process, so
			// the finally block clears it and deletes the folder even when an assertion fails.
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
			try
			{
				using (ServerData server = new ServerData())
				using (Host host = World(server))
				{
					host.Layer("GiftShopLayer");
					// Eleven seconds let the store lookup fail, close the shop and raise the error
					// popup; the gift API is never called.
					host.Wait(11);
					Assert.False(Shown("GiftShopLayer"));
					Assert.Equal("The store cannot be reached. Try again later.", Of("PopupLayer(Clone)/Message"));
					Assert.DoesNotContain(host.Server.Requests, r => r.Path == "api/shop/gift");
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void BonusPackFillsItsSlotsBuysThroughBillingAndClaimsASlot()
		{
			using (ServerData server = new ServerData()
				.Write("api/bonuspack.json", J("{'result': {'levelItemEvent': {'allowStage': 30, 'levelItemDetails': [{'stage': 5, 'rewardPet': -1, 'rewardGoodsType': 1, 'rewardAmount': 100, 'receive': true}, {'stage': 10, 'rewardPet': 2}, "
					+ "{'stage': 15, 'rewardPet': -1, 'rewardGoodsType': 2, 'rewardAmount': 10}, {'stage': 25, 'rewardPet': -1, 'rewardGoodsType': 3}, {'stage': 30, 'rewardPet': 1}]}, 'products': [{'productId': 'BONUSPACK01', 'purchaseMethod': 2, 'totalGoodsAmount': 50}]}}"))
				.Write("api/shop/buy.json", J("{'result': {}}"))
				.Write("api/bonuspack/accept.json", J("{'result': {'rewardResult': {'petList': [{'pet': 2, 'level': 1}]}}}")))
			using (Host host = World(server, ", 'levelItemDisplay': {'newReward': true}"))
			{
				// Stage1 to Stage5 follow levelItemDetails in order, so Stage2 is stage 10 and
				// Stage3 is stage 15.
				const string P = "ZenleTiaBonusPackLayer/", S = P + "Map/Stages/Stage";
				const string Badge = "UI Root/Menu/Right/BonusPack/New";
				Open(host, "ZenleTiaBonusPackLayer");
				Assert.Equal("Rewards up to stage 30", Of(P + "Map/Desc2"));
				// Stage 5 was already received, so its slot shows Clear.
				Assert.True(Shown(S + "1/Clear"));
				// Stage 10 rewards pet 2, whose grade-3 meta shows the silver frame; stage 15
				// gives 10 gems.
				Assert.Equal("psm_bg_silver Stage 10 icon_diamond_s x10", Of(S + "2/Pet/Grade", S + "2/StageNum/Text", S + "3/Item/Icon", S + "3/Item/Amount"));
				Assert.Equal("$2.99 50 gems now and a reward at each stage", Of(P + "BuyButton/Price", P + "BuyDesc"));

				// Each buy passes through the confirm popup and its OK.
				Action buy = () =>
				{
					host.Click(L + P + "BuyButton");
					host.Wait(1);
					Assert.Equal("Buy the bonus pack?", Of("PopupLayer(Clone)/Message"));
					host.Click(L + "PopupLayer(Clone)/OK");
					host.Wait(1);
				};
				// While IAP does not answer paid, the purchase fails: the buy button stays and no
				// buy request is sent.
				buy();
				Assert.True(Shown(P + "BuyButton"));
				Assert.DoesNotContain(host.Server.Requests, r => r.Path == "api/shop/buy");
				IAP.instance.answerPaid = true;
				buy();
				// After a paid buy, the stages up to the cleared stage 20 get accept buttons, and
				// stage 25 only shows its number.
				Assert.True(Shown(P + "DoneButton") && Shown(S + "3/AcceptButton"));
				Assert.Equal("Stage 25", Of(S + "4/StageNum/Text"));

				host.Click(L + S + "2/AcceptButton");
				host.Wait(1);
				// The accept request names the stage, and the pet reward opens the pet spin result
				// with pet 2's silver frame.
				Assert.Contains("\"stageNum\":10", Body(host, "api/bonuspack/accept"));
				Assert.True(Shown(S + "2/Clear"));
				Assert.Equal("psm_bg_silver", Of("PetSpinResultLayer/Result/PetInfo/Grade"));
				// The badge stays while stage 15 is still unclaimed.
				Assert.NotNull(GameObject.Find(Badge));
				host.Click(L + "PetSpinResultLayer/Result/Button/Ok");
				host.Wait(1);
				// The next accept answers with goods instead of a pet, which opens the item
				// result.
				server.Write("api/bonuspack/accept.json", J("{'result': {'rewardResult': {'goodsList': [{'goodsType': 2, 'amount': 10}]}}}"));
				host.Click(L + S + "3/AcceptButton");
				host.Wait(1);
				Assert.Equal("icon_diamond_l Gem x10", Of("ItemResultLayer/Item/Icon", "ItemResultLayer/Item/Desc", "ItemResultLayer/Item/Amount"));
				host.Click(L + "ItemResultLayer/OK");
				host.Wait(1);
				Assert.True(!Shown("ItemResultLayer") && Shown(S + "3/Clear"));
				// Nothing is left to claim up to the cleared stage.
				Assert.Null(GameObject.Find(Badge));
			}
		}

		[Fact]
		public void OnTimeEventShowsThePendingRewardsInTurnAndWithNoneLeftClosesWhileOpening()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server, ", 'ontimeEvent': {'goodsType': 2, 'amount': 5}, 'ontimeEvent2': {'goodsType': 1, 'amount': 100}"))
			{
				// There are two pending rewards: ontimeEvent is shown first and is cleared on OK,
				// while ontimeEvent2 waits.
				Open(host, "OnTimeEventLayer");
				Assert.Equal("icon_diamond_s On-time reward: Gem x5", Of("OnTimeEventLayer(Clone)/RewardInfo/Icon", "OnTimeEventLayer(Clone)/RewardInfo/Text"));
				host.Click(L + "OnTimeEventLayer(Clone)/OK");
				host.Wait(1);
				Assert.False(Shown("OnTimeEventLayer(Clone)"));
				Assert.Null(SharedData.instance.ontimeEvent);
				Assert.Equal(100, SharedData.instance.ontimeEvent2.amount);
				// The second opening shows ontimeEvent2; the third finds nothing left and closes
				// while it opens.
				Open(host, "OnTimeEventLayer");
				host.Click(L + "OnTimeEventLayer(Clone)/OK");
				host.Wait(1);
				Open(host, "OnTimeEventLayer");
				Assert.False(Shown("OnTimeEventLayer(Clone)"));
				// Escape now reaches the World scene itself and asks to quit, which shows that no
				// on-time layer is left open.
				host.Key("Escape");
				host.Wait(1);
				Assert.Equal("Quit the game?", Of("PopupLayer(Clone)/Message"));
			}
		}

		[Fact]
		public void StarRewardDrawsTheGaugeAndTiersAndTheLastClaimHidesTheGateMark()
		{
			using (ServerData server = new ServerData()
				.Write("api/world/reward/view.json", J("{'result': {'worldClearReward': {'gatheredStars': 25, 'gradeOneRequiredStars': 10, 'gradeTwoRequiredStars': 20, 'gradeThreeRequiredStars': 30, 'gradeOneRewards': [{'goodsType': 1}], "
					+ "'gradeTwoRewards': [{'goodsType': 1, 'amount': 100}, {'goodsType': 2, 'amount': 5}], 'gradeThreeRewards': [{'goodsType': 3}, {'goodsType': 3, 'amount': 2}, {'goodsType': 2}], 'gradeOneRewardStatus': 2, 'gradeTwoRewardStatus': 1}}}"))
				.Write("api/world/reward/recv.json", J("{'result': {}}")))
			using (Host host = World(server))
			{
				const string B = "StarCollectionRewardLayer/Body/", G = B + "Contents/GaugeBG/", R = B + "Grade3/RewardClone(Clone)/RewardList3/";
				const string Mark = "UI Root/WorldMap/Map/WorldItem(Clone)/Gate/New";
				// World 1 is listed in rewardExistWorlds, so its gate carries the mark from the
				// start.
				Assert.NotNull(GameObject.Find(Mark));
				// As after playing stage 3 of world 1.
				SharedData.instance.lastPlayedStage = 3;
				host.Layer("StarCollectionRewardLayer");
				host.Wait(4);
				Assert.Contains("\"worldNum\":1", Body(host, "api/world/reward/view"));
				Assert.Equal("25/30", Of(G + "ProgressText"));
				// Each gauge part fills between two thresholds: 25 stars fill 0–10 and 10–20
				// completely, and (25 − 20) / (30 − 20) = 0.5 of the last part.
				Assert.Equal(new[] { 1f, 1f, 0.5f }, new[] { 1, 2, 3 }.Select(i => host.Find(L + G + "Progress" + i).GetComponent<UISprite>().fillAmount));
				// Status 2 shows the stamp and hides the rewards, and status 1 shows the accept
				// button; grade three has no status and 25 < 30 stars, so it shows the
				// not-rewarded button.
				Assert.True(Shown(B + "Grade1/Stamp") && !Shown(B + "Grade1/RewardClone(Clone)") && Shown(B + "Grade2/Button/StatusAccept") && Shown(B + "Grade3/Button/StatusNotReward"));
				// Reward2 is the second grade-three entry, goodsType 3 with amount 2; the list has
				// three entries, so there is no Reward4.
				Assert.Equal("icon_heart_s x2", Of(R + "Reward2/Icon", R + "Reward2/Amount"));
				Assert.False(Shown(R + "Reward4"));

				host.Click(L + B + "Grade2/Button/StatusAccept");
				host.Wait(1);
				// Claiming grade 2 lists its two rewards one per line; the world then leaves
				// rewardExistWorlds and the gate mark goes.
				Assert.Contains("\"grade\":2", Body(host, "api/world/reward/recv"));
				Assert.Equal("Coin x100\nGem x5", Of("StarCollectionRewardLayer/ResultRewardLayer/Body/Description"));
				Assert.Null(GameObject.Find(Mark));
				Assert.DoesNotContain(1, SharedData.instance.rewardExistWorlds);
				host.Click(L + "StarCollectionRewardLayer/ResultRewardLayer/Body/OK");
				host.Wait(1);
				// After the result closes, grade 2 switches to the stamp and the completed button.
				Assert.True(Shown(B + "Grade2/Stamp") && Shown(B + "Grade2/Button/StatusComplete") && !Shown(B + "Grade2/Button/StatusAccept"));
			}
		}

		[Fact]
		public void EventNoticesListTheDownloadedBannersAndTheDefaultOneAccordionStyle()
		{
			using (ServerData server = new ServerData().Write("image/notice/common/title_a_en.png", "png").Write("image/notice/common/contents_a_en.png", "png"))
			using (Host host = World(server))
			{
				// As the login hands them on. The CDN lacks b's title, and b's content is a text.
				SharedData.instance.bannerNotices = JsonAliasMapper.ToObject<ApiResponse>(J("{'result': {'bannerNotice': [{'orderId': 2, 'titleTextureName': 'title_b', 'contentTextureName': 'Open!'}, "
					+ "{'orderId': 1, 'titleTextureName': 'title_a', 'contentTextureName': 'contents_a'}]}}")).result.bannerNotice;
				// Banners are ordered by orderId, so title_a comes first; title_b has no file on
				// the server and falls back to the default title texture.
				Open(host, "EventNoticeBannerLayer");
				Transform table = host.Find(L + "EventNoticeBannerLayer(Clone)/Body/Table").transform;
				Func<int, string, GameObject> item = (i, path) => table.GetChild(i).Find(path).gameObject;
				Func<int> height = () => host.Find(L + "EventNoticeBannerLayer(Clone)/Background").GetComponent<UISprite>().height;
				Assert.Equal(2, table.childCount);
				Assert.EndsWith("/image/notice/common/title_a_en.png", item(0, "SmallBanner").GetComponent<UITexture>().mainTexture.name);
				Assert.Equal("title_default_en.png", item(1, "SmallBanner").GetComponent<UITexture>().mainTexture.name);
				// The first item opens expanded, and the background is sized to 1038.
				Assert.True(item(0, "Tween/LargeBanner").activeSelf);
				Assert.Equal(1038, height());

				host.Click(L + "EventNoticeBannerLayer(Clone)/Body/Table/EventNoticeBannerItem(Clone)/SmallBanner");
				host.Wait(1);
				Assert.False(item(0, "Tween/LargeBanner").activeSelf);
				// Clicking the first small banner collapses it, and the background shrinks to 53 +
				// 256 + 20 + 256 = 585.
				Assert.Equal(53 + 256 + 20 + 256, height());
			}
		}

		const string R = "PetSpinResultLayer/Result/", Retry = L + R + "Button/Retry";

		/// <summary>The result of a spin of the product, as the pet spin screen (not in the first commit) opens it.</summary>
		static void SpinResult(Host host, string product, params int[] petsAndLevels)
		{
			// Prices by product id; a retry of TP002 shows TP002's 100 as the original price and
			// 90, TP003's price, as the sale price.
			SharedData.instance.products = new[] { "TP001:10", "TP002:100", "TP003:90", "TP004:9", "TP005:50" }.Select(p => p.Split(':'))
				.ToDictionary(p => p[0], p => new Product { productId = p[0], originalPrice = int.Parse(p[1]), salePrice = int.Parse(p[1]) });
			// petsAndLevels holds pairs of pet id and level.
			List<UserPet> pets = Enumerable.Range(0, petsAndLevels.Length / 2).Select(i => new UserPet { pet = petsAndLevels[2 * i], level = petsAndLevels[2 * i + 1] }).ToList();
			// Opens the result without hiding the layers below it.
			SceneManager.instance.ShowLayer("PetSpinResultLayer", SceneManager.HidePrevLayerType.NONE, product, pets, false, false);
			host.Wait(0.1f);
		}

		[Fact]
		public void ASingleSpinRevealsTheNewPetWithItsRetryPriceAndRetryChecksTheWallet()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				SpinResult(host, "TP002", 1, 1);
				// Pet 1's grade-1 meta gives the platinum frame, and skill 11 with base factor 5
				// reads Coins +5%.
				Assert.Equal("psm_bg_plat Lv.1 Coins +5%", Of(R + "PetInfo/Grade", R + "PetInfo/Pet/Level", R + "Skill/Skill1/Text"));
				Assert.True(Shown(R + "PetInfo/Effect/SpRare") && Shown(R + "PetInfo/Effect/NewPet") && !Shown(R + "PetInfo/Effect/PowerUp") && !Shown(R + "Skill/Skill2"));
				Assert.Equal("coin_s_s 100 90", Of(R + "Button/Retry/Price/Icon", R + "Button/Retry/Price/OriginalPrice", R + "Button/Retry/Price/SalePrice"));
				// Retry cannot be clicked during the first moments of the reveal; host.Click
				// throws ArgumentException for it.
				Assert.Throws<ArgumentException>(() => host.Click(Retry));

				host.Wait(1);
				host.Click(Retry);
				host.Wait(1);
				Assert.Equal("Spin again for 90 coins?", Of("PopupLayer(Clone)/Message"));
				// The heart is hidden while the confirm popup is up and comes back on Cancel.
				Assert.False(Shown(R + "PetInfo/Effect/NewPet/Heart"));
				host.Click(L + "PopupLayer(Clone)/Cancel");
				host.Wait(1);
				Assert.True(Shown(R + "PetInfo/Effect/NewPet/Heart"));

				// 50 coins is below the 90 sale price, so Retry offers the shop instead.
				LocalInfo.instance.User.totalCoin = 50;
				host.Click(Retry);
				host.Wait(1);
				Assert.Equal("Not enough coins (90 needed). Go to the shop?", Of("PopupLayer(Clone)/Message"));
				host.Click(L + "PopupLayer(Clone)/OK");
				host.Wait(1);
				Assert.True(Shown("ShopLayer"));
			}
		}

		[Fact]
		public void APowerUpWaitsForItsAnimationOffersTheCouponAndAnAllMaxRetryOpensThatPopup()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				LocalInfo.instance.User.premiumPetSpinCoupon = 2;
				// Pet 2 at level 3 is a power-up: the pet shows Lv.1 and the gain shows Lv.2 until
				// the animation runs, and two coupons make the retry offer a coupon.
				SpinResult(host, "TP001", 2, 3);
				Assert.Equal("Lv.1 Lv.2 ppc_s Use a coupon (2)", Of(R + "PetInfo/Pet/Level", R + "PetInfo/Effect/PowerUp/GainPet/GainPetLevel", R + "Button/Retry/Coupon/Icon", R + "Button/Retry/Coupon/Text"));
				host.Wait(1);
				Assert.Throws<ArgumentException>(() => host.Click(Retry));

				// Animation events arrive as AnimationTrigger messages: PowerUpPetLevel moves the
				// label to level 3, and EndPowerUpAnim makes the retry clickable.
				host.Send(L + R + "PetInfo", "AnimationTrigger", "PowerUpPetLevel");
				Assert.Equal("Lv.3", Of(R + "PetInfo/Pet/Level"));
				host.Send(L + R + "PetInfo", "AnimationTrigger", "EndPowerUpAnim");
				Assert.True(Shown(R + "PetInfo/Effect/PowerUp/Heart"));
				// With every premium pet maxed, Retry opens that popup instead of a confirm.
				PetInspector.instance.petPremiumSpinAllMax = true;
				host.Click(Retry);
				Assert.True(Shown("PetAllPopupLayer(Clone)"));
			}
		}

		[Fact]
		public void ARetryConfirmReopensThePetSpinWhoseMachinePlaysItsBodyLightAndEffect()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				SpinResult(host, "TP002", 1, 1);
				host.Wait(1);
				host.Click(Retry);
				host.Wait(1);
				// OK on the retry confirm closes the result.
				host.Click(L + "PopupLayer(Clone)/OK");
				host.Wait(1);
				Assert.False(Shown("PetSpinResultLayer"));

				// The spin screen plays its machine.
				bool done = false;
				// Show with NORMAL plays the buddy machine; parts lists the active children of
				// SpineArea without the (Clone) suffix.
				host.Find(L + "PetSpinLayer").GetComponent<SpinAnimation>().Show("PetSpinLayer", () => done = true, PetSummonType.NORMAL);
				Transform area = host.Find(L + "PetSpinLayer/Spin/SpineArea").transform;
				Func<string> parts = () => string.Join(" ", area.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name.Replace("(Clone)", "")));
				host.Wait(0.1f);
				Assert.Equal("effect_Buddy_gacha zenletia_gacha_body_buddy_no", parts());
				host.Wait(2);
				// The finish light joins after about two seconds, then the machine gives way to
				// the item effect, and the callback comes 1.5 s after that.
				Assert.Equal("effect_Buddy_gacha zenletia_gacha_body_buddy_no zenletia_gacha_finishlight", parts());
				host.Wait(1);
				Assert.Equal("effect_item_gacha", parts());
				Assert.False(done);
				host.Wait(1.5f);
				Assert.True(done);
			}
		}

		[Fact]
		public void ASuperSpinShowsSixPetsAndASeventhComesAsTheBonusPetSequence()
		{
			const string S = "PetSpinResultLayer/SuperResult/";
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				// Six pairs, the last one pet 2 at level 2, whose grade 3 shows silver in slot 6;
				// with six pets no bonus plays.
				SpinResult(host, "TP005", 1, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 2);
				Assert.Equal("You got 6 pets! psm_bg_silver", Of(S + "GetPetDesc", S + "PetInfos/6/Grade"));
				Assert.True(Shown(S + "Ok") && !Shown(S + "Bonus") && !Shown(S + "PetInfos/BonusPet"));
				host.Click(L + S + "Ok");
				host.Wait(1);

				// A seventh pair makes pet 1 the bonus pet, whose own sequence plays before Ok
				// appears.
				SpinResult(host, "TP005", 1, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 2, 1, 1);
				host.Wait(2);
				Assert.True(Shown(S + "Bonus") && !Shown(S + "Ok") && host.Find(L + S + "Bonus/Spin").GetComponent<Animator>().enabled);
				// ShowSuperAnimPetInfo reveals the seventh pet and raises the count to 7.
				host.Send(L + S + "Bonus/Spin", "AnimationTrigger", "ShowSuperAnimPetInfo");
				Assert.Equal("You got 7 pets!", Of(S + "GetPetDesc"));
				Assert.True(Shown(S + "Bonus/BonusPetText") && Shown(S + "Bonus/PetInfo/Effect/SpRare") && Shown(S + "Bonus/PetInfo/Effect/NewPet"));
				host.Wait(1.5f);
				// The two end events move the bonus pet into the grid and bring back Ok.
				host.Send(L + S + "Bonus/PetInfo", "AnimationTrigger", "ShowBonusLastMoveHideDim");
				host.Send(L + S + "Bonus/PetInfo", "AnimationTrigger", "EndBonusLastMove");
				Assert.True(Shown(S + "PetInfos/BonusPet") && !Shown(S + "Bonus/PetInfo") && !Shown(S + "Bonus/BonusPetText") && Shown(S + "Ok"));
				Assert.Equal("psm_bg_plat", Of(S + "PetInfos/BonusPet/Grade"));
			}
		}

		[Fact]
		public void BattleRankingShowsTheLastSeasonAndThenItsRewards()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server, ", 'lastMatchRanking': {'matchGrade': 3, 'level': 12, 'ranking': 112, 'goodsList': [{'goodsType': 2, 'amount': 30}], 'rewardPets': [{'pet': 1, 'amount': 1}]}, 'lastMatchTopRankings': [{}, {}, {}]"))
			{
				const string B = "BattleRankingRewardLayer/", P = "BattleRankingRewardPopup(Clone)/Reward/";
				Open(host, "BattleRankingRewardLayer");
				// matchGrade 3 picks the level-3 icon, and the display name is cut to six
				// characters followed by an ellipsis.
				Assert.Equal("vs_lv_03_s Lv.12 Alexan... 112th", Of(B + "Banner/Level/Icon", B + "Banner/Level/Text", B + "Banner/Name", B + "Banner/Rank"));
				Assert.Equal("DefaultProfileThumbnail", host.Find(L + B + "Banner/Profile").GetComponent<UITexture>().mainTexture.name);
				// There is one row for each entry of lastMatchTopRankings.
				Assert.Equal(3, host.Find(L + B + "List/Grid").transform.childCount);

				host.Click(L + B + "OK");
				host.Wait(1);
				// OK opens the reward popup with goods first and pets after, so slot 2 shows the
				// pet and its amount.
				Assert.Equal("icon_diamond_l x30 x1", Of(P + "1/Item", P + "1/Amount", P + "2/Amount"));
				Assert.True(Shown(P + "2/Pet") && !Shown(P + "2/Item"));
				host.Click(L + "BattleRankingRewardPopup(Clone)/OK");
				host.Wait(1);
				Assert.False(Shown("BattleRankingRewardPopup(Clone)") || Shown("BattleRankingRewardLayer"));

				// A user with no last season.
				SharedData.instance.lastMatchRanking = null;
				Open(host, "BattleRankingRewardLayer");
				Assert.Equal("No Score", Of(B + "Banner/Rank"));
			}
		}

		[Fact]
		public void TheTreasureAndChallengeRowsShowTheirEntry()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				// Each as its owner (not in the first commit) would make it.
				Func<string, GameObject> add = name => NGUITools.AddChild(host.Find("UI Root/Layers"), AssetBundleManager.instance.LoadFrom<GameObject>("world", name));
				const string F = "GridItemForTreasureFragment(Clone)/", C = "GridItemForChallengeWorld(Clone)/";
				GridItemForTreasureFragment fragment = add("GridItemForTreasureFragment").GetComponent<GridItemForTreasureFragment>();
				// Fragment level 3 against the second argument 3 counts as complete, with its
				// amount dimmed to half alpha; level 5 is locked, and a pet reward leaves the
				// product sprite empty.
				fragment.Init(new TreasureEffect { level = 3, val = 200, goodsType = GoodsType.COIN }, 3);
				Assert.Equal("Lv3 x200 icon_coin_l", Of(F + "LabelLV", F + "LabelAmount", F + "SpProduct"));
				Assert.True(Shown(F + "LabelComplete") && !Shown(F + "SpLocked") && host.Find(L + F + "LabelAmount").GetComponent<UILabel>().alpha == 0.5f);
				fragment.Init(new TreasureEffect { level = 5, pet = 2 }, 3);
				Assert.True(Shown(F + "SpLocked") && !Shown(F + "LabelComplete") && Of(F + "SpProduct") == "");

				GridItemForChallengeWorld row = add("GridItemForChallengeWorld").GetComponent<GridItemForChallengeWorld>();
				row.init(0);
				// gained_grade 2 shows Retry instead of Challenge and lights only Grade2.
				row.SetData(new MItemForChallengeWorld { stage_num = 5, gained_grade = 2, reward = new Goods { goodsType = GoodsType.DIAMOND, amount = 3 } });
				row.UpdateData();
				Assert.Equal("5 ch_retry_bg", Of(C + "LabelStageNum", C + "IconPlayingStatus"));
				Assert.True(Shown(C + "ButtonRetry") && !Shown(C + "ButtonChallenge") && Shown(C + "Grade/Grade2") && !Shown(C + "Grade/Grade3"));
				Assert.Equal("ch_btn_img_02", row.transform.Find("ButtonChallenge/IconRewardType").GetComponent<UISprite>().spriteName);
				host.Click(L + C + "ButtonRetry");
				// Retry stores the stage to play: stage_num 5 becomes 20005.
				Assert.Equal(20005, SharedData.instance.stage);
			}
		}

		[Fact]
		public void ExpeditionsAreFetchedOnceAnsweredFromTheCacheAndPolledUntilASlotEnds()
		{
			// The bronze slot ends three seconds from now on the real clock, and the event ends a
			// minute after that.
			long end = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3000;
			using (ServerData server = new ServerData().Write("api/explore.json", J("{'result': {'exploreMeta': [{'exploreSlotType': 'GOLD', 'explorePetSlotPrice': [{'no': 2, 'productId': 'EP101'}]}], "
				+ "'userExplore': {'bronzeEndTime': " + end + ", 'goldLucky': 0.5, 'userExplorePet': [{'exploreSlotType': 'BRONZE', 'no': 1, 'pet': 2, 'purchased': true}, {'exploreSlotType': 'BRONZE', 'no': 2, 'pet': -1}, {'exploreSlotType': 'BRONZE', 'no': 3, 'pet': -1}]}, "
				+ "'products': [{'productId': 'EP001'}, {'productId': 'EP101'}], 'exploreEventTime': {'end': " + (end + 60000) + "}}}")))
			using (Host host = World(server))
			{
				// As the expedition screen (not in the first commit) would keep it.
				ExploreInfo info = SharedData.instance.exploreInfo = new ExploreInfo();
				bool fetched = false;
				// Passing true forces a fetch, and the callback reports whether it succeeded.
				info.RequestExploreData(true, ok => fetched = ok);
				host.Wait(0.5f);
				Assert.True(fetched);
				// Only one bronze slot holds a pet; the others hold -1.
				Assert.Equal(1, info.GetUserExplorePetCount(ExploreSlotType.BRONZE));
				Assert.Equal("EP001 EP101", info.GetSlotProduct(ExploreSlotType.GOLD).productId + " " + info.GetPetSlotProduct(ExploreSlotType.GOLD, 2).productId);
				Assert.Null(info.GetSlotProduct(ExploreSlotType.BRONZE));
				Assert.Equal(0.5, info.GetLuckyPoint(ExploreSlotType.GOLD));
				Assert.True(info.IsTimeEvent() && !info.IsExposeEvent());
				// Bronze slot 1 is purchased; slot 2 may open and slot 3 may not.
				Assert.True(info.CanPetSlotOpen(ExploreSlotType.BRONZE, 2) && !info.CanPetSlotOpen(ExploreSlotType.BRONZE, 3));
				PetInspector.PetUsedType used;
				int slot;
				// Pet 2 sits in an expedition, so the inspector reports it as used there.
				PetInspector.instance.GetPetUsedInfo(2, out used, out slot);
				Assert.Equal(PetInspector.PetUsedType.Explore, used);

				// Without force, the cached data answers and no request goes out until
				// SetNeedToRefreshExploreData is called.
				info.RequestExploreData(false, null);
				Assert.Single(host.Server.Requests, r => r.Path == "api/explore");
				info.SetNeedToRefreshExploreData();
				info.RequestExploreData(false, null);
				host.Wait(0.5f);
				Assert.Equal(2, host.Server.Requests.Count(r => r.Path == "api/explore"));

				List<ExploreSlotType> ended = new List<ExploreSlotType>();
				info.onCompleteExplore += ended.Add;
				// Polling reads the real clock: 4.9 s of host time do not reach the end, so the
				// thread sleeps until 50 ms past it, and the next frames report the bronze slot as
				// done.
				info.CheckEndOfProcessingExplores();
				host.Wait(4.9f);
				Assert.False(SharedData.instance.hasFinishedExplore);
				System.Threading.Thread.Sleep((int)Math.Max(0, end + 50 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
				host.Wait(0.2f);
				Assert.True(SharedData.instance.hasFinishedExplore);
				Assert.Equal(new[] { ExploreSlotType.BRONZE }, ended);
			}
		}
	}
}

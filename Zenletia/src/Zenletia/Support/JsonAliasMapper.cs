/*
 * Expands short JSON property names into full names and then deserializes the text with LitJson's
 * JsonMapper. It also registers custom importers that turn JSON numbers into DateTime or long
 * values and turn JSON strings into several enum types. The static constructor does all of this
 * setup once, before ToObject or any other static member is first used. Both the importers and the
 * alias table are shared by the whole process. ToObject rewrites the raw text by plain string
 * replacement, so the expanded names are what LitJson matches against the target type's members.
 */
using System;
using LitJson;
using System.Text;
using System.Collections.Generic;

using Zenletia.Game.BattleFriend;
using Zenletia.Model;

namespace Zenletia.Support
{
	public static class JsonAliasMapper
	{
		/// <summary>
		/// Maps each quoted short name to its quoted full name; only the static constructor fills
		/// it and only ToObject reads it.
		/// </summary>
		private static Dictionary<string, string> aliasDic;

		/// <summary>
		/// Runs once per process, on first use of any JsonAliasMapper member. The importer
		/// registrations go into JsonMapper's global tables, so they also affect JsonMapper calls
		/// made elsewhere, but only after this class has been touched. Dictionary.Add throws on a
		/// repeated key, which would make the type fail to initialize, so each alias added here
		/// must be unique.
		/// </summary>
		static JsonAliasMapper()
		{
			// With these two importers, a JSON integer read into a DateTime member is taken as a
			// tick count; an int is widened and goes through the same long path.
			JsonMapper.RegisterImporter<int, DateTime>(new ImporterFunc<int, DateTime>(intToDateTime));
			JsonMapper.RegisterImporter<long, DateTime>(new ImporterFunc<long, DateTime>(longToDateTime));
			// Lets a JSON number that LitJson reads as an int fill a long member.
			JsonMapper.RegisterImporter<int, long>(new ImporterFunc<int, long>(intToLong));

			// Each enum importer turns a JSON string into the enum by case-insensitive name
			// through StringToEnum, and falls back to the enum's zero value when the text does not
			// match.
			JsonMapper.RegisterImporter<string, TreasureBoxType>(new ImporterFunc<string, TreasureBoxType>(StringToEnum<TreasureBoxType>));
			JsonMapper.RegisterImporter<string, TreasureStageType>(new ImporterFunc<string, TreasureStageType>(StringToEnum<TreasureStageType>));
			JsonMapper.RegisterImporter<string, TreasureSkillType>(new ImporterFunc<string, TreasureSkillType>(StringToEnum<TreasureSkillType>));
			JsonMapper.RegisterImporter<string, TreasureType>(new ImporterFunc<string, TreasureType>(StringToEnum<TreasureType>));
			JsonMapper.RegisterImporter<string, CostumeSkillType>(new ImporterFunc<string, CostumeSkillType>(StringToEnum<CostumeSkillType>));
			JsonMapper.RegisterImporter<string, DebuffType>(new ImporterFunc<string, DebuffType>(StringToEnum<DebuffType>));
			JsonMapper.RegisterImporter<string, PetSummonType>(new ImporterFunc<string, PetSummonType>(StringToEnum<PetSummonType>));
			JsonMapper.RegisterImporter<string, HeartEvent.HeartEventStageType>(new ImporterFunc<string, HeartEvent.HeartEventStageType>(StringToEnum<HeartEvent.HeartEventStageType>));

			// Keys and values both include the surrounding double quotes, so a key matches only a
			// whole quoted token, never part of a longer name.
			aliasDic = new Dictionary<string, string>();
			aliasDic.Add("\"adv\"", "\"adventureModeProfile\"");
			aliasDic.Add("\"afr\"", "\"activeFrame\"");
			aliasDic.Add("\"amt\"", "\"amount\"");
			aliasDic.Add("\"anm\"", "\"atlasName\"");
			aliasDic.Add("\"asg\"", "\"activeStage\"");
			aliasDic.Add("\"atk\"", "\"accessToken\"");
			aliasDic.Add("\"atv\"", "\"active\"");
			aliasDic.Add("\"awd\"", "\"activeWorld\"");
			aliasDic.Add("\"avl\"", "\"available\"");
			aliasDic.Add("\"apt\"", "\"activePets\"");
			aliasDic.Add("\"bam\"", "\"bonusAmount\"");
			aliasDic.Add("\"bbt\"", "\"blackBombTime\"");
			aliasDic.Add("\"bga\"", "\"bundleGoodsAmount\"");
			aliasDic.Add("\"bgn\"", "\"begin\"");
			aliasDic.Add("\"bgt\"", "\"bundleGoodsType\"");
			aliasDic.Add("\"bft\"", "\"baseFactor\"");
			aliasDic.Add("\"bld\"", "\"blindItem\"");
			aliasDic.Add("\"bmg\"", "\"bonusStageHeartMileage\"");
			aliasDic.Add("\"bnm\"", "\"bundleName\"");
			aliasDic.Add("\"brk\"", "\"bestRanking\"");
			aliasDic.Add("\"brt\"", "\"bonusRate\"");
			aliasDic.Add("\"bsp\"", "\"bonusStagePlayable\"");
			aliasDic.Add("\"bsx\"", "\"bonusStageExpired\"");
			aliasDic.Add("\"btr\"", "\"becameTopRanker\"");
			aliasDic.Add("\"acq\"", "\"acqusitions\"");
			aliasDic.Add("\"ccn\"", "\"clearCoin\"");
			aliasDic.Add("\"cgc\"", "\"clearGradeCoin\"");
			aliasDic.Add("\"cgr\"", "\"clearGrade\"");
			aliasDic.Add("\"cgs\"", "\"clearGrades\"");
			aliasDic.Add("\"cks\"", "\"checksum\"");
			aliasDic.Add("\"cld\"", "\"continualLoginDays\"");
			aliasDic.Add("\"clr\"", "\"cleared\"");
			aliasDic.Add("\"cnm\"", "\"contentTextureName\"");
			aliasDic.Add("\"tsp\"", "\"tutorialStep\"");
			aliasDic.Add("\"chn\"", "\"channel\"");
			aliasDic.Add("\"cnt\"", "\"count\"");
			aliasDic.Add("\"cod\"", "\"code\"");
			aliasDic.Add("\"col\"", "\"color\"");
			aliasDic.Add("\"cpb\"", "\"challengeWorldPlayableActiveStage\"");
			aliasDic.Add("\"cpn\"", "\"companion\"");
			aliasDic.Add("\"crc\"", "\"companionShareRewardCoin\"");
			aliasDic.Add("\"csr\"", "\"challengeStageClearReward\"");
			aliasDic.Add("\"ctt\"", "\"content\"");
			aliasDic.Add("\"cur\"", "\"currentParam\"");
			aliasDic.Add("\"cwr\"", "\"challengeWorldClearReward\"");
			aliasDic.Add("\"dmt\"", "\"dailyMissionType\"");
			aliasDic.Add("\"dnm\"", "\"displayName\"");
			aliasDic.Add("\"drt\"", "\"discountRate\"");
			aliasDic.Add("\"eac\"", "\"errorAction\"");
			aliasDic.Add("\"ehr\"", "\"enableHeartRequest\"");
			aliasDic.Add("\"ehs\"", "\"enableHeartSend\"");
			aliasDic.Add("\"ekr\"", "\"enableKeyRequest\"");
			// An entry whose key equals its value, like this one, leaves the text unchanged.
			aliasDic.Add("\"end\"", "\"end\"");
			aliasDic.Add("\"edm\"", "\"endDtm\"");
			aliasDic.Add("\"erb\"", "\"expRemovedBlocks\"");
			aliasDic.Add("\"etp\"", "\"eventType\"");
			aliasDic.Add("\"fcl\"", "\"firstClear\"");
			aliasDic.Add("\"fcn\"", "\"freeCoin\"");
			aliasDic.Add("\"fdm\"", "\"freeDiamond\"");
			aliasDic.Add("\"fht\"", "\"freeHeart\"");
			aliasDic.Add("\"fsp\"", "\"freeSpade\"");
			aliasDic.Add("\"frk\"", "\"friendRankings\"");
			aliasDic.Add("\"gep\"", "\"gainExp\"");
			aliasDic.Add("\"gfa\"", "\"goodsFreeAmount\"");
			aliasDic.Add("\"gfp\"", "\"gameFreezerPurchased\"");
			aliasDic.Add("\"gfr\"", "\"gameFriend\"");
			aliasDic.Add("\"gfs\"", "\"gameFriends\"");
			aliasDic.Add("\"glt\"", "\"goodsList\"");
			aliasDic.Add("\"gmk\"", "\"gameKey\"");
			aliasDic.Add("\"goa\"", "\"gateOpenAvailable\"");
			aliasDic.Add("\"gpa\"", "\"goodsPaidAmount\"");
			aliasDic.Add("\"gpb\"", "\"gainPetBonusExp\"");
			aliasDic.Add("\"gpc\"", "\"giftPostCount\"");
			aliasDic.Add("\"gtp\"", "\"giftPurchased\"");
			aliasDic.Add("\"gts\"", "\"gatheredStars\"");
			aliasDic.Add("\"gty\"", "\"goodsType\"");
			aliasDic.Add("\"grd\"", "\"grade\"");
			aliasDic.Add("\"hdr\"", "\"hasNewDailyMissionReward\"");
			aliasDic.Add("\"hfp\"", "\"heartFreePassPeriod\"");
			aliasDic.Add("\"hfs\"", "\"heartFreePassRemainSec\"");
			aliasDic.Add("\"hmm\"", "\"hammerItem\"");
			aliasDic.Add("\"hnt\"", "\"hintItem\"");
			aliasDic.Add("\"hrs\"", "\"heartGenRemainSeconds\"");
			aliasDic.Add("\"hxd\"", "\"heartExtended\"");
			aliasDic.Add("\"ipi\"", "\"iapProductId\"");
			aliasDic.Add("\"itm\"", "\"itemProducts\"");
			aliasDic.Add("\"ivc\"", "\"inviteCount\"");
			aliasDic.Add("\"ivt\"", "\"invited\"");
			aliasDic.Add("\"lfr\"", "\"lineFriend\"");
			aliasDic.Add("\"lfs\"", "\"lineFriends\"");
			aliasDic.Add("\"lft\"", "\"levelFactor\"");
			aliasDic.Add("\"lms\"", "\"limitedSales\"");
			aliasDic.Add("\"lnk\"", "\"link\"");
			aliasDic.Add("\"los\"", "\"lose\"");
			aliasDic.Add("\"lpf\"", "\"lineProfile\"");
			aliasDic.Add("\"lst\"", "\"limitedSaleType\"");
			aliasDic.Add("\"lsw\"", "\"lastStageInWorld\"");
			aliasDic.Add("\"lup\"", "\"levelUp\"");
			aliasDic.Add("\"lvl\"", "\"level\"");
			aliasDic.Add("\"lxp\"", "\"levelExp\"");
			aliasDic.Add("\"mch\"", "\"matchMode\"");
			aliasDic.Add("\"mck\"", "\"matchKey\"");
			aliasDic.Add("\"mcs\"", "\"maxClearedStage\"");
			aliasDic.Add("\"mgr\"", "\"matchGrade\"");
			aliasDic.Add("\"mkl\"", "\"matchSkills\"");
			aliasDic.Add("\"mgt\"", "\"masterGift\"");
			aliasDic.Add("\"mpa\"", "\"multiPlayAp\"");
			aliasDic.Add("\"mtc\"", "\"matchModeProfile\"");
			aliasDic.Add("\"mwr\"", "\"multiPlayWinningRate\"");
			aliasDic.Add("\"mwc\"", "\"multiPlayWinCount\"");
			aliasDic.Add("\"mlc\"", "\"multiPlayLooseCount\"");
			aliasDic.Add("\"mxp\"", "\"multiPlayXp\"");
			aliasDic.Add("\"mid\"", "\"mid\"");
			aliasDic.Add("\"mld\"", "\"monthlyLoginDays\"");
			aliasDic.Add("\"mne\"", "\"mine\"");
			aliasDic.Add("\"mpb\"", "\"matchPlayableActiveStage\"");
			aliasDic.Add("\"mpr\"", "\"maxProgress\"");
			aliasDic.Add("\"mrb\"", "\"matchRemovableBlocks\"");
			aliasDic.Add("\"mrk\"", "\"matchRanking\"");
			aliasDic.Add("\"msg\"", "\"msg\"");
			aliasDic.Add("\"ngr\"", "\"nextGrade\"");
			aliasDic.Add("\"nld\"", "\"newUserLoginDays\"");
			aliasDic.Add("\"nlv\"", "\"nextLevel\"");
			aliasDic.Add("\"npa\"", "\"newPostArrived\"");
			aliasDic.Add("\"npp\"", "\"noticePop\"");
			aliasDic.Add("\"nsc\"", "\"normalPetSpinCoupon\"");
			aliasDic.Add("\"nso\"", "\"nextStageOpen\"");
			aliasDic.Add("\"odr\"", "\"orderId\"");
			aliasDic.Add("\"oga\"", "\"originalGoodsAmount\"");
			aliasDic.Add("\"opr\"", "\"originalPrice\"");
			aliasDic.Add("\"opy\"", "\"originalPriceYen\"");
			// Because of the quotes, this entry and the shorter "opy" entry never overlap: the
			// quoted text "opyIos" does not contain the quoted text "opy".
			aliasDic.Add("\"opyIos\"", "\"originalPriceYenIos\"");
			aliasDic.Add("\"opd\"", "\"originalPriceDollar\"");
			aliasDic.Add("\"opdIos\"", "\"originalPriceDollarIos\"");
			aliasDic.Add("\"opw\"", "\"originalPriceTwd\"");
			aliasDic.Add("\"opwIos\"", "\"originalPriceTwdIos\"");
			aliasDic.Add("\"opt\"", "\"ownPets\"");
			aliasDic.Add("\"ors\"", "\"gradeOneRequiredStars\"");
			aliasDic.Add("\"orw\"", "\"gradeOneRewards\"");
			aliasDic.Add("\"ost\"", "\"gradeOneRewardStatus\"");
			aliasDic.Add("\"pas\"", "\"postAttachments\"");
			aliasDic.Add("\"pad\"", "\"promotionApplied\"");
			aliasDic.Add("\"pat\"", "\"attachmentType\"");
			aliasDic.Add("\"pbt\"", "\"purpleBombTime\"");
			aliasDic.Add("\"pcd\"", "\"petCode\"");
			aliasDic.Add("\"pcn\"", "\"paidCoin\"");
			aliasDic.Add("\"pdm\"", "\"paidDiamond\"");
			aliasDic.Add("\"pet\"", "\"pet\"");
			aliasDic.Add("\"pgp\"", "\"productGroup\"");
			aliasDic.Add("\"pht\"", "\"paidHeart\"");
			aliasDic.Add("\"pid\"", "\"productId\"");
			aliasDic.Add("\"pic\"", "\"postIconType\"");
			aliasDic.Add("\"pis\"", "\"pruductIds\"");
			aliasDic.Add("\"plt\"", "\"probList\"");
			aliasDic.Add("\"pmd\"", "\"purchaseMethod\"");
			aliasDic.Add("\"pmf\"", "\"factor\"");
			aliasDic.Add("\"pod\"", "\"postId\"");
			aliasDic.Add("\"pop\"", "\"popupRequired\"");
			aliasDic.Add("\"prd\"", "\"product\"");
			aliasDic.Add("\"prg\"", "\"progress\"");
			aliasDic.Add("\"psc\"", "\"premiumPetSpinCoupon\"");
			aliasDic.Add("\"psn\"", "\"progressSplitCount\"");
			aliasDic.Add("\"psp\"", "\"paidSpade\"");
			aliasDic.Add("\"psr\"", "\"petScore\"");
			aliasDic.Add("\"pst\"", "\"pastParam\"");
			aliasDic.Add("\"ptc\"", "\"petCoin\"");
			aliasDic.Add("\"ptp\"", "\"promotionType\"");
			aliasDic.Add("\"pty\"", "\"postType\"");
			aliasDic.Add("\"qfc\"", "\"questWorldFirstCleared\"");
			aliasDic.Add("\"qmd\"", "\"questMapId\"");
			aliasDic.Add("\"qrt\"", "\"questWorldClearRewardType\"");
			aliasDic.Add("\"qga\"", "\"questWorldClearGoodsAmount\"");
			aliasDic.Add("\"qgt\"", "\"questWorldClearGoodsType\"");
			aliasDic.Add("\"qpb\"", "\"questWorldPlayableActiveStage\"");
			aliasDic.Add("\"ras\"", "\"receivedAttachments\"");
			aliasDic.Add("\"rbl\"", "\"remainBlocks\"");
			aliasDic.Add("\"rbs\"", "\"removableBlocks\"");
			aliasDic.Add("\"rbt\"", "\"redBombTime\"");
			aliasDic.Add("\"rcv\"", "\"received\"");
			aliasDic.Add("\"rda\"", "\"rewardedAmount\"");
			aliasDic.Add("\"rde\"", "\"rewardExists\"");
			aliasDic.Add("\"rdm\"", "\"rewardAmount\"");
			aliasDic.Add("\"rdp\"", "\"rewardPet\"");
			aliasDic.Add("\"rdy\"", "\"ready\"");
			aliasDic.Add("\"rgd\"", "\"rewardGoodsType\"");
			aliasDic.Add("\"rgs\"", "\"randomGoods\"");
			aliasDic.Add("\"rgt\"", "\"rewardedGoodsType\"");
			aliasDic.Add("\"rkg\"", "\"ranking\"");
			aliasDic.Add("\"rks\"", "\"rankings\"");
			aliasDic.Add("\"rku\"", "\"rankUp\"");
			aliasDic.Add("\"rlm\"", "\"recieveLineMsg\"");
			aliasDic.Add("\"rnk\"", "\"rank\"");
			aliasDic.Add("\"rte\"", "\"rate\"");
			aliasDic.Add("\"rpm\"", "\"recievePushMsg\"");
			aliasDic.Add("\"rpt\"", "\"rewardPets\"");
			aliasDic.Add("\"rrc\"", "\"rankupShareRewardCoin\"");
			aliasDic.Add("\"rsc\"", "\"remainSeconds\"");
			aliasDic.Add("\"rsn\"", "\"reason\"");
			aliasDic.Add("\"rst\"", "\"result\"");
			aliasDic.Add("\"rtp\"", "\"rewardType\"");
			aliasDic.Add("\"rwd\"", "\"levelUpRewards\"");
			aliasDic.Add("\"rxp\"", "\"relativeExp\"");
			aliasDic.Add("\"sad\"", "\"stageArriveReward\"");
			aliasDic.Add("\"sam\"", "\"subAmount\"");
			aliasDic.Add("\"sar\"", "\"stageArriveRewards\"");
			aliasDic.Add("\"scr\"", "\"score\"");
			aliasDic.Add("\"sdt\"", "\"sendDtm\"");
			aliasDic.Add("\"sfl\"", "\"shuffleItem\"");
			aliasDic.Add("\"sfp\"", "\"spadeFreePassPeriod\"");
			aliasDic.Add("\"sfs\"", "\"spadeFreePassRemainSec\"");
			aliasDic.Add("\"sgn\"", "\"stageNum\"");
			aliasDic.Add("\"sgt\"", "\"specialGift\"");
			aliasDic.Add("\"sgr\"", "\"spadeGenRemainSeconds\"");
			aliasDic.Add("\"sgs\"", "\"specialGifts\"");
			aliasDic.Add("\"sif\"", "\"stagesInfo\"");
			aliasDic.Add("\"skl\"", "\"skill\"");
			aliasDic.Add("\"skt\"", "\"skillType\"");
			aliasDic.Add("\"slh\"", "\"salesHour\"");
			aliasDic.Add("\"smg\"", "\"statusMessage\"");
			aliasDic.Add("\"snd\"", "\"sender\"");
			aliasDic.Add("\"snk\"", "\"sessionKey\"");
			aliasDic.Add("\"spr\"", "\"salePrice\"");
			aliasDic.Add("\"sps\"", "\"specialSales\"");
			aliasDic.Add("\"spy\"", "\"salePriceYen\"");
			aliasDic.Add("\"spd\"", "\"salePriceDollar\"");
			aliasDic.Add("\"spp\"", "\"secondPetSlotPurchased\"");
			aliasDic.Add("\"tpp\"", "\"thirdPetSlotPurchased\"");
			aliasDic.Add("\"spw\"", "\"salePriceTwd\"");
			aliasDic.Add("\"srs\"", "\"gradeThreeRequiredStars\"");
			aliasDic.Add("\"srt\"", "\"subRewardType\"");
			aliasDic.Add("\"srw\"", "\"gradeThreeRewards\"");
			aliasDic.Add("\"ssp\"", "\"stageType\"");
			aliasDic.Add("\"sst\"", "\"gradeThreeRewardStatus\"");
			aliasDic.Add("\"sta\"", "\"state\"");
			aliasDic.Add("\"sdm\"", "\"startDtm\"");
			aliasDic.Add("\"stp\"", "\"shopType\"");
			aliasDic.Add("\"str\"", "\"star\"");
			aliasDic.Add("\"stt\"", "\"start\"");
			aliasDic.Add("\"tag\"", "\"termsAgreed\"");
			aliasDic.Add("\"tbe\"", "\"timeBlockEnable\"");
			aliasDic.Add("\"tcn\"", "\"totalCoin\"");
			aliasDic.Add("\"tdm\"", "\"totalDiamond\"");
			aliasDic.Add("\"tga\"", "\"totalGoodsAmount\"");
			aliasDic.Add("\"tht\"", "\"totalHeart\"");
			aliasDic.Add("\"tit\"", "\"title\"");
			aliasDic.Add("\"tkn\"", "\"token\"");
			aliasDic.Add("\"tnm\"", "\"titleTextureName\"");
			aliasDic.Add("\"tot\"", "\"total\"");
			aliasDic.Add("\"trd\"", "\"topRankShareRewardDiamond\"");
			aliasDic.Add("\"typ\"", "\"type\"");
			aliasDic.Add("\"trs\"", "\"gradeTwoRequiredStars\"");
			aliasDic.Add("\"trw\"", "\"gradeTwoRewards\"");
			aliasDic.Add("\"tsd\"", "\"totalSpade\"");
			aliasDic.Add("\"tst\"", "\"gradeTwoRewardStatus\"");
			aliasDic.Add("\"tx1\"", "\"timeExtend10Coupon\"");
			aliasDic.Add("\"tx2\"", "\"timeExtend20Coupon\"");
			aliasDic.Add("\"umr\"", "\"userMatchRecords\"");
			aliasDic.Add("\"umt\"", "\"userMatch\"");
			aliasDic.Add("\"unm\"", "\"userNum\"");
			aliasDic.Add("\"upt\"", "\"userPet\"");
			aliasDic.Add("\"url\"", "\"pictureUrl\"");
			aliasDic.Add("\"vsn\"", "\"version\"");
			aliasDic.Add("\"win\"", "\"win\"");
			aliasDic.Add("\"wnm\"", "\"worldNum\"");
			aliasDic.Add("\"wnr\"", "\"winner\"");
			aliasDic.Add("\"woc\"", "\"worldOpenCoupon\"");
			aliasDic.Add("\"xpa\"", "\"expireAt\"");
		}

		/// <summary>
		/// Replaces every occurrence of every alias key, then hands the rewritten text to
		/// JsonMapper. The replacement is textual, not structural, so a quoted string value equal
		/// to a key is rewritten just like a property name. For example, {"typ":"amt"} becomes
		/// {"type":"amount"}. Each entry scans the whole text, so the cost grows with the number of
		/// aliases times the text length.
		/// </summary>
		public static T ToObject<T>(string json)
		{
			// A StringBuilder lets every replacement change one buffer in place instead of
			// building a new string for each alias.
			StringBuilder str = new StringBuilder(json);
			// No value in the table equals a different key; the only keys that also appear as
			// values map to themselves. So the result is the same whatever order the dictionary
			// yields its entries in.
			foreach (var dic in aliasDic) {
				str.Replace(dic.Key, dic.Value);
			}
			// Parse errors from malformed JSON are not caught here and reach the caller.
			return JsonMapper.ToObject<T>(str.ToString());
		}

		/// <summary>
		/// Delegates to longToDateTime, so an int is read as ticks too; the largest int,
		/// 2147483647, is only about 214.7 seconds past DateTime.MinValue.
		/// </summary>
		public static DateTime intToDateTime(int value)
		{
			return longToDateTime (value);
		}

		public static DateTime longToDateTime(long value)
		{
			// The DateTime(long) constructor reads the value as 100-nanosecond ticks since
			// DateTime.MinValue, so 10000000 becomes one second past it. A negative value, or one
			// above DateTime.MaxValue.Ticks, throws ArgumentOutOfRangeException.
			return new DateTime (value);
		}

		public static long intToLong(int value)
		{
			// This is an implicit widening; every int fits in a long, so no value can overflow.
			return value;
		}

		/// <summary>
		/// Parses by member name and ignores case, so "value" and "VALUE" both give a member named
		/// Value. Enum.Parse also accepts numeric text such as "2" and returns the value with that
		/// underlying number.
		/// </summary>
		public static T StringToEnum<T>(string value)
		{
			try {
				return (T)Enum.Parse (typeof(T), value, true);
			} catch {
				// Any failure, including null, empty or unknown text, returns default(T). For an
				// enum that is the value whose underlying number is zero, whether or not a member
				// is declared with it.
				return default(T);
			}
		}
	}
}

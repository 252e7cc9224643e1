/*
 * Gathers dozens of independent members in one class, covering the user, stages, shop products,
 * pets, matches and rankings, events, login rewards, exploration, notices and update or
 * maintenance flags. The class has no logic and only stores values, so every member keeps its
 * starting value until assigned. Members mix auto-properties and public fields. Several fields
 * have explicit initializers. Most of these repeat the language default, but giftShopRemainSec
 * does not.
 */
using System.Collections.Generic;
using Zenletia.Battle;
using Zenletia.Support;


namespace Zenletia.Model {
	public class Result {
		public User user { get; set; }

		public PlayMap playMap { get; set; }
		public StageStatus stageStatus { get; set; }
		/// <summary>
		/// Each string key maps to a list of GameFriend, so an absent key and a key with an empty
		/// list are different states.
		/// </summary>
		public Dictionary<string, List<GameFriend>> friendsLocations { get; set; }
		public List<int> clearGrades { get; set; }
		public List<LimitedSale> limitedSales { get; set; }
		public List<LimitedSale> specialSales { get; set; }
		public GameStartResult gameStartResult { get; set; }

		public MatchResult matchResult { get; set; }

		public List<WeeklyRewardItem> matchRewards { get; set; }

		public Post post { get; set; }
		public GameResult gameResult { get; set; }
		public int itemSuggestTerm { get; set; }
		public InviteReward inviteReward { get; set; }

		/// <summary>
		/// Starts at -1 instead of the default 0, so an instance where this was never assigned can
		/// be told apart from one holding a real zero.
		/// </summary>
		public int giftShopRemainSec = -1;

		public LineFriendContainer lineFriendContainer { get; set; }
		public GameFriendContainer gameFriendContainer { get; set; }
		public GameFriend gameFriend { get; set; }
		public Dictionary<string, List<Product>> productsMap { get; set; }
		public Product product { get; set; }
		public List<Product> products { get; set; }
		public int newPet { get; set; }
		public List<Post> posts { get; set; }
		public List<UserPet> userPets { get; set; }
		public List<UserPet> newPets { get; set; }
		public List<int> masterLocations { get; set; }
		public bool masterHeartGift { get; set; }
		/// <summary>
		/// The three spin-all-max flags and the two summon-type fields below are public fields; the
		/// flags explicitly start false, the same as their default.
		/// </summary>
		public bool petNormalSpinAllMax = false;
		public bool petPremiumSpinAllMax = false;
		public bool petSuperPremiumSpinAllMax = false;
		public PetSummonType petPremiumSummonType;
		public PetSummonType petSuperPremiumSummonType;

		public bool matchEvent { get; set; }
		public long matchEventRemainSeconds { get; set; }

		public List<StageSpecialGift> stageSpecialGifts { get; set; }

		public Dictionary<string, List<Goods>> gateOpenRewardMap { get; set; }
		public List<Goods> gateOpenReward { get; set; }

		public List<PurchaseResult> purchaseResults { get; set; }
		public List<Product> inplayProducts { get; set; }
		public List<Product> timeExtendProducts { get; set; }
		public MatchStartResult matchStartResult { get; set; }
		public long lastNoticeTime { get; set; }
		public List<MatchLastRanking> lastMatchTopRankings;
		public MatchLastMyRanking lastMatchRanking;
		public List<Goods> matchRankingCheckRewards;

		/// <summary>
		/// Uses the nested LocalPushInfo type of LocalPushManager; like the fields around it, this
		/// list is null until assigned.
		/// </summary>
		public List<LocalPushManager.LocalPushInfo> localPushes;
		/// <summary>
		/// The displayed and actual bonus platinum pet counts both start at 0 but are stored
		/// separately, so they can hold different values.
		/// </summary>
		public int displayBonusPlatinumPetNums = 0;
		public int bonusPlatinumPetNums = 0;
		public bool secondTimeExtendAvailable = false;
		public int giftPostExpireDays = 0;

		public Event plus3SecEvent;
		public List<string> fullNoticeUrl;
		public List<string> collaboNotice;

		public BannedUser banUserInfo;

		/// <summary>
		/// These explicit null and false initializers match the field defaults, so removing them
		/// would not change any starting value.
		/// </summary>
		public Event eventSuperPremium7 = null;
		public Goods costumeLoginReward = null;
		public bool costumeAllMax = false;

		public bool petSale = false;
		public bool costumeSale = false;
		public Event medalPointEvent = null;
		public List<RewardGoods> medalPointGoods = null;
		public int medalPoint = 0;

		public bool giftOnePlusOne = false;

		public Event autoHintEvent = null;

		public bool newUser = false;
		public Event ontimeEvent = null;
		public Event ontimeEvent2 = null;

		/// <summary>
		/// Keyed by string, each entry holds one DormantWakeUpInfo, the same type as the single
		/// dormantWakeUpInfo field below.
		/// </summary>
		public Dictionary<string, DormantWakeUpInfo> dormantFriends = null;

		public Event marketReviewEvent { get; set; }
		public Event dormantEvent;
		public Event dormantCumulativeEvent;
		public Goods wakeUpReward;
		public int wakeUpCount;
		public int maxWakeUpCount;
		public int cumulativeWakeUpCount;
		public Dictionary<string, Goods> cumulativeWakeUpRewardsMap;
		public Goods cumulativeWakeUpReward;
		public DormantWakeUpInfo dormantWakeUpInfo;

		public List<Event> events { get; set; }
		public List<GateKey> gateKeys { get; set; }
		/// <summary>
		/// All three login-reward maps are keyed by string; the new-user one holds
		/// NewUserAttendRewardItem values instead of AttendRewardItem.
		/// </summary>
		public Dictionary<string, AttendRewardItem> continuousLoginReward { get; set; }
		public Dictionary<string, AttendRewardItem> cumulativeLoginReward { get; set; }
		public Dictionary<string, NewUserAttendRewardItem> newUserCumulativeLoginReward { get; set; }
		public long dailyMissionResetRemainSeconds { get; set; }
		public List<DailyMission> dailyMissions { get; set; }
		public string assetBundleDownloadUrlBase { get; set; }
		public List<AssetBundleInfo> assetBundleInfos { get; set; }
		public List<Ranking> starRanking { get; set; }
		/// <summary>
		/// A remaining-seconds count and a timestamp are kept as two separate longs, and nothing
		/// here keeps them consistent with each other.
		/// </summary>
		public long nextRewardRemainSec { get; set; }
		public long nextRewardTimestamp { get; set; }
		public List<Ranking> lastWeekStarRankings { get; set; }
		public Goods rankingCheckReward { get; set; }
		public List<StageReward> stageArriveRewards { get; set; }
		public Dictionary<string, string> bossStages { get; set; }
		public Dictionary<string, InviteReward> cumulativeInviteRewards { get; set; }
		public List<int> rewardExistWorlds { get; set; }
	    public WorldClearReward worldClearReward { get; set; }
		public List<string> friendsMids { get; set; }
		public GameFriendProfile gameFriendProfile { get; set; }
		public Dictionary<string, int> tutorials { get; set; }

		public bool collaboEventAvailable { get; set; }
		public Event treasureEvent { get; set; }

		public List<WorldInfo> updatedWorldInfos { get; set; }

		/// <summary>
		/// Kept as a raw JSON string rather than a parsed object, so any reader must deserialize it
		/// itself.
		/// </summary>
		public string stageReadyJson { get; set; }

		public string petHash { get; set; }

		public Dictionary<string, PetMeta> petMetas { get; set; }
		public Dictionary<string, PetSkillMeta> petSkillMetas { get; set; }

		public long currentMillis { get; set; }

		public bool questWorldRun { get; set; }
		public QuestWorld questWorld { get; set; }

		public List<Goods> tutorialRewardGoods { get; set; }

		/// <summary>
		/// Like the reward pair above, the remaining seconds and the timestamp are independent
		/// longs.
		/// </summary>
		public long nextMatchRankingRemainSec { get; set; }
		public long nextMatchRankingTimestamp { get; set; }

		public UserMatch userMatch { get; set; }

		public List<UserMatch> matchRankings { get; set; }

		public List<UserMatch> matchFriendRankings { get; set; }

		public PushLoginToken pushLoginToken { get; set; }

		public MatchJoinToken matchJoinToken { get; set; }

		public LevelItemDisplay levelItemDisplay;
		public LevelItemEvent levelItemEvent;

		// ごほうびゲット！！
		public RewardResult rewardResult;

		/// <summary>
		/// Another raw JSON string, separate from the parsed petMetas and petSkillMetas maps.
		/// </summary>
		public string petJsonData { get; set; }

		/// <summary>
		/// Arrays rather than lists, unlike most collections here, so each assigned array has a
		/// fixed size.
		/// </summary>
		public Treasure[] treasureBook { get; set; }

		public Costume[] costumeMeta { get; set; }

		public bool firstClearRewardHeartEnable = false;
		public string securityCode;

		public bool updateRequired { get; set; }

		public bool updateRecommended { get; set; }

		public bool underMaintenance { get; set; }

		/// <summary>
		/// Maintenance begin and end are stored as strings and are not parsed into times here.
		/// </summary>
		public string maintenanceBegin { get; set; }

		public string maintenanceEnd { get; set; }

		public Event giftShop { get; set; }

		public List<WorldPromotionInfo> worldPromotionInfos { get; set; }

		public bool todayFirstLogin { get; set; }

		/// <summary>
		/// The four onAd members are plain fields: three ints starting at 0 and a bool starting
		/// false.
		/// </summary>
		public int onAdCheck;
		public int onAdTime;
		public int onAdMax;
		public bool onAdResult;

		public HeartEvent heartFreeEvent;
		public HeartEvent firstClearRewardHeartEvent;

		public BonusStage bonusStage;

		public bool bonusStageEvent;

		public Event luckyBagEvent;
		public Dictionary<string, LuckyBagReward> luckyBagMap;
		public List<string> luckyBagAvailable;

		public bool exploreFinished = false;
		public List<ExploreMeta> exploreMeta = null;
		public UserExplore userExplore;

		public List<ExploreTreasureProb> exploreTreasureProbList;

		public ExploreRewardResult exploreRewardResult;

		public Event exploreEventTime;

		public Event exploreEventExpose;

		public int plus3SecItem30MinFreePass = 0;

		public int autoHintItem30MinFreePass = 0;

		/// <summary>
		/// Starts at 0.0, and this class puts no range limit on the value.
		/// </summary>
		public double firecrackerProb = 0.0;

		/// <summary>
		/// A plain long field; this class fixes no unit or epoch for it.
		/// </summary>
		public long date;

		public string iapReserveOrderId { get; set; }

		public Event challengeWorldEvent { get; set; }

		public List<Goods> rewards { get; set; }

		//デイリーミッションイベント
		public Event dailymissionEvent { get; set; }

		public List<EventNoticeBanner> bannerNotice { get; set; }
		/// <summary>
		/// Separate from fullNoticeUrl above; both are string lists, and nothing here links them.
		/// </summary>
		public List<string> fullNotice { get; set; }
		public ComebackRequest comebackRequest { get; set; }
		public ComebackReward comebackRewards { get; set; }

		public List<Goods> inviteMatchReward { get; set; }

		//友達招待
		public bool friendsInviteEvent { get; set; }

		//ワールドボス
		public bool bossFirstClear { get; set; }
		
		//line sticker page
		public string lineStickerPageUrl { get; set; }
		public string costumeHash { get; set; }
	}
}

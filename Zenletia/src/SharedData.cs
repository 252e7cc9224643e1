using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

/// <summary>
/// State shared by the scenes for the whole run: the stage being played and its result, scene
/// changes, events, shop data, login and notice data. It lives on its own object across scene loads.
/// </summary>
public class SharedData : SingletonGameobject<SharedData>
{
	// Flow
	public int stage { get; set; }
	public int lastPlayedStage;
	public int goToCurrnentStage;
	public int lastStageNum;
	public bool isPlayNextStage;
	public bool isRetry;
	public bool isGameTestMode;
	public bool isPlayingChallengeWorld;
	public List<int> NotClearedChallengeWorldStages { get; set; }
	public List<MItemForChallengeWorld> challengeWorldStages;
	public Menu menu;
	public bool openNextStageInfoLayer;

	// Scene change
	public string beforeWorldSceneName;
	public string nextSceneName;
	public string currentSceneName;
	public Action<Action> preloadApi;
	public bool skipIntroAnimation;
	public int screenLockPreventCount;
	public bool revertSleepTimeoutToSystemSettingPending;

	// Result
	public string gameKey;
	public TreasureBoxType ingameTreasureBoxType;
	public Goods masterGift;
	public StageReward stageArriveReward;
	public StageSpecialGift specialGift;
	public bool isOpenGate;
	public bool isOpenNextStage;
	public bool questWorldFirstCleared;
	public bool bossStageFirstCleared;
	public RewardType questWorldClearRewardType;
	public GoodsType questWorldClearGoodsType;
	public int questWorldClearGoodsAmount;
	public string lastObtainedTreasureID;

	// Ingame items: the free passes count down in seconds while above 0.
	public bool gameStart_EasyItemEquipped;
	public bool gameStart_Plus3SecItemEquipped;
	public bool gameStart_AutoHintItemEquipped;
	public int plus3SecItem30MinFreePass;
	public int autoHintItem30MinFreePass;

	// Quest world
	public Dictionary<string, string> bossStages;
	public int giftShopRemainSec;
	public Dictionary<int, StageSpecialGift> stageSpecialGiftDic;
	public bool clearQuestWorld;
	public int questWorldRemainSeconds;
	public int questWorldReward;

	// Events
	public Zenletia.Model.Event plus3SecEvent;
	public Zenletia.Model.Event medalPointEvent;
	public Zenletia.Model.Event autoHintEvent;
	public Zenletia.Model.Event treasureEvent;
	public Zenletia.Model.Event ontimeEvent;
	public Zenletia.Model.Event ontimeEvent2;
	public List<Zenletia.Model.Event> events;
	public bool collaboEventAvailable;
	public bool friendsInviteEvent;
	public bool todayFirstLogin;
	public Goods costumeLoginReward;

	// Shop
	public Dictionary<string, List<Product>> outplayProducts;
	public Dictionary<string, Product> products;
	public bool petSale;
	public bool costumeSale;
	public bool giftOnePlusOne;
	public bool isFirstTryCurrentBossStage;
	public bool firstClearRewardHeartEnable;
	public BonusStage bonusStage;
	public LevelItemDisplay levelItemDisplay;
	public Dictionary<string, ItemAssetInfo> itemAssetInfos;

	// Hearts
	public int extendedHeart;
	public int basicHeart;

	// Battle
	public MatchLastMyRanking lastMatchRanking;
	public List<MatchLastRanking> lastMatchTopRankings;

	// World
	public List<int> rewardExistWorlds;

	// Login
	public string deviceCountry;
	public string deviceLanguage;
	public bool isLowAssetBundle;
	public List<AssetBundleInfo> assetBundleInfos;
	public string assetBundleDownloadUrlBase;
	public Dictionary<int, TutorialType> tutorials;
	public List<EventNoticeBanner> bannerNotices;
	public List<string> fullNotices;
	public List<string> fullNoticeUrl;
	public List<string> collaboNotice;
	public List<string> fullNoticesTemp;
	public List<string> fullNoticeUrlTemp;

	// Misc
	public ExploreInfo exploreInfo;
	public bool hasFinishedExplore;
	public long currentMillis;
	public List<int> loadingTipList { get; set; }

	private void Awake()
	{
		_dontDestroyOnLoad();
	}

	/// <summary>
	/// Clears what one play of a stage leaves behind: the retry flag, the equipped start items and
	/// the result rewards. The next-stage flags and the arrival reward stay: the quest map that
	/// calls this still walks the bear with them.
	/// </summary>
	public void ResetIngameInfo()
	{
		isRetry = false;
		gameStart_EasyItemEquipped = false;
		gameStart_Plus3SecItemEquipped = false;
		gameStart_AutoHintItemEquipped = false;
		masterGift = null;
		specialGift = null;
		isOpenGate = false;
		lastObtainedTreasureID = null;
	}

	/// <summary>
	/// Counts the 30-minute free passes down once a second until both reach 0.
	/// </summary>
	public void SetTimer30MinFreePass()
	{
		StopCoroutine("CountDown30MinFreePass");
		StartCoroutine("CountDown30MinFreePass");
	}

	private IEnumerator CountDown30MinFreePass()
	{
		while (plus3SecItem30MinFreePass > 0 || autoHintItem30MinFreePass > 0)
		{
			yield return new WaitForSeconds(1f);
			plus3SecItem30MinFreePass = Math.Max(0, plus3SecItem30MinFreePass - 1);
			autoHintItem30MinFreePass = Math.Max(0, autoHintItem30MinFreePass - 1);
		}
	}
}

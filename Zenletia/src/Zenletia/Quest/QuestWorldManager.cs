/*
 * Builds the quest world map from the server's quest world response and handles what follows after
 * a stage is played. Start requests the data. On success the response is copied into SharedData,
 * and ShowQuestWorldInfo sets up the background, cut scene, reward preview, every stage gate and
 * the player marker, then starts the countdown and scrolls to the active stage. It then either
 * checks for a boss battle or goes straight to QuestWorldStageClreadNextStep, which may walk the
 * bear to the next gate and show the first-clear reward. SharedData is the state shared with other
 * scenes, and flags such as isOpenNextStage and questWorldFirstCleared are reset here once
 * handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using Zenletia.Utility;
using Zenletia.World;
using UnityEngine;

namespace Zenletia.Quest {
  /// <summary>
  /// One instance per scene. Awake stores it in the static instance field, so the last one to wake
  /// is the one other code reaches.
  /// </summary>
  public class QuestWorldManager : MonoBehaviour {
    public static QuestWorldManager instance;
    /// <summary>
    /// Special gifts keyed by the stageNum they had when added. It is filled by SetSpecialStage and
    /// handed to SharedData as the same dictionary object.
    /// </summary>
    private Dictionary<int, StageSpecialGift> stageSpecialGiftDic = new Dictionary<int, StageSpecialGift>();

    /// <summary>
    /// Stage gates in map order: index i is stage i+1. The array length is the stage count used to
    /// detect a full clear.
    /// </summary>
    public GameObject[] stages;
    public GameObject bear;
    public GameObject reward;
    public GameObject rewardComment;
    public GameObject clearPanel;
    public UILabel leftTime;
    public GameObject cutScene;
    public GameObject worldPanel;
    public GameObject clear;
    public GameObject initDim;
    public Menu menu;
    public GameObject rewardPet;
    public GameObject rewardBox;
    public GameObject rewardItem;
    /// <summary>
    /// Background pieces: element i gets the texture numbered i+1 for the current map.
    /// </summary>
    public GameObject[] background;
    public GameObject mapObject;

    [HideInInspector]
    public QuestWorld questWorld;
    [HideInInspector]
    public int activeStageNum;

    /// <summary>
    /// A new path manager is created for each bear walk in MoveBearNextStage. Update only ticks it
    /// while isBearMove is true.
    /// </summary>
    private CharPathMgr charPathMgr;
    private bool isBearMove = false;

    void Awake () {
      instance = this;
    }

    /// <summary>
    /// Runs as a coroutine. The dim and the server request start at once, and the BGM starts 0.5
    /// seconds later whether or not the response has arrived.
    /// </summary>
    IEnumerator Start () {
      SharedData.instance.beforeWorldSceneName = "QuestWorld";

      ShowDim();
      SharedData.instance.ResetIngameInfo();
      GetQuestWorldInfo();

      yield return new WaitForSeconds(0.5f);

      // 하늘섬 BGM
      SoundManager.instance.PlayBGM("bgm_world_event");
    }

    void Update () {
      if ( charPathMgr != null && isBearMove ) {
        // Drives the bear walk once per frame, from CreateCharMove until OnBearArrived clears
        // isBearMove.
        charPathMgr.Update(500);
      }
    }

    void ShowDim (){
      initDim.SetActive(true);
    }

    /// <summary>
    /// Fades the Dim child with its TweenAlpha and deactivates the whole initDim object when the
    /// fade ends. EventDelegate.Set replaces any earlier finish handler, so repeated calls don't
    /// stack handlers.
    /// </summary>
    void HideDim (){
      TweenAlpha tween = initDim.transform.FindChild("Dim").GetComponent<TweenAlpha>();
      tween.PlayForward();

      EventDelegate.Set(tween.onFinished, delegate () {
        initDim.SetActive(false);
      });
    }

    /// <summary>
    /// Scrolls the world panel toward the given 1-based stage. The offset is the negated gate
    /// height minus 640, clamped to [-1770, 0]. Example: a gate at y 400 gives -1040, and a gate at
    /// y -900 gives 260, which is clamped to 0. MoveRelative shifts by this amount from the current
    /// scroll position.
    /// </summary>
    void SetPosition ( int stage ) {
      float posY = -stages[stage-1].transform.localPosition.y - 640;
      if ( posY > 0 ) {
        posY = 0;
      } else if ( posY < -1770 ) {
        posY = -1770;
      }
      worldPanel.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, posY, 0));
    }

    void GetQuestWorldInfo () {
      // Both callbacks run later, after Start has moved on. On an error only the dim is removed,
      // and no map setup happens.
      ApiRequest.QuestWorld().Call((Result result) => {
        questWorld = result.questWorld;

        // 오픈했다면
        if ( questWorld != null && questWorld.available ) {
          // Boss stages, the gift shop timer and the event data go into SharedData before the map
          // is built, because AttachStageBossStage reads bossStages from there.
          SharedData.instance.bossStages = result.bossStages;
          SharedData.instance.giftShopRemainSec = result.giftShopRemainSec;

          // 이벤트 정보
          SharedData.instance.plus3SecEvent    = result.plus3SecEvent == null ? null : result.plus3SecEvent;
          SharedData.instance.medalPointEvent  = result.medalPointEvent == null ? null : result.medalPointEvent;
          SharedData.instance.autoHintEvent    = result.autoHintEvent == null ? null : result.autoHintEvent;

          // When an arrive reward is pending in SharedData, its amount is taken off the matching
          // local total. Goods types other than diamond, coin and heart are left unchanged.
          // Example: a 50 coin reward lowers totalCoin by 50 before UpdateCoins refreshes the
          // display.
          if ( SharedData.instance.stageArriveReward != null &&
          SharedData.instance.stageArriveReward.goodsType != GoodsType.NONE ) {
            switch ( SharedData.instance.stageArriveReward.goodsType ) {
            case GoodsType.DIAMOND:
              SingletonGameobject<LocalInfo>.instance.User.totalDiamond -= SharedData.instance.stageArriveReward.amount;
              break;

            case GoodsType.COIN:
              SingletonGameobject<LocalInfo>.instance.User.totalCoin -= SharedData.instance.stageArriveReward.amount;
              break;

            case GoodsType.HEART:
              SingletonGameobject<LocalInfo>.instance.User.totalHeart -= SharedData.instance.stageArriveReward.amount;
              break;
            }
          }

          menu.SetPosition(result);
          CoinManager.instance.UpdateCoins();

          ShowQuestWorldInfo();

        // 오픈하지 않았다면
        } else {
          // A closed quest world shows a localized notice, and the popup callback goes to the
          // World scene. None of the map setup runs.
          string text = ScriptLocalization.Get("Text.QuestWorld.NotAvailable");

          SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, SceneManager.HidePrevLayerType.NONE, text, UIWidget.Pivot.Center, () => {
            SceneManager.instance.GoToScene("World");
          }, null);

        }

        // Promotion info is applied whether or not the quest world is open.
        if ( result.worldPromotionInfos != null ) {
          menu.UpdatePromotionInfo(result.worldPromotionInfos);
        }
      }, (ApiErrorType errorType) => {
        initDim.SetActive(false);
      });
    }

    /// <summary>
    /// Texture names combine the map id and the 1-based piece number, e.g. map id 2 and piece 3
    /// give QuestBg_02-3_Img. The map child named after the map id is switched on only if it
    /// exists.
    /// </summary>
    void SetBackground () {
      for ( int i = 0; i < background.Length; ++i) {
        background[i].GetComponent<UITexture>().mainTexture = AssetBundleManager.instance.LoadFrom<Texture>("questworldbg", "QuestBg_0" + questWorld.questMapId + "-"+ (i+1) + "_Img");
      }

      if ( mapObject.transform.FindChild(questWorld.questMapId) != null ) {
        mapObject.transform.FindChild(questWorld.questMapId).gameObject.SetActive(true);
      }
    }

    void SetCutSceneBoss () {
      cutScene.GetComponent<CutSceneAnimation>().Init(questWorld.questMapId);
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated stageNum. The filled dictionary is
    /// then shared through SharedData.
    /// </summary>
    void SetSpecialStage () {
      foreach ( StageSpecialGift gift in questWorld.specialGifts ) {
        stageSpecialGiftDic.Add(gift.stageNum, gift);
      }

      SharedData.instance.stageSpecialGiftDic = stageSpecialGiftDic;
    }

    /// <summary>
    /// Steps run in a fixed order. Specials must be in the dictionary and activeStageNum must be
    /// set before the gates are built, and the gates must exist before the profile marker, the
    /// scroll and the boss check index them.
    /// </summary>
    void ShowQuestWorldInfo () {
      SetBackground();
      SetCutSceneBoss();
      SetSpecialStage();

      ShowReward();

      // No grades means a fresh world, so stage 1 is active. The full cut scene shows only while
      // the skipCutScene pref is 0, and the pref is then set to 1, so later fresh visits only play
      // the gift animation. Any recorded grade resets the pref to 0.
      if ( questWorld.clearGrades == null || questWorld.clearGrades.Count == 0 ) {
        activeStageNum = 1;

        if ( PlayerPrefs.GetInt("skipCutScene") == 0 ) {
          PlayerPrefs.SetInt("skipCutScene", 1);
          PlayerPrefs.Save();
          cutScene.SetActive(true);
        } else {
          cutScene.GetComponent<CutSceneAnimation>().PlayGiftAnim();
        }

      } else {
        PlayerPrefs.SetInt("skipCutScene", 0);
        PlayerPrefs.Save();
        cutScene.GetComponent<CutSceneAnimation>().PlayGiftAnim();

        // With n grades the next stage is n+1. Once n reaches the stage count, the last stage
        // stays active and the world is flagged cleared. Example: 10 gates and 4 grades give 5,
        // and 10 grades give 10.
        activeStageNum = questWorld.clearGrades.Count + 1;

        if ( questWorld.clearGrades.Count >= stages.Length ) {
          activeStageNum = questWorld.clearGrades.Count;
          SharedData.instance.clearQuestWorld = true;
        }
      }

      for ( int i=0; i<stages.Length; ++i ) {
        StageGate stageGate = stages[i].GetComponent<StageGate>();

        // 집사의 손길 등급
        if ( questWorld.clearGrades != null ) {
          if ( i < questWorld.clearGrades.Count ) {
            stageGate.SetGrade(questWorld.clearGrades[i]);
          }
        }

        // 스테이지 랜더링
        int trueStageNum = i+1;
        STAGE_OPEN_TYPE stageType;
        // The active gate is CLEARED after a full clear, CLOSED while the bear still has to walk
        // there (isOpenNextStage), and OPEN otherwise. Earlier gates are CLEARED and later ones
        // CLOSED. Example: active stage 5 with isOpenNextStage gives stages 1-4 CLEARED and stage
        // 5 onward CLOSED.
        if ( trueStageNum == activeStageNum ) {
          if ( SharedData.instance.clearQuestWorld ) {
            stageType = STAGE_OPEN_TYPE.CLEARED;
          } else if ( SharedData.instance.isOpenNextStage ) {
            stageType = STAGE_OPEN_TYPE.CLOSED;
          } else {
            stageType = STAGE_OPEN_TYPE.OPEN;
          }
        } else if ( trueStageNum < activeStageNum ) {
          stageType = STAGE_OPEN_TYPE.CLEARED;
        } else {
          stageType = STAGE_OPEN_TYPE.CLOSED;
        }

        // The gate is initialised before the special gift, NPC and boss attachments below are
        // applied to it.
        stageGate.Init(stageType, trueStageNum);

        // 스페셜 선물
        // Server stage numbers carry a 10000 offset. Example: gate index 2 matches 10003, which is
        // rebased to 3 in place, so this lookup only matches on the first build of this
        // questWorld.
        StageSpecialGift gift = questWorld.specialGifts.Find(r => r.stageNum == 10000+i+1);
        if ( gift != null ) {
          gift.stageNum -= 10000;
          AttachStageSpecialGift(stageGate, gift);
        }

        // 스테이지 도착 보상
        StageReward reward = questWorld.stageArriveRewards.Find(r => r.stageNum == 10000+i+1);
        if ( reward != null ) {
          reward.stageNum -= 10000;
          AttachStageArriveReward(stageGate, reward);
        }

        // 스테이지 보스 배틀
        AttachStageBossStage(stageGate);
      }

      // The player marker is parented to the active gate under the name MyProfile, which
      // MoveBearNextStage later finds and destroys.
      GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("questworld", "MyProfile");
      GameObject obj = NGUITools.AddChild(stages[activeStageNum-1].gameObject, prefab);
      obj.name = "MyProfile";
      obj.GetComponent<MyProfileItem>().Init();

      ShowLeftTime();
      SetPosition(activeStageNum);
      HideDim();

      // The reward comment follows CheckRewardType: it is shown for a pet or any non-box reward
      // and hidden for the five box types.
      rewardComment.SetActive(CheckRewardType());


      // 보스 스테이지 체크를 하고 다음 스테이지로 넘어간다.
      if ( !SharedData.instance.bossStageFirstCleared ) {
        QuestWorldStageClreadNextStep();

      // 보스 스테이지 체크
      } else {

        // Number of the stage just played. After a full clear it is the last stage
        // itself. Example: 5 grades, not cleared, gives 5 (stage 5), and the server stage id is
        // 10005.
        int currentStage = activeStageNum-1;
        if ( SharedData.instance.clearQuestWorld ) {
          currentStage += 1;
        }

        // If the last played stage id is below the current stage's id, the boss check is skipped.
        // Example: currentStage 5 with SharedData.stage 10004 goes straight to the next step.
        if ( SharedData.instance.stage < currentStage+10000 ) {
          QuestWorldStageClreadNextStep();
          return;
        }

        // 보스 스테이지 데이터가 들어와있는 경우
        StageGate stageGate = stages[currentStage-1].GetComponent<StageGate>();

        // Boss stage keys are stage ids as strings, e.g. 10005. Touch input is disabled while the
        // boss battle plays, and its finish callback turns touch back on and only then continues
        // to the next step.
        if ( SharedData.instance.bossStages.ContainsKey((currentStage+10000).ToString()) ) {
          SceneManager.instance.DisableTouchScreen(0);

          if ( stageGate.stageBossBattle == null ) {
            stageGate.stageBossBattle = NGUITools.AddChild(stageGate.gameObject, AssetBundleManager.instance.LoadFrom<GameObject>("world", "StageBossBattle"));
          }
          stageGate.stageBossBattle.SetActive(true);
          stageGate.stageBossBattle.GetComponent<StageBossBattleGameObj>().Init(stageGate, () => {
            SceneManager.instance.EnableTouchScreen();

            QuestWorldStageClreadNextStep();
          });
        } else {
          if ( stageGate.stageBossBattle != null ) {
            stageGate.stageBossBattle.SetActive(false);
          }
          QuestWorldStageClreadNextStep();
        }
      }
    }

    /// <summary>
    /// Runs after any boss handling. It walks the bear if the next stage was opened, then shows the
    /// first-clear reward a single time, since questWorldFirstCleared is reset here. The five box
    /// types go to the box animation, a pet goes to the pet animation, and every other type goes to
    /// the item animation.
    /// </summary>
    void QuestWorldStageClreadNextStep () {

      // 다음 스테이지 준비 여부 확인
      if ( SharedData.instance != null && SharedData.instance.isOpenNextStage ) {
        MoveBearNextStage();
      }

      // 처음 클리어 켰으면 켜보자
      if ( SharedData.instance.questWorldFirstCleared ) {
        clear.SetActive(true);
        SharedData.instance.questWorldFirstCleared = false;

        RewardType  resultRewardType = SharedData.instance.questWorldClearRewardType;
        GoodsType   resultGoodsType = SharedData.instance.questWorldClearGoodsType;
        int     resultGoodsAmount = SharedData.instance.questWorldClearGoodsAmount;

        switch ( resultRewardType ) {
        case RewardType.PET:
          rewardPet.GetComponent<RewardPetAnimation>().ShowPet(questWorld.pet);
          break;

        case RewardType.MYSTERIOUS_RANDOMBOX:
        case RewardType.QWORLD_RANDOMBOX:
        case RewardType.HIDDEN_RANDOMBOX:
        case RewardType.QUEST_REWARD_BOX4:
        case RewardType.QUEST_REWARD_BOX5:
          rewardBox.GetComponent<RewardBoxAnimation>().ShowBox(resultRewardType, resultGoodsType, resultGoodsAmount, questWorld.randomGoods);
          break;

        default:
          rewardItem.GetComponent<RewardItemAnimation>().ShowItem(resultRewardType, resultGoodsType, resultGoodsAmount);
          break;
        }
      }
    }

    /// <summary>
    /// Stopping by name ends a timer that is already running, so repeated calls leave a single
    /// countdown.
    /// </summary>
    void ShowLeftTime () {
      StopCoroutine("UpdateQuestWorldTimer");
      StartCoroutine("UpdateQuestWorldTimer");
    }

    /// <summary>
    /// Shows days and hours while at least one day remains, and hours and minutes otherwise. It
    /// then counts down once a second and mirrors the value into SharedData. Example: 90061 gives 1
    /// day 1 hour, and 3700 gives 1 hour 1 minute. The loop shows 0, stores -1 and ends after the
    /// next wait.
    /// </summary>
    IEnumerator UpdateQuestWorldTimer () {
      while ( questWorld.remainSeconds > -1 ) {
        int day = questWorld.remainSeconds / 86400;
        if ( day > 0 ) {
          int hour = (questWorld.remainSeconds % 86400) / 3600;
          leftTime.text = String.Format( ScriptLocalization.Get("Text.QuestWorld.LeftTime1"), day, hour);

        } else {
          int hour = questWorld.remainSeconds / 3600;
          int min = (questWorld.remainSeconds % 3600) / 60;
          leftTime.text = String.Format( ScriptLocalization.Get("Text.QuestWorld.LeftTime2"), hour, min);
        }

        questWorld.remainSeconds--;
        SharedData.instance.questWorldRemainSeconds = questWorld.remainSeconds;

        yield return new WaitForSeconds(1);
      }
    }

    /// <summary>
    /// A gift shows only on its own gate, and only when that gate is the active one or a later one.
    /// An existing SpecialGift child is reused, otherwise one is created. In every other case any
    /// SpecialGift child is removed. Example: with active stage 3, a gift on stage 4 stays and a
    /// gift on stage 2 is removed.
    /// </summary>
    void AttachStageSpecialGift ( StageGate stageGate, StageSpecialGift gift) {
      if ( gift != null && gift.stageNum == stageGate.stageNum && activeStageNum <= gift.stageNum ) {

        Transform giftItem = stageGate.transform.FindChild("SpecialGift");
        if ( giftItem != null ) {
          giftItem.GetComponent<StageSpecialGiftItem>().ActivateSpecialGift(gift);
        } else {
          GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("questworld", "StageSpecialGift");
          GameObject obj = NGUITools.AddChild(stageGate.gameObject, prefab);
          obj.name = "SpecialGift";
          obj.GetComponent<StageSpecialGiftItem>().Init(gift, stageGate.GetOpenType());
        }
      } else {
        
        Transform giftItem = stageGate.transform.FindChild("SpecialGift");
        if ( giftItem != null ) {
          NGUITools.Destroy(giftItem.gameObject);
        }
      }
    }

    /// <summary>
    /// The arrive NPC appears only on the gate right after the active one, e.g. active stage 3 with
    /// a reward for stage 4. Each gate creates its NPC object once and afterwards only shows or
    /// hides it.
    /// </summary>
    void AttachStageArriveReward ( StageGate stageGate, StageReward stageReward) {
      if ( stageReward != null && stageReward.stageNum == stageGate.stageNum && activeStageNum+1 == stageReward.stageNum ) {

        if ( stageGate.stageNpc == null ) {
          GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "StageNpc");
          prefab.GetComponent<StageNpcGameObj>().SetNPC(stageReward.stageNum);
          stageGate.stageNpc = NGUITools.AddChild(stageGate.gameObject, prefab);
        }
        stageGate.stageNpc.SetActive(true);

      } else {
        if ( stageGate.stageNpc != null ) {
          stageGate.stageNpc.SetActive(false);
        }
      }
    }

    /// <summary>
    /// The boss marker shows when bossStages has the gate's id as a string key; e.g. stage 3 looks
    /// up 10003. The marker is created the first time it is needed, and it is hidden when the key
    /// or the whole table is missing.
    /// </summary>
    void AttachStageBossStage ( StageGate stageGate) {
      if ( SharedData.instance.bossStages != null ) {
        if ( SharedData.instance.bossStages.ContainsKey((stageGate.stageNum + 10000).ToString()) ) {
          if ( stageGate.stageBossBattle == null ) {
            stageGate.stageBossBattle = NGUITools.AddChild(stageGate.gameObject, AssetBundleManager.instance.LoadFrom<GameObject>("world", "StageBossBattle"));
          }
          stageGate.stageBossBattle.SetActive(true);
          stageGate.stageBossBattle.GetComponent<StageBossBattleGameObj>().Init(stageGate);

        } else {
          if ( stageGate.stageBossBattle != null ) {
            stageGate.stageBossBattle.SetActive(false);
          }
        }
      } else {
        if ( stageGate.stageBossBattle != null ) {
          stageGate.stageBossBattle.SetActive(false);
        }
      }
    }

    /// <summary>
    /// Walks the bear from the gate before the active stage to the active gate. Example:
    /// activeStageNum 4 moves from index 2 (stage 3) to index 3 (stage 4), and arrival sets
    /// SharedData.stage to 10004. Touch input stays off for the whole walk.
    /// </summary>
    void MoveBearNextStage () {
      charPathMgr = new CharPathMgr();

      // 터치 스크린 끄기
      SceneManager.instance.DisableTouchScreen(0);

      int endStageGateIndex = activeStageNum-1;
      StageGate endGate   = stages[endStageGateIndex].GetComponent<StageGate>();
      StageGate startGate = stages[endStageGateIndex-1].GetComponent<StageGate>();

      if ( endGate.transform.FindChild("MyProfile") != null ) {
        NGUITools.Destroy( endGate.transform.FindChild("MyProfile").gameObject );
      }

      if ( startGate.transform.FindChild("MyProfile") != null ) {
        NGUITools.Destroy( startGate.transform.FindChild("MyProfile").gameObject );
      }

      // When an arrive reward is pending, the destination gate's NPC stays visible during the
      // walk. The next gate's NPC is hidden and later passed to StageArriveLayer on arrival.
      bool stageArriveRewardReceived = SharedData.instance.stageArriveReward != null && SharedData.instance.stageArriveReward.goodsType != GoodsType.NONE;

      GameObject nextStageNpc = null;
      if ( stageArriveRewardReceived ) {

        if ( endGate.stageNpc == null ) {
          GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "StageNpc");
          prefab.GetComponent<StageNpcGameObj>().SetNPC(endGate.stageNum);
          endGate.stageNpc = NGUITools.AddChild(endGate.gameObject, prefab);
        }
        endGate.stageNpc.SetActive(true);

        // A next gate exists only when the active stage is not the last one. Its NPC is hidden
        // only if one was already created.
        if ( activeStageNum < stages.Length ) {
          StageGate nextStageGate = stages[activeStageNum].GetComponent<StageGate>();
          if ( nextStageGate != null && nextStageGate.stageNpc != null ) {
            nextStageNpc = nextStageGate.stageNpc;
            nextStageNpc.SetActive(false);
          }
        }
      }

      // Arrival resets the walk and open-next-stage flags, restores touch and records the reached
      // stage id. On the reward path it also turns isPlayNextStage into openNextStageInfoLayer
      // before StageArriveLayer opens; otherwise StageInfo_Layer opens.
      charPathMgr.OnBearArrived = () => {
        SharedData.instance.isOpenNextStage = false;

        // 터치 스크린 켜기
        SceneManager.instance.EnableTouchScreen();
        isBearMove = false;

        SharedData.instance.stage = 10000 + activeStageNum;

        if ( endGate.stageBossBattle != null && endGate.stageBossBattle.activeSelf ) {
          endGate.stageBossBattle.GetComponent<StageBossBattleGameObj>().UpdateStage();
        }

        if ( stageArriveRewardReceived ) {
          endGate.stageNpc.SetActive(false);

          if ( SharedData.instance.isPlayNextStage ) {
            SharedData.instance.isPlayNextStage = false;
            SharedData.instance.openNextStageInfoLayer = true;
          }

          SceneManager.instance.ShowLayer("StageArriveLayer", SceneManager.HidePrevLayerType.ALL, nextStageNpc);

        } else {
          SceneManager.instance.ShowLayer("StageInfo_Layer", SceneManager.HidePrevLayerType.ALL, null);
        }
      };

      charPathMgr.CreateCharMove(bear, endStageGateIndex, null, null, 0, 0, startGate, endGate );
      // isBearMove is set only after the path exists, so Update starts ticking it from the next
      // frame.
      isBearMove = true;
    }

    /// <summary>
    /// Picks the atlas sprite for the reward preview and stores 1 in questWorldReward for a pet or
    /// pet spin coupon, and 2 for the box types and any other type. Unlisted types fall back to the
    /// diamond box sprite.
    /// </summary>
    void ShowReward () {
      string spriteName = string.Empty;

      switch ( (RewardType)questWorld.rewardType ) {
      case RewardType.PET:                  // 펫
        SharedData.instance.questWorldReward = 1;

        break;

      case RewardType.MYSTERIOUS_RANDOMBOX:     // 신비로운 상자
        spriteName = "rd_box_b_01";
        SharedData.instance.questWorldReward = 2;
        break;

      case RewardType.QWORLD_RANDOMBOX:       // 퀘스트 월드전용 상자
        spriteName = "rd_box_dia_01";
        SharedData.instance.questWorldReward = 2;
        break;

      case RewardType.HIDDEN_RANDOMBOX:       // 추억의 상자
        spriteName = "rd_box_c_01";
        SharedData.instance.questWorldReward = 2;
        break;

      case RewardType.QUEST_REWARD_BOX4:
        spriteName = "rd_box_e_01";
        SharedData.instance.questWorldReward = 2;
        break;

      case RewardType.QUEST_REWARD_BOX5:
        spriteName = "rd_box_f_01";
        SharedData.instance.questWorldReward = 2;
        break;

      case RewardType.PREMIUM_PET_SPIN_COUPON:
        spriteName = "sshop_pco";
        SharedData.instance.questWorldReward = 1;
        break;

      default:                        // 다이아몬드
        spriteName = "rd_box_dia_01";
        SharedData.instance.questWorldReward = 2;
        break;
      }

      // For the pet reward the sprite is swapped for a texture at full scale.
      // Other rewards use an atlas sprite shown at 0.6 scale.
      if ( questWorld.rewardType == (int)RewardType.PET ) {
        Pet pet = PetInspector.instance.GetPetInfo(questWorld.pet);

        reward.GetComponent<UITexture>().enabled = true;
        // Destroy is deferred to the end of the frame, so the MakePixelPerfect call below still
        // finds the UISprite in the pet case.
        Destroy(reward.GetComponent<UISprite>());
        reward.GetComponent<UITexture>().mainTexture = PetInspector.instance.GetTextureMedium(pet.petString);
        reward.GetComponent<UITexture>().MakePixelPerfect();
        reward.GetComponent<UITexture>().transform.localScale = new Vector3(1, 1, 1);

      } else {
        reward.GetComponent<UISprite>().enabled = true;
        reward.GetComponent<UISprite>().atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("world", "RewardAtlas");
        reward.GetComponent<UISprite>().spriteName = spriteName;
      }

      reward.GetComponent<UISprite>().MakePixelPerfect();

      if ( questWorld.rewardType != (int)RewardType.PET ) {
        reward.transform.localScale = new Vector3(0.6f, 0.6f, 1);
      }

      // After a full clear the gift preview is hidden and the clear panel is shown. The Gift
      // object is found by a path from this object's parent.
      if ( questWorld.clearGrades != null && questWorld.clearGrades.Count >= stages.Length ) {
        transform.parent.Find("WorldMap/WorldPanel/Reward/Gift").gameObject.SetActive(false);
        clearPanel.SetActive(true);
      }
    }

    /// <summary>
    /// Returns true for a pet and for every type outside the five box types, such as the pet spin
    /// coupon or diamonds. Returns false for the boxes.
    /// </summary>
    public bool CheckRewardType () {
      switch ( (RewardType)questWorld.rewardType ) {
      case RewardType.PET:                  // 펫
        return true;

      case RewardType.MYSTERIOUS_RANDOMBOX:     // 신비로운 상자
      case RewardType.QWORLD_RANDOMBOX:       // 퀘스트 월드전용 상자
      case RewardType.HIDDEN_RANDOMBOX:       // 추억의 상자
      case RewardType.QUEST_REWARD_BOX4:
      case RewardType.QUEST_REWARD_BOX5:
        return false;

      default:                        // 다이아몬드
        return true;
      }
    }
  }
}

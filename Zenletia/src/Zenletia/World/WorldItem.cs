/*
 * Lays out one world of the map: two background textures, a row of stage gates, an optional world
 * gate, drifting clouds over worlds the user has not reached yet, and pooled final-world art. Init
 * or UpdateInfo stores the WorldInfo and may load the backgrounds. It then fills the gates either
 * at once (isInit) or spread over frames by a coroutine. Both paths run ShowLastWorld, bind stage
 * i to stageGates[i], hide the leftover gates, and then set up the world gate and the clouds, in
 * that order. Per-stage flags come from the WorldInitializer, LocalInfo and SharedData singletons,
 * and Reset returns pooled objects and clears textures so the item can show another world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenletia.Support;
using Zenletia.Model;
using Zenletia.Common;

namespace Zenletia.World {
  public class WorldItem : MonoBehaviour {
    public UITexture bgTexture1;
    public UITexture bgTexture2;

    public WorldGate gate;
    //新出的雲朵
    public GameObject cloudObj;
    /// <summary>
    /// ShowCloud pairs each entry by index with cloudPositions and cloudScales, so this array must
    /// have no more than 11 entries.
    /// </summary>
    public GameObject[] clouds;

    public GameObject stageObj;
    /// <summary>
    /// Stage i of worldInfo.stages is shown on stageGates[i], so this array must be at least as
    /// long as any world's stage list.
    /// </summary>
    public StageGate[] stageGates;

    public WorldInfo worldInfo;

    /// <summary>
    /// Pooled objects that ShowLastWorld creates on first need and keeps across updates; Reset
    /// hands them back to the pool and nulls them so they are created afresh next time.
    /// </summary>
    private GameObject lastWorld;
    private GameObject lastWorldBg;
    /// <summary>
    /// Start position of the cloud at the same index in clouds; the trailing comments do not follow
    /// the array index (index 2 holds the entry marked 4).
    /// </summary>
    Vector3[] cloudPositions = {
      new Vector3(236, -430, 0),//1
      new Vector3(-29, -393, 0),//2
      new Vector3(199, -148, 0),//4
      new Vector3(-295, -28, 0),//5
      new Vector3(200, 205, 0),//6
      new Vector3(-134, 527, 0),//7
      new Vector3(-289, 550, 0),//8
      new Vector3(-310, 174, 0),//9
      new Vector3(-306, -207, 0),//10
      new Vector3(-349, -398, 0),//11
      new Vector3(305, 516, 0),//12
    };
    /// <summary>
    /// Scale of the cloud at the same index; x and y are always equal, so clouds keep their
    /// proportions.
    /// </summary>
    Vector3[] cloudScales = {
      new Vector3(2f, 2f, 0),
      new Vector3(1.5f, 1.5f, 0),
      new Vector3(2f, 2f, 0),
      new Vector3(2f, 2f, 0),
      new Vector3(3f, 3f, 0),
      new Vector3(2f, 2f, 0),
      new Vector3(1.5f, 1.5f, 0),
      new Vector3(1f, 1f, 0),
      new Vector3(1.5f, 1.5f, 0),
      new Vector3(1.5f, 1.5f, 0),
      new Vector3(1f, 1f, 0),
    };
    public GameObject bearArea;

    /// <summary>
    /// Selects which pooled prefab CreateStageObject builds; every value has its own prefab name
    /// there.
    /// </summary>
    public enum STAGE_PREFAB_TYPE {
      FRIEND_PROFILE,
      MYPROFILE,
      STAGE_GRADE,
      STAGE_MASTER,
      STAGE_NPC,
      STAGE_BOSS_BATTLE,
      STAGE_GIFT,
      LAST_WORLD,
      LAST_WORLD_BG,
    };

    /// <summary>
    /// Fills everything synchronously and loads the backgrounds, using the shared stage data held
    /// by WorldInitializer.
    /// </summary>
    public void Init( WorldInfo worldInfo, bool directLoading ) {
      this.worldInfo  = worldInfo;
      stageObj.SetActive( true );
      UpdateInfo( worldInfo, WorldInitializer.instance.masterGiftStageNum, WorldInitializer.instance.stageSpecialGiftDic, WorldInitializer.instance.stageClearGradeDic, WorldInitializer.instance.friendsLocationDic, WorldInitializer.instance.npcStageNum, true, true, directLoading );
    }

    public void Initialize() {
      for( int i = 0; i < stageGates.Length; i++ ) {
        stageGates[i].Initialize();
      }
    }
    public void Reset() {
      SingletonGameobject<GameObjectPool>.instance.DestroyPoolObject( lastWorldBg );
      SingletonGameobject<GameObjectPool>.instance.DestroyPoolObject( lastWorld );
      lastWorldBg = null;
      lastWorld = null;
      bgTexture1.mainTexture = null;
      bgTexture2.mainTexture = null;
      for( int i = 0; i < stageGates.Length; i++ ) {
        stageGates[i].Reset();
      }
    }

    /// <summary>
    /// Reads every per-stage input from WorldInitializer.instance, so callers only choose the
    /// loading mode.
    /// </summary>
    public void UpdateInfo( WorldInfo worldInfo, bool isInit, bool isLoadBgImage, bool directLoading ) {
      UpdateInfo( worldInfo, WorldInitializer.instance.masterGiftStageNum, WorldInitializer.instance.stageSpecialGiftDic, WorldInitializer.instance.stageClearGradeDic, WorldInitializer.instance.friendsLocationDic, WorldInitializer.instance.npcStageNum, isInit, isLoadBgImage, directLoading );
    }

    /// <summary>
    /// The world is stored first because LoadBgImage and both detail paths read this.worldInfo;
    /// with isInit false the coroutine runs on this component and stops if its GameObject is
    /// deactivated.
    /// </summary>
    public void UpdateInfo( WorldInfo worldInfo, int masterGiftStageNum, Dictionary<int, StageSpecialGift> specialGiftDic, Dictionary<int, int> clearGradeDic, Dictionary<string,List<GameFriend>> friendLocationDic, int npcStageNum, bool isInit, bool isLoadBgImage, bool directLoading ) {
      this.worldInfo = worldInfo;
      if (isLoadBgImage == true) {
        LoadBgImage(directLoading);
      }
      //初回のみ直接ロード
      if ( isInit ) {
        UpdateDetailInfo( masterGiftStageNum, specialGiftDic, clearGradeDic, friendLocationDic, npcStageNum );
      } else {
        StartCoroutine( UpdateDetailInfoByCoroutine( masterGiftStageNum, specialGiftDic, clearGradeDic, friendLocationDic, npcStageNum ) );
      }
    }

    /// <summary>
    /// Both textures load synchronously; the second gets a depth offset of -1 so it sits just
    /// behind the first.
    /// </summary>
    public void LoadBgImage(bool directLoading){
      LoadBgImageDirect( bgTexture1, worldInfo.textureName1, worldInfo.position1.GetPosition() );
      LoadBgImageDirect( bgTexture2, worldInfo.textureName2, worldInfo.position2.GetPosition(), -1 );
    }

    /// <summary>
    /// Applies the same layout as LoadBgImageDirect, but in a callback once the asset arrives and
    /// without a depth offset; any queued load of the same file is removed before the new request.
    /// </summary>
    private void LoadBgImageByAsync( UITexture textureUI, string textureName, Vector3 pos ){
      AssetBundleManager.instance.RemoveAsyncLoadFile( "worldbg", textureName );
      AssetBundleManager.instance.LoadFileAsync<Texture>( "worldbg", textureName, ( Texture tex )=>{
        textureUI.mainTexture = tex;
        textureUI.MakePixelPerfect();
        textureUI.depth = -2 * worldInfo.positionOrder;
        textureUI.transform.localPosition = pos;
        textureUI.transform.localScale = new Vector3( 1.40625f, 1.40625f, 0 );
      } );
    }

    /// <summary>
    /// Depth is -2 * positionOrder + depthOder, giving each world two depth slots; e.g.
    /// positionOrder 3 gives depths -6 and -7, so a world with a higher positionOrder is drawn
    /// behind one with a lower value.
    /// </summary>
    public void LoadBgImageDirect( UITexture textureUI, string textureName, Vector3 pos, int depthOder = 0 ){
      textureUI.mainTexture = AssetBundleManager.instance.LoadFrom<Texture>( "worldbg", textureName, true );
      // Runs after mainTexture is set so the widget takes the new texture's size; position and
      // scale are applied afterwards.
      textureUI.MakePixelPerfect();
      textureUI.depth = -2 * worldInfo.positionOrder + depthOder;
      textureUI.transform.localPosition = pos;
      textureUI.transform.localScale = new Vector3( 1.40625f, 1.40625f, 0 );
    }

    public void UpdateDetailInfo( int masterGiftStageNum, Dictionary<int, StageSpecialGift> specialGiftDic, Dictionary<int, int> clearGradeDic, Dictionary<string,List<GameFriend>> friendLocationDic, int npcStageNum ) {
      // Fixed at true, so when isOpenNextStage is set the showMyProfile test reduces to
      // lastStageInWorld being true.
      bool isActiveWorld = true;

      ShowLastWorld();
      for( int i = 0; i < worldInfo.stages.Count; i++ ) {
        Stage stage     = worldInfo.stages[i];
        StageGate stageGate = stageGates[ i ];

        //初回高速化のためここで有効にする
        stageGate.gameObject.SetActive( true );
        //inactiveで作ってここでstage情報を設定する
        stageGate.Init( stage );

        var stageNumber = stageGate.stageNum;
        // The user's marker goes on the active stage unless the next stage is open and
        // lastStageInWorld is false; e.g. activeStage 12 with isOpenNextStage false shows it on
        // stage 12 whatever lastStageInWorld is.
        bool showMyProfile = LocalInfo.instance.User.activeStage == stageNumber && ( !SharedData.instance.isOpenNextStage || SharedData.instance.isOpenNextStage && LocalInfo.instance.User.lastStageInWorld == isActiveWorld );
        stageGate.ShowFriendPorfile( friendLocationDic, false );
        stageGate.ShowClearedGrade( clearGradeDic );
        stageGate.ShowMyProfile( showMyProfile );
        stageGate.ShowSpecialGift( specialGiftDic, worldInfo.num );
        // The master gift shows only on the stage numbered masterGiftStageNum; the second argument
        // tells the gate whether this is the user's active world.
        stageGate.ShowMasterGift( stageNumber == masterGiftStageNum, worldInfo.num == LocalInfo.instance.User.activeWorld );
        stageGate.ShowNpc( stageNumber == npcStageNum);
        stageGate.ShowBossBattleStage( SharedData.instance.bossStages != null && SharedData.instance.bossStages.ContainsKey( stageNumber.ToString() ) );
      }
      // Gates past the stage list are hidden and given stageNum -999, so they do not keep the
      // number from an earlier world.
      for( int i = worldInfo.stages.Count; i < stageGates.Length; i++ ) {
        stageGates[ i ].stageNum = -999;
        stageGates[ i ].gameObject.SetActive( false );
      }
      // The gate is hidden when WorldInfo reports none, so a reused item does not keep a previous
      // world's gate.
      if( worldInfo.HasGate() ) {
        gate.gameObject.SetActive( true );
        gate.Init( worldInfo );
      } else {
        gate.gameObject.SetActive( false );
      }
      ShowCloud();
    }

    public IEnumerator UpdateDetailInfoByCoroutine( int masterGiftStageNum, Dictionary<int, StageSpecialGift> specialGiftDic, Dictionary<int, int> clearGradeDic, Dictionary<string,List<GameFriend>> friendLocationDic, int npcStageNum ) {
      bool isActiveWorld = true;

      ShowLastWorld();
      // A frame passes between building the final-world objects and filling the gates.
      yield return new WaitForEndOfFrame();

      int drawCount = 0;
      for( int i = 0; i < worldInfo.stages.Count; i++ ) {
        Stage stage     = worldInfo.stages[ i ];
        StageGate stageGate = stageGates[ i ];

        //初回高速化のためここで有効にする
        stageGate.gameObject.SetActive( true );
        //inactiveで作ってここでstage情報を設定する
        stageGate.Init( stage );

        var stageNumber = stageGate.stageNum;
        bool showMyProfile = LocalInfo.instance.User.activeStage == stageNumber && ( !SharedData.instance.isOpenNextStage || SharedData.instance.isOpenNextStage && LocalInfo.instance.User.lastStageInWorld == isActiveWorld );
        stageGate.ShowFriendPorfile( friendLocationDic, false );
        stageGate.ShowClearedGrade( clearGradeDic );
        stageGate.ShowMyProfile( showMyProfile );
        stageGate.ShowSpecialGift( specialGiftDic, worldInfo.num );
        stageGate.ShowMasterGift( stageNumber == masterGiftStageNum, worldInfo.num == LocalInfo.instance.User.activeWorld );
        stageGate.ShowNpc( stageNumber == npcStageNum);
        stageGate.ShowBossBattleStage( SharedData.instance.bossStages != null && SharedData.instance.bossStages.ContainsKey( stageNumber.ToString() ) );

        // Yields after every fourth stage: drawCount reaches 3 after four stages, 3 > 2 yields and
        // resets it, so ten stages take two waits inside the loop.
        if( drawCount > 2 ) {
          yield return new WaitForEndOfFrame();
          drawCount = 0;
        } else {
          drawCount++;
        }
      }

      // The leftover-gate cleanup, world gate and clouds each get their own frame, in the same
      // order as UpdateDetailInfo.
      yield return new WaitForEndOfFrame();
      for( int i = worldInfo.stages.Count; i < stageGates.Length; i++ ) {
        stageGates[ i ].stageNum = -999;
        stageGates[ i ].gameObject.SetActive( false );
      }

      yield return new WaitForEndOfFrame();
      if( worldInfo.HasGate() ) {
        gate.gameObject.SetActive( true );
        gate.Init( worldInfo );
      } else {
        gate.gameObject.SetActive( false );
      }

      yield return new WaitForEndOfFrame();
      ShowCloud();
    }
    /// <summary>
    /// The background is built once and kept; it is shown for the last world and hidden when this
    /// item shows any other world.
    /// </summary>
    private void ShowLastWorld() {
      //ラスボス背景画像だけはいつでも表示する
      if( worldInfo.IsLastWorld() ) {
        if( lastWorldBg == null ) {
          lastWorldBg = CreateStageObject( STAGE_PREFAB_TYPE.LAST_WORLD_BG, this.transform );
          lastWorldBg.transform.localPosition = new Vector3( 0, 1262, 0 );
          lastWorldBg.transform.localScale = new Vector3( 1.40625f, 1.40625f, 1 );
          var worldBg = lastWorldBg.GetComponent<UITexture>();
          // The texture name uses worldInfo.num + 1, e.g. world 5 loads WorldBg_6-1_Img; depth
          // -500 is below both world backgrounds while positionOrder stays under 250.
          worldBg.mainTexture = AssetBundleManager.instance.LoadFrom<Texture>( "worldbg", string.Format( "WorldBg_{0}-1_Img", worldInfo.num + 1 ), true );
          worldBg.depth = -500;
        }
        lastWorldBg.SetActive( true );
      } else {
        if( lastWorldBg != null ) {
          lastWorldBg.SetActive( false );
        }
      }
      //ラスボスゲート
      if( worldInfo.IsLastWorld() && worldInfo.HasGate() && LocalInfo.instance.User.activeWorld == worldInfo.num ) {
        if( lastWorld == null ) {
          lastWorld = CreateStageObject( STAGE_PREFAB_TYPE.LAST_WORLD, this.transform );
          lastWorld.transform.FindChild( "LastStage/Button" ).GetComponent<UIButtonMessage>().target = WorldInitializer.instance.gameObject;
        }
        // Placed 395 above the gate, e.g. gatePosition.y 1000 gives y 1395; lastWorldBg is
        // non-null here because IsLastWorld has already run the creation block above.
        lastWorld.transform.localPosition = new Vector3( 0, (float)(worldInfo.gatePosition.y + 395), 0 );
        lastWorld.SetActive( true );
        lastWorldBg.transform.localPosition = new Vector3( 0, 1262, 0 );
        lastWorldBg.transform.localScale = new Vector3( 1.40625f, 1.40625f, 1 );
      } else {
        if( lastWorld != null ) {
          lastWorld.SetActive( false );
        }
      }
    }
    /// <summary>
    /// Clouds appear only over worlds past the user's activeWorld; each cloud is reset to its table
    /// position and scale, then tweened 200 units either side, e.g. x 236 moves from 36 to 436.
    /// </summary>
    private void ShowCloud () {
      if( LocalInfo.instance.User.activeWorld < worldInfo.num ) {
        cloudObj.SetActive( true );
        // Next(8, 15) returns a whole number from 8 to 14, so each cloud gets its own random
        // duration.
        var random = new System.Random();
        for( int i = 0; i < clouds.Length; i++ ) {
          if( i == 2 ) { continue; }//--空出來給圖片位置的 

          var cloud = clouds[i].transform;
          cloud.localPosition = cloudPositions[i];
          cloud.localScale = cloudScales[i];
          cloud.gameObject.SetActive( true );
          var tweenPosition = cloud.GetComponent<TweenPosition>();

          tweenPosition.duration = random.Next( 8, 15 );
          tweenPosition.from = new Vector3( cloud.localPosition.x - 200, cloud.localPosition.y, 0 );
          tweenPosition.to = new Vector3( cloud.localPosition.x + 200, cloud.localPosition.y, 0 );
          tweenPosition.PlayForward();
        }

      } else {
        cloudObj.SetActive( false );
      }
    }

    /// <summary>
    /// Refreshes the friend profiles on every gate, including hidden ones, and waits one frame
    /// after each.
    /// </summary>
    public IEnumerator LoadFriendProfileImage( Dictionary<string,List<GameFriend>> friendLocationDic ) {
      for( int i = 0; i < stageGates.Length; i++ ) {
        stageGates[i].ShowFriendPorfile( friendLocationDic, false );
        yield return new WaitForEndOfFrame();
      }
    }


    /// <summary>
    /// Every enum value has a case, so a declared type never reaches the pool with an empty
    /// fileName.
    /// </summary>
    public static GameObject CreateStageObject( STAGE_PREFAB_TYPE type, Transform parentTm ){
      string fileName = string.Empty;
      switch( type ){
        case STAGE_PREFAB_TYPE.FRIEND_PROFILE: fileName = "FriendProfile"; break;
        case STAGE_PREFAB_TYPE.MYPROFILE:      fileName = "MyProfile";     break;
        case STAGE_PREFAB_TYPE.STAGE_GIFT:     fileName = "StageSpecialGift";     break;
        case STAGE_PREFAB_TYPE.STAGE_GRADE:    fileName = "StageGrade";    break;
        case STAGE_PREFAB_TYPE.STAGE_MASTER:   fileName = "StageMaster";   break;
        case STAGE_PREFAB_TYPE.STAGE_NPC:      fileName = "StageNpc";      break;
        case STAGE_PREFAB_TYPE.STAGE_BOSS_BATTLE:fileName = "StageBossBattle";break;
        case STAGE_PREFAB_TYPE.LAST_WORLD:     fileName = "LastWorld";     break;
       	case STAGE_PREFAB_TYPE.LAST_WORLD_BG:  fileName = "LastWorldBg";  break;
      }
      return SingletonGameobject<GameObjectPool>.instance.CreatePoolObject( "world", fileName, parentTm, true );
    }

    /// <summary>
    /// Sorts by descending positionOrder: an item of order 3 compared with one of order 1 returns
    /// -1, so it comes first.
    /// </summary>
    public static int Order( WorldItem item1,WorldItem item2 ) {
      if( item1.worldInfo.positionOrder > item2.worldInfo.positionOrder ) {
        return -1;
      } else if( item1.worldInfo.positionOrder == item2.worldInfo.positionOrder ) {
        return 0;
      }
      return 1;
    }
    /// <summary>
    /// Waits for the gate's open coroutine, then marks the last stage's gate as cleared; the world
    /// must have at least one stage, or the index Count - 1 is -1.
    /// </summary>
    public IEnumerator OpenGate() {
      yield return StartCoroutine( gate.ChangeGateMode( GATE_MODE.OPEN, gate.gameObject ) );
      stageGates[ worldInfo.stages.Count - 1 ].Init( STAGE_OPEN_TYPE.CLEARED, worldInfo.stages[ worldInfo.stages.Count - 1 ].num );
    }
    
    public IEnumerator EnableGate() {
      yield return StartCoroutine( gate.ChangeGateMode( GATE_MODE.LOCK_ENABLE, gate.gameObject ) );
    }

    /// <summary>
    /// Hides only the cloud container; ShowCloud turns it back on for worlds still ahead of the
    /// user.
    /// </summary>
    public void HideCloud() {
      cloudObj.SetActive( false );
    }

  }
}

using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// Builds the world map of the World scene. The areas come from the world list, the data file
    /// "WorldList" of the "data" bundle (a JSON array of WorldInfo); each becomes a WorldItem, made
    /// from the prefab "WorldItem" of the "world" bundle under map. What stands on the map comes
    /// from the server's world state (ApiRequest.World), asked for once the list is read.
    /// </summary>
    public class WorldInitializer : MonoBehaviour
    {
        /// <summary>
        /// Null outside the World scene.
        /// </summary>
        public static WorldInitializer instance;

        public GameObject map;
        public Menu menu;

        /// <summary>
        /// The stage the master stands on (the first of the server's masterLocations); 0 for none.
        /// </summary>
        public int masterGiftStageNum;

        /// <summary>
        /// The stage after the player's active stage when it holds an arrival reward; 0 for none.
        /// </summary>
        public int npcStageNum;

        public Dictionary<int, StageSpecialGift> stageSpecialGiftDic = new Dictionary<int, StageSpecialGift>();

        /// <summary>
        /// The grade of each cleared stage.
        /// </summary>
        public Dictionary<int, int> stageClearGradeDic = new Dictionary<int, int>();

        /// <summary>
        /// The friends standing on each stage, keyed by the stage number as text.
        /// </summary>
        public Dictionary<string, List<GameFriend>> friendsLocationDic = new Dictionary<string, List<GameFriend>>();

        private List<WorldInfo> worldInfos = new List<WorldInfo>();
        private List<WorldItem> worldItems = new List<WorldItem>();

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void Start()
        {
            SharedData.instance.beforeWorldSceneName = "World";
            LoadWorldList();
            RequestWorld();
        }

        /// <summary>
        /// Reads the world list; its highest stage is the last stage of the game.
        /// </summary>
        private void LoadWorldList()
        {
            TextAsset worldList = AssetBundleManager.instance.LoadFrom<TextAsset>("data", "WorldList");
            worldInfos = JsonMapper.ToObject<List<WorldInfo>>(worldList.text);

            int lastStageNum = 0;
            foreach (WorldInfo worldInfo in worldInfos)
            {
                foreach (Stage stage in worldInfo.stages)
                {
                    lastStageNum = Mathf.Max(lastStageNum, stage.num);
                }
            }
            SharedData.instance.lastStageNum = lastStageNum;
        }

        /// <summary>
        /// Asks for the world state as the scene's resume does, then builds the map. An error
        /// returns to Intro without its animation.
        /// </summary>
        private void RequestWorld()
        {
            Hashtable param = new Hashtable();
            param.Add("petHash", PetInspector.instance.petHash);
            param.Add("costumeHash", CostumeInspector.instance.costumeHash);

            ApiRequest.World(param).Call((Result result) =>
            {
                SetWorldState(result);
                menu.SetPosition(result);
                CreateWorldItems();
                ShowClearResult();
            }, (ApiErrorType errorType) =>
            {
                SharedData.instance.skipIntroAnimation = true;
                SceneManager.instance.GoToScene("Intro", null);
            });
        }

        private void SetWorldState(Result result)
        {
            SharedData.instance.bossStages = result.bossStages;
            SharedData.instance.rewardExistWorlds = result.rewardExistWorlds;

            friendsLocationDic = result.friendsLocations ?? new Dictionary<string, List<GameFriend>>();

            stageSpecialGiftDic = new Dictionary<int, StageSpecialGift>();
            if (result.stageSpecialGifts != null)
            {
                foreach (StageSpecialGift gift in result.stageSpecialGifts)
                {
                    stageSpecialGiftDic[gift.stageNum] = gift;
                }
            }
            SharedData.instance.stageSpecialGiftDic = stageSpecialGiftDic;

            // clearGrades[i] is the grade of stage i + 1; 0 means not cleared.
            stageClearGradeDic = new Dictionary<int, int>();
            if (result.clearGrades != null)
            {
                for (int i = 0; i < result.clearGrades.Count; i++)
                {
                    if (result.clearGrades[i] > 0)
                    {
                        stageClearGradeDic[i + 1] = result.clearGrades[i];
                    }
                }
            }

            masterGiftStageNum = (result.masterLocations != null && result.masterLocations.Count > 0) ? result.masterLocations[0] : 0;

            int nextStage = LocalInfo.instance.User.activeStage + 1;
            npcStageNum = (result.stageArriveRewards != null && result.stageArriveRewards.Exists(reward => reward.stageNum == nextStage)) ? nextStage : 0;
        }

        private void CreateWorldItems()
        {
            GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "WorldItem");
            foreach (WorldInfo worldInfo in worldInfos)
            {
                WorldItem worldItem = NGUITools.AddChild(map, prefab).GetComponent<WorldItem>();
                worldItem.Initialize();
                worldItem.Init(worldInfo, true);
                worldItems.Add(worldItem);
            }
        }

        /// <summary>
        /// Back from a clear (ResultManager): the gate it made openable lights up, and a reward for
        /// arriving at the next stage shows over the map, as on the quest map
        /// (QuestWorldManager.MoveBearNextStage), followed by that stage's info when the player
        /// chose to play on.
        /// </summary>
        private void ShowClearResult()
        {
            if (SharedData.instance.isOpenGate)
            {
                SharedData.instance.isOpenGate = false;
                StartCoroutine(FindWorldItemWithGate(LocalInfo.instance.User.activeWorld).EnableGate());
            }
            if (SharedData.instance.stageArriveReward != null && SharedData.instance.stageArriveReward.goodsType != GoodsType.NONE)
            {
                SharedData.instance.stage = LocalInfo.instance.User.activeStage;
                SharedData.instance.openNextStageInfoLayer = SharedData.instance.isPlayNextStage;
                SharedData.instance.isPlayNextStage = false;
                SceneManager.instance.ShowLayer("StageArriveLayer", SceneManager.HidePrevLayerType.ALL);
            }
        }

        /// <summary>
        /// Each world's progress for the world picker (Menu): the grades of its cleared stages
        /// added up, and the friends standing on its stages.
        /// </summary>
        public List<WorldNavigateInfo> GetWorldNavigateInfos()
        {
            List<WorldNavigateInfo> infos = new List<WorldNavigateInfo>();
            foreach (WorldInfo worldInfo in worldInfos)
            {
                WorldNavigateInfo info = new WorldNavigateInfo { worldNum = worldInfo.num, gameFriends = new List<GameFriend>() };
                foreach (Stage stage in worldInfo.stages)
                {
                    int grade;
                    List<GameFriend> friends;
                    if (stageClearGradeDic.TryGetValue(stage.num, out grade))
                    {
                        info.gatheredStars += grade;
                    }
                    if (friendsLocationDic.TryGetValue(stage.num.ToString(), out friends))
                    {
                        info.gameFriends.AddRange(friends);
                    }
                }
                infos.Add(info);
            }
            return infos;
        }

        /// <summary>
        /// The area holding the stage; null when no area does.
        /// </summary>
        public WorldInfo FindWorldInfo(int stageNum)
        {
            foreach (WorldInfo worldInfo in worldInfos)
            {
                if (worldInfo.IsExistStageNum(stageNum))
                {
                    return worldInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// The map area of that world with the gate; null when it is not on the map.
        /// </summary>
        public WorldItem FindWorldItemWithGate(int worldNum)
        {
            foreach (WorldItem worldItem in worldItems)
            {
                if (worldItem.worldInfo.num == worldNum && worldItem.worldInfo.HasGate())
                {
                    return worldItem;
                }
            }
            return null;
        }

        /// <summary>
        /// The type (look) of the world holding the stage; 1 when no area holds it.
        /// </summary>
        public int FindWolrdType(int stageNum)
        {
            WorldInfo worldInfo = FindWorldInfo(stageNum);
            return worldInfo != null ? worldInfo.worldType : 1;
        }

        /// <summary>
        /// Plays the opening of that world's gate on the map.
        /// </summary>
        public void GateOpen(int world)
        {
            WorldItem worldItem = FindWorldItemWithGate(world);
            StartCoroutine(worldItem.OpenGate());
        }

        /// <summary>
        /// The last world's button (LastStage/Button of the area's LastWorld) opens its screen.
        /// </summary>
        private void OnClickLastWorld()
        {
            SceneManager.instance.ShowLayer("LastWorldLayer", SceneManager.HidePrevLayerType.NONE);
        }
    }
}

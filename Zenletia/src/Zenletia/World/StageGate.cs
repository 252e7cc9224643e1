using System.Collections.Generic;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// One stage slot of the world or quest world map. It shows the stage open, cleared or closed,
    /// and the markers standing on it (friends, the player, grade stars, special gift, master, NPC,
    /// boss castle); a marker is made from the "world" bundle (WorldItem.CreateStageObject) the
    /// first time it shows and is then only shown or hidden.
    /// </summary>
    public class StageGate : MonoBehaviour
    {
        public GameObject openObject;
        public GameObject clearedObject;
        public GameObject closedObject;
        public UILabel stageNumLabel;

        /// <summary>
        /// -999 while the slot holds no stage.
        /// </summary>
        public int stageNum { get; set; }

        public GameObject stageBossBattle { get; set; }
        public GameObject stageNpc { get; set; }
        public GameObject grades { get; set; }

        private GameObject friendProfile;
        private GameObject myProfile;
        private GameObject specialGift;
        private GameObject stageMaster;

        private STAGE_OPEN_TYPE openType = STAGE_OPEN_TYPE.CLOSED;

        /// <summary>
        /// Empties the slot: no stage, no marker shown.
        /// </summary>
        public void Initialize()
        {
            stageNum = -999;
            foreach (GameObject marker in Markers())
            {
                HideMarker(marker);
            }
        }

        /// <summary>
        /// Gives the markers back to the pool, so the slot can hold another area's stage.
        /// </summary>
        public void Reset()
        {
            GameObjectPool pool = SingletonGameobject<GameObjectPool>.instance;
            foreach (GameObject marker in Markers())
            {
                if (marker != null)
                {
                    pool.DestroyPoolObject(marker);
                }
            }
            friendProfile = null;
            myProfile = null;
            grades = null;
            specialGift = null;
            stageMaster = null;
            stageNpc = null;
            stageBossBattle = null;
        }

        /// <summary>
        /// Places the slot at the stage's position. Stages before the player's active stage are
        /// cleared, the active stage is open, later ones are closed.
        /// </summary>
        public void Init(Stage stage)
        {
            transform.localPosition = stage.position.GetPosition();

            int activeStage = LocalInfo.instance.User.activeStage;
            STAGE_OPEN_TYPE type = STAGE_OPEN_TYPE.CLOSED;
            if (stage.num < activeStage)
            {
                type = STAGE_OPEN_TYPE.CLEARED;
            }
            else if (stage.num == activeStage)
            {
                type = STAGE_OPEN_TYPE.OPEN;
            }
            Init(type, stage.num);
        }

        public void Init(STAGE_OPEN_TYPE type, int stageNum)
        {
            this.stageNum = stageNum;
            openType = type;

            openObject.SetActive(type == STAGE_OPEN_TYPE.OPEN);
            clearedObject.SetActive(type == STAGE_OPEN_TYPE.CLEARED);
            closedObject.SetActive(type == STAGE_OPEN_TYPE.CLOSED);
            if (stageNumLabel != null)
            {
                stageNumLabel.text = stageNum.ToString();
            }
        }

        public STAGE_OPEN_TYPE GetOpenType()
        {
            return openType;
        }

        /// <summary>
        /// A tap on the slot (the world map's button message): an open or cleared stage shows its
        /// info, as a challenge stage's row does (GridItemForChallengeWorld.Challenge). A quest
        /// world slot holds the gate number, its stage is 10000 + gate (QuestWorldManager).
        /// </summary>
        private void OnClickStage()
        {
            if (openType != STAGE_OPEN_TYPE.CLOSED)
            {
                SharedData.instance.stage = ZenleTiaUtils.IsQuestWorld() ? 10000 + stageNum : stageNum;
                SceneManager.instance.ShowLayer("StageInfo_Layer", SceneManager.HidePrevLayerType.NONE);
            }
        }

        /// <summary>
        /// Lights the first grade stars (the children of the grade marker) and darkens the rest.
        /// </summary>
        public void SetGrade(int grade)
        {
            if (grades == null)
            {
                grades = WorldItem.CreateStageObject(WorldItem.STAGE_PREFAB_TYPE.STAGE_GRADE, transform);
            }
            for (int i = 0; i < grades.transform.childCount; i++)
            {
                grades.transform.GetChild(i).gameObject.SetActive(i < grade);
            }
        }

        /// <summary>
        /// Shows the photo of the first friend the list places on this stage (keyed by the stage
        /// number); hide leaves it hidden.
        /// </summary>
        public void ShowFriendPorfile(Dictionary<string, List<GameFriend>> friendLocationDic, bool hide)
        {
            List<GameFriend> friends;
            if (!hide && friendLocationDic != null && friendLocationDic.TryGetValue(stageNum.ToString(), out friends) && friends.Count > 0)
            {
                friendProfile = ShowMarker(friendProfile, WorldItem.STAGE_PREFAB_TYPE.FRIEND_PROFILE);
                ProfilePhotoManager.instance.LoadPhoto(friends[0].pictureUrl, friendProfile.GetComponentInChildren<UITexture>());
            }
            else
            {
                HideMarker(friendProfile);
            }
        }

        public void ShowMyProfile(bool show)
        {
            if (show)
            {
                myProfile = ShowMarker(myProfile, WorldItem.STAGE_PREFAB_TYPE.MYPROFILE);
                ProfilePhotoManager.instance.LoadPhoto(LocalInfo.instance.User.pictureUrl, myProfile.GetComponentInChildren<UITexture>());
            }
            else
            {
                HideMarker(myProfile);
            }
        }

        /// <summary>
        /// Shows the grade stars when the stage has a grade.
        /// </summary>
        public void ShowClearedGrade(Dictionary<int, int> clearGradeDic)
        {
            int grade;
            if (clearGradeDic != null && clearGradeDic.TryGetValue(stageNum, out grade))
            {
                grades = ShowMarker(grades, WorldItem.STAGE_PREFAB_TYPE.STAGE_GRADE);
                SetGrade(grade);
            }
            else
            {
                HideMarker(grades);
            }
        }

        /// <summary>
        /// Shows the gift marker while the stage has a special gift and is not passed yet. The
        /// marker does not depend on the area's world number.
        /// </summary>
        public void ShowSpecialGift(Dictionary<int, StageSpecialGift> specialGiftDic, int worldNum)
        {
            if (specialGiftDic != null && specialGiftDic.ContainsKey(stageNum) && LocalInfo.instance.User.activeStage <= stageNum)
            {
                specialGift = ShowMarker(specialGift, WorldItem.STAGE_PREFAB_TYPE.STAGE_GIFT);
            }
            else
            {
                HideMarker(specialGift);
            }
        }

        /// <summary>
        /// The master stands on its stage only in the player's active world.
        /// </summary>
        public void ShowMasterGift(bool isMasterStage, bool isActiveWorld)
        {
            if (isMasterStage && isActiveWorld)
            {
                bool isNew = stageMaster == null;
                stageMaster = ShowMarker(stageMaster, WorldItem.STAGE_PREFAB_TYPE.STAGE_MASTER);
                if (isNew)
                {
                    stageMaster.GetComponent<StageMasterGiftGameObj>().SetMaster(stageNum);
                }
            }
            else
            {
                HideMarker(stageMaster);
            }
        }

        public void ShowNpc(bool show)
        {
            if (show)
            {
                bool isNew = stageNpc == null;
                stageNpc = ShowMarker(stageNpc, WorldItem.STAGE_PREFAB_TYPE.STAGE_NPC);
                if (isNew)
                {
                    // Before the NPC's Start, which dresses it for this stage's world.
                    stageNpc.GetComponent<StageNpcGameObj>().SetNPC(stageNum);
                }
            }
            else
            {
                HideMarker(stageNpc);
            }
        }

        public void ShowBossBattleStage(bool show)
        {
            if (show)
            {
                stageBossBattle = ShowMarker(stageBossBattle, WorldItem.STAGE_PREFAB_TYPE.STAGE_BOSS_BATTLE);
                stageBossBattle.GetComponent<StageBossBattleGameObj>().Init(this);
            }
            else
            {
                HideMarker(stageBossBattle);
            }
        }

        private GameObject ShowMarker(GameObject marker, WorldItem.STAGE_PREFAB_TYPE type)
        {
            if (marker == null)
            {
                marker = WorldItem.CreateStageObject(type, transform);
            }
            marker.SetActive(true);
            return marker;
        }

        private void HideMarker(GameObject marker)
        {
            if (marker != null)
            {
                marker.SetActive(false);
            }
        }

        private GameObject[] Markers()
        {
            return new GameObject[] { friendProfile, myProfile, grades, specialGift, stageMaster, stageNpc, stageBossBattle };
        }
    }
}

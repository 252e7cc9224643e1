/*
 * Shows the information panel for one stage before play: its number, stars earned, time limit,
 * clear condition or special reward, minimap or boss art, and either the world's best score and
 * friend rankings or a quest or challenge countdown. Initialize picks the roof and stage type and,
 * on the first call only, asks the server for the stage through GetStageInfo. The Show coroutine
 * waits until that server reply has filled stageInfo, then fills the panel through ShowStageInfo.
 * The swap button switches the rankings between the friends view and the player's own fourth row
 * by changing which method it calls. Close either reopens the last-world layer or hides this layer
 * and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Zenletia.Support;
using UnityEngine.SceneManagement;

namespace Zenletia.World
{
    public class StageInfoLayer : LayerManager
    {
        /// <summary>
        /// Only NORMAL, SPECIAL and CHALLENGE are ever assigned, in Initialize; ShowStageInfo only
        /// checks for SPECIAL, and quest stages are detected separately through IsQuestWorld.
        /// </summary>
        enum StageType
        {
            NORMAL,
            QUEST,
            SPECIAL,
            CHALLENGE,
            BONUS,
        }

        /// <summary>
        /// Taken from SharedData.instance.stage on the first Initialize. It is the raw number:
        /// challenge-world stages are shown minus 20000 and quest stages minus 10000, while lookups
        /// in bossStages and the gift dictionary use this raw value.
        /// </summary>
        private int currentStage;

        public GameObject child;
        public UITexture minimapTexture;
        public UISprite normalRoof;
        public UISprite specialStageRoof;
        public UISprite challengeWorldRoof;
        /// <summary>
        /// Found by path in GetRefObject rather than set in the Inspector, like miniMap and
        /// bossStage below.
        /// </summary>
        private GameObject bossStageRoof;
        public UILabel stageNum;
        /// <summary>
        /// The first clearGrade entries are switched on, so a grade of 3 needs at least three stars
        /// in this array.
        /// </summary>
        public GameObject[] star;
        public UILabel targetTime;
        public GameObject condition;
        public GameObject reward;
        public GameObject bottomRanking;
        public GameObject bottomQuest;
        public GameObject bottomChallenge;
        
        public GameObject worldBestExist;
        public GameObject worldBestNotExist;
        public GameObject worldBestFriendDefaultPic;
        public GameObject worldBestNotFriendDefaultPic;
        public GameObject worldBestPic;
        public UILabel worldBestDisplayName;
        public UILabel worldBestScore;

        public GameObject rankingExist;
        public GameObject rankingNotExist;
        /// <summary>
        /// Rows 0 to 2 hold the top three friend entries; row 3 holds a fourth entry, which is seen
        /// only after the swap tween slides the list.
        /// </summary>
        public GameObject[] ranks;

        public GameObject swap;
        public UILabel swapText;
        public UIButtonMessage swapButtonMessage;
        /// <summary>
        /// Hidden while a swap tween runs and shown again when the tween finishes.
        /// </summary>
        public GameObject[] bars;

        /// <summary>
        /// Placeholder backgrounds for ranking rows that have no entry, indexed like the first
        /// three ranks.
        /// </summary>
        public GameObject[] backGroundBg;

        public TweenPosition rankingsTweenPosition;

        public GameObject treasureEvent;

        public UILabel leftChallengeWorldTime;

        private GameObject miniMap;
        private GameObject bossStage;

        /// <summary>
        /// Stays null until the success callback of GetStageInfo assigns it; Show polls for it, and
        /// the ranking and profile methods read it without a null check.
        /// </summary>
        private Model.StageStatus stageInfo;

        /// <summary>
        /// Set at the end of ShowStageInfo. Once it is true, later Initialize calls skip the server
        /// request and reuse currentStage and stageInfo.
        /// </summary>
        private bool initComplete = false;
        /// <summary>
        /// Makes ShowMyRank fill row 3 from the data only on its first call.
        /// </summary>
        private bool isInitMyRank = false;

        /// <summary>
        /// These three come from Initialize's parameters and are only used by Close to reopen
        /// LastWorldLayer with the same cleared-stage map and grade.
        /// </summary>
        private bool isCalledLastWorldLayer;
        private Dictionary<int, int> stageClearedDic;
        private int maxGrade;

        private StageType stageStatus;
        private Model.StageSpecialGift specialGift;
        private bool isRepositionMap = false;

        private Dictionary<string, List<Model.Product>> productsMap;
        private List<Model.Product> products;

        private Color myRankColor = new Color(1f, 1f, 1f);
        private Color myRankBorderColor = new Color(0.7529412f, 0.28235295f, 0f);
        private Color defaultColor = new Color(0.4745098f, 0.30980393f, 0.10980392f);

        /// <summary>
        /// Indexed by row position, so row 0 always gets "st" and row 3 always gets "th", whatever
        /// the rank number is.
        /// </summary>
        private string[] rankPostFix = new string[] { "st", "nd", "rd", "th" };

        /// <summary>
        /// The paths are relative to this layer's transform. A renamed child in the prefab makes
        /// Find return null, and the .gameObject access then throws.
        /// </summary>
        protected override void GetRefObject()
        {
            var trans = this.transform;

            bossStageRoof = trans.Find("Child/Top/Stage/Frame/Top/BossStageRoof").gameObject;
            miniMap = trans.Find("Child/Top/Stage/Map").gameObject;
            bossStage = trans.Find("Child/Top/Stage/BossStage").gameObject;
        }

        /// <summary>
        /// All three start hidden; Show later turns on the boss pair or the minimap, depending on
        /// whether the stage is a boss stage.
        /// </summary>
        protected override void SetActiveStatus()
        {
            bossStageRoof.SetActive(false);
            miniMap.SetActive(false);
            bossStage.SetActive(false);
        }

        protected override Vector3 GetInitPosition()
        {
            return new Vector3(0, 445, 0);
        }

        /// <summary>
        /// Both a first open and a reopen (for example after returning from the last-world layer)
        /// come through here; only the first one fetches stage data.
        /// </summary>
        public override void Initialize(params object[] param)
        {
            base.Initialize(param);

            // The caller-state fields are replaced only when exactly three values arrive, in the
            // order bool, Dictionary<int,int>, int. Any other count keeps the values already
            // stored, and a wrong type throws an InvalidCastException.
            if (null != param && (3 == param.Length))
            {
                isCalledLastWorldLayer = (bool)param[0];
                stageClearedDic = (Dictionary<int, int>)param[1];
                maxGrade = (int)param[2];
            }

            // The request is asynchronous, so stageInfo is still null when this method returns;
            // Show waits for it.
            if (!initComplete)
            {
                this.currentStage = SharedData.instance.stage;

                GetStageInfo();
            }

            treasureEvent.SetActive(false);
            // The treasure banner is hidden first and shown again only for the three treasure
            // event types, with the icon picked by event type: GOLD, SILVER, or the remaining one,
            // EXPOSE.
            if (null != SharedData.instance.treasureEvent)
            {
                if ((Model.EventType.TREASURE_BOX_EXPOSE == SharedData.instance.treasureEvent.eventType) ||
                    (Model.EventType.TREASURE_BOX_GOLD == SharedData.instance.treasureEvent.eventType) ||
                    (Model.EventType.TREASURE_BOX_SILVER == SharedData.instance.treasureEvent.eventType))
                {
                    treasureEvent.SetActive(true);
                    if (Model.EventType.TREASURE_BOX_GOLD == SharedData.instance.treasureEvent.eventType)
                    {
                        treasureEvent.transform.Find("RateUp/Icon").GetComponent<UISprite>().spriteName = "treasure_rateup_1";
                    }
                    else if (Model.EventType.TREASURE_BOX_SILVER == SharedData.instance.treasureEvent.eventType)
                    {
                        treasureEvent.transform.Find("RateUp/Icon").GetComponent<UISprite>().spriteName = "treasure_rateup_2";
                    }
                    else
                    {
                        treasureEvent.transform.Find("RateUp/Icon").GetComponent<UISprite>().spriteName = "sblock19";
                    }
                }
            }

            // Priority is challenge world, then a stage with an entry in the special gift
            // dictionary, then normal. Show may later replace any of these roofs with the boss
            // roof.
            if (ZenleTiaUtils.IsChallengeWorld())
            {
                challengeWorldRoof.gameObject.SetActive(true);
                stageStatus = StageType.CHALLENGE;
            }
            else if (null != SharedData.instance.stageSpecialGiftDic && SharedData.instance.stageSpecialGiftDic.ContainsKey(currentStage))
            {
                specialStageRoof.gameObject.SetActive(true);
                stageStatus = StageType.SPECIAL;

                // The key was already checked, so specialGift is set here; ShowStageInfo reads its
                // goodsType and amount only when stageStatus is SPECIAL.
                SharedData.instance.stageSpecialGiftDic.TryGetValue(currentStage, out this.specialGift);
            }
            else
            {
                normalRoof.gameObject.SetActive(true);
                stageStatus = StageType.NORMAL;
            }

            // Runs on every Initialize, including reopens where stageInfo is already set; in that
            // case the loop below ends at once.
            StartCoroutine(Show());
        }

        private IEnumerator Show()
        {
            // Polls every 0.1 s. If the request fails, stageInfo never gets set and the loop keeps
            // waiting while Close runs from the error callback.
            while (null == stageInfo)
            {
                yield return new WaitForSeconds(0.1f);
            }

            child.SetActive(true);

            ShowStageInfo();

            // A NONE direction and a zero duration make the base layer appear in place, without a
            // slide.
            Hashtable ht = new Hashtable();
            ht.Add("direction", Direction.NONE);
            ht.Add("duration", 0.0f);
            Show(null, ht, false);

            // Boss stages are keyed by the stage number as a string. A boss stage hides every roof
            // set in Initialize and shows the boss art in place of the minimap.
            if (null != SharedData.instance.bossStages && SharedData.instance.bossStages.ContainsKey(currentStage.ToString()))
            {
                normalRoof.gameObject.SetActive(false);
                specialStageRoof.gameObject.SetActive(false);
                challengeWorldRoof.gameObject.SetActive(false);

                bossStageRoof.SetActive(true);
                miniMap.SetActive(false);
                bossStage.SetActive(true);
            }
            else
            {
                bossStageRoof.SetActive(false);
                this.miniMap.SetActive(true);
                bossStage.SetActive(false);

                // GetMinimap may return null, in which case the texture widget is hidden and the
                // map area stays empty.
                StageMinimapCreator stageMapCreater = new StageMinimapCreator();
                Texture2D miniMap = stageMapCreater.GetMinimap(currentStage);
                if (null != miniMap)
                {
                    minimapTexture.mainTexture = miniMap;
                    minimapTexture.depth = 10;
                    minimapTexture.MakePixelPerfect();
                    minimapTexture.gameObject.SetActive(true);

                    // Expanded maps are drawn at 0.9 scale, after MakePixelPerfect has set the
                    // native size, so the scale is applied last.
                    if (MapData.instance.IsExpandMap())
                    {
                        minimapTexture.transform.localScale = new Vector3(0.9f, 0.9f, 0f);
                    }
                }
                else
                {
                    minimapTexture.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sends the stage number, the saved "usedItems" string and the pet and costume hashes. A
        /// successful reply fills stageInfo, several SharedData flags and MapData; an error closes
        /// the layer.
        /// </summary>
        private void GetStageInfo()
        {
            var param = new Hashtable();
            param.Add("stageNum", this.currentStage);
            // Read from PlayerPrefs here and cleared only after a successful reply, so after a
            // failure the same string is sent again on the next request.
            param.Add("unattendedItemsStr", PlayerPrefs.GetString("usedItems"));
            param.Add("petHash", PetInspector.instance.petHash);
            param.Add("costumeHash", CostumeInspector.instance.costumeHash);
            ApiRequest.Stage(param).Call(
                (result) =>
                {
                    // Show resumes as soon as this field is non-null and then reads MapData, so
                    // the LoadMapData call below has to have run by the time Show checks again.
                    this.stageInfo = result.stageStatus;
                    SharedData.instance.outplayProducts = result.productsMap;
                    SharedData.instance.isFirstTryCurrentBossStage = result.bossFirstClear;

                    SharedData.instance.plus3SecEvent = result.plus3SecEvent;
                    SharedData.instance.petSale = result.petSale;
                    SharedData.instance.costumeSale = result.costumeSale;
                    SharedData.instance.autoHintEvent = result.autoHintEvent;
                    SharedData.instance.plus3SecItem30MinFreePass = result.plus3SecItem30MinFreePass;
                    SharedData.instance.autoHintItem30MinFreePass = result.autoHintItem30MinFreePass;
                    SharedData.instance.SetTimer30MinFreePass();
                    // The challenge countdown is started only when the reply contains an event;
                    // ShowLeftChallengeWorldTime reads this timer.
                    if (null != result.challengeWorldEvent)
                    {
                        Model.LeftChallengeTime.instance.StartTimer((int)result.challengeWorldEvent.remainSeconds);
                    }
                    
                    SharedData.instance.bonusStage = result.bonusStage;
                    SharedData.instance.bonusStage.bonusStageEvent = result.bonusStageEvent;

                    SharedData.instance.firstClearRewardHeartEnable = result.firstClearRewardHeartEnable;

                    // ShowStageInfo's time limit and clear condition come from this map data.
                    MapData.instance.LoadMapData(result.playMap);

                    // Clearing and saving at once keeps the same used-items string from being sent
                    // with the next stage request.
                    PlayerPrefs.SetString("usedItems", string.Empty );
                    PlayerPrefs.Save();
                },
                (apiErrorType) =>
                {
                    // Close either reopens LastWorldLayer or hides this layer, depending on how it
                    // was opened.
                    Close();
                }
            );
        }

        private void ShowStageInfo()
        {
            if (ZenleTiaUtils.IsChallengeWorld())
            {
                // A challenge stage 20005 is shown as "5". Quest stages are renumbered further
                // down, after this label is set.
                this.stageNum.text = (this.currentStage - 20000).ToString();
            }
            else
            {
                this.stageNum.text = this.currentStage.ToString();
            }

            // clearGrade stars are turned on; nothing here turns stars off, so a grade of 0 leaves
            // them as they are in the prefab.
            if (0 != this.stageInfo.clearGrade)
            {
                for (int i = 0; i < this.stageInfo.clearGrade; i++)
                {
                    this.star[i].SetActive(true);
                }
            }

            // The limit is in seconds and shown as zero-padded minutes and seconds: 125 gives
            // "02:05".
            int gameTime = MapData.instance.GetTime();
            int gameTimeMin = gameTime / 60;
            int gameTimeSec = gameTime % 60;
            this.targetTime.text = string.Format("{0:D2}", gameTimeMin) + ":" + string.Format("{0:D2}", gameTimeSec);

            // Special stages show their gift icon and amount in place of the clear condition.
            if (StageType.SPECIAL == stageStatus)
            {
                condition.SetActive(false);
                reward.SetActive(true);
                UISprite iconRight = reward.transform.FindChild("Right/Icon").GetComponent<UISprite>();
                ZenleTiaUtils.SetGoodsRewardIcon(iconRight, specialGift.goodsType);

                reward.transform.FindChild("Right/Amount").GetComponent<UILabel>().text = specialGift.amount.ToString();
            }
            else
            {
                condition.SetActive(true);
                reward.SetActive(false);
                // Boss stages show a fixed localized condition instead of the map's own condition
                // text.
                if (null != SharedData.instance.bossStages && SharedData.instance.bossStages.ContainsKey(currentStage.ToString()))
                {
                    condition.transform.Find("Text").GetComponent<UILabel>().text = I2.Loc.ScriptLocalization.Get("Text.StageCondition.BossStage");
                }
                else
                {
                    condition.transform.Find("Text").GetComponent<UILabel>().text = MapData.instance.GetCondition();
                }
            }

            // Quest stages get the quest footer instead of rankings: 10012 is shown as "12", and
            // the rest of this block then runs only for non-quest stages.
            if (ZenleTiaUtils.IsQuestWorld())
            {
                stageNum.text = (this.currentStage - 10000).ToString();

                this.bottomRanking.SetActive(false);
                this.bottomQuest.SetActive(true);
                this.bottomChallenge.SetActive(false);

                // After the quest world is cleared, the comment bubble is resized and recentred
                // for a different boss comment, and the countdown is hidden.
                if (SharedData.instance.clearQuestWorld)
                {
                    this.bottomQuest.transform.FindChild("Boss/Char").GetComponent<UISprite>().spriteName = "lg_csc_boss";
                    this.bottomQuest.transform.FindChild("Comment/Frame").GetComponent<UISprite>().height = 220;
                    this.bottomQuest.transform.FindChild("Comment/Text").transform.localPosition = new Vector3(-165f, -33f, 0f);
                    this.bottomQuest.transform.FindChild("Comment/Text").GetComponent<UILabel>().height = 190;
                    this.bottomQuest.transform.FindChild("Comment/Text").GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
                    this.bottomQuest.transform.FindChild("Comment/Text").GetComponent<UILabel>().text = I2.Loc.ScriptLocalization.Get("Text.QuestWorld.BossComment2");
                    this.bottomQuest.transform.FindChild("Time").gameObject.SetActive(false);
                }
                else
                {
                    // With 93784 s left: day is 1 and hour is 7384 / 3600 = 2, so LeftTime1 gets
                    // (1, 2). With 7384 s left: day is 0, so LeftTime2 gets hour 2 and minute 184
                    // / 60 = 3.
                    int day = (SharedData.instance.questWorldRemainSeconds / (24 * 60 * 60));
                    int hour;
                    if (0 < day)
                    {
                        hour = (SharedData.instance.questWorldRemainSeconds % (24 * 60 * 60) / (60 * 60));
                        this.bottomQuest.transform.FindChild("Time/Text").GetComponent<UILabel>().text = string.Format(I2.Loc.ScriptLocalization.Get("Text.QuestWorld.LeftTime1"), day, hour);
                    }
                    else
                    {
                        hour = (SharedData.instance.questWorldRemainSeconds / (60 * 60));
                        int minute = (SharedData.instance.questWorldRemainSeconds % (60 * 60) / 60);
                        this.bottomQuest.transform.FindChild("Time/Text").GetComponent<UILabel>().text = string.Format(I2.Loc.ScriptLocalization.Get("Text.QuestWorld.LeftTime2"), hour, minute);
                    }
                    // rewardType is stored as an int, so the enum is cast before the comparison.
                    if ((int)Model.RewardType.PET == Quest.QuestWorldManager.instance.questWorld.rewardType)
                    {
                        this.bottomQuest.transform.FindChild("Comment/Text").GetComponent<UILabel>().text = I2.Loc.ScriptLocalization.Get("Text.QuestWorld.BossComment3");
                    }
                    else
                    {
                        this.bottomQuest.transform.FindChild("Comment/Text").GetComponent<UILabel>().text = I2.Loc.ScriptLocalization.Get("Text.QuestWorld.BossComment1");
                    }
                }
            }
            else
            {
                this.bottomQuest.SetActive(false);

                // Normal and special stages show the ranking footer; challenge stages show the
                // challenge footer and its countdown. The best-score and friend ranking blocks
                // below are filled in both cases.
                if (!ZenleTiaUtils.IsChallengeWorld())
                {
                    this.bottomRanking.SetActive(true);
                    this.bottomChallenge.SetActive(false);
                }
                else
                {
                    this.bottomRanking.SetActive(false);
                    this.bottomChallenge.SetActive(true);

                    ShowLeftChallengeWorldTime();
                }

                // Without a best ranking only the "not exist" panel is shown.
                if (null != this.stageInfo.bestRanking)
                {
                    this.worldBestExist.SetActive(true);
                    this.worldBestNotExist.SetActive(false);

                    // The picture URL field can hold the marker "NOT_FRIEND", which selects the
                    // non-friend default picture. An empty URL selects the friend default picture,
                    // and any other value is loaded into worldBestPic without changing which of
                    // the three is active.
                    if (this.stageInfo.bestRanking.gameFriend.pictureUrl.Equals("NOT_FRIEND"))
                    {
                        this.worldBestNotFriendDefaultPic.SetActive(true);
                        this.worldBestFriendDefaultPic.SetActive(false);
                        this.worldBestPic.SetActive(false);
                    }
                    else if (string.IsNullOrEmpty(this.stageInfo.bestRanking.gameFriend.pictureUrl))
                    {
                        this.worldBestNotFriendDefaultPic.SetActive(false);
                        this.worldBestFriendDefaultPic.SetActive(true);
                        this.worldBestPic.SetActive(false);
                    }
                    else
                    {
                        LoadPicture(this.stageInfo.bestRanking.gameFriend.pictureUrl, this.worldBestPic);
                    }

                    ZenleTiaUtils.DisplayName(this.worldBestDisplayName, this.stageInfo.bestRanking.gameFriend.displayName);
                    // "n0" formats with the current culture's group separator and no decimals,
                    // e.g. 12345 becomes "12,345" under en-US.
                    this.worldBestScore.text = this.stageInfo.bestRanking.score.ToString("n0");
                }
                else
                {
                    this.worldBestExist.SetActive(false);
                    this.worldBestNotExist.SetActive(true);
                }

                // A null or empty list shows the "not exist" panel instead of any rows.
                if (null != this.stageInfo.friendRankings && 0 < this.stageInfo.friendRankings.Count)
                {
                    this.rankingExist.SetActive(true);
                    this.rankingNotExist.SetActive(false);

                    // Only a list of exactly four entries enables the swap button, which reveals
                    // the fourth row.
                    if (4 == this.stageInfo.friendRankings.Count)
                    {
                        this.swap.SetActive(true);
                    }

                    // At most three rows are filled here; with 5 entries, len is still 3 and
                    // entries beyond index 3 are never shown.
                    int len = (this.stageInfo.friendRankings.Count > 3) ? 3 : this.stageInfo.friendRankings.Count;

                    for (int i = 0; i < len; i++)
                    {
                        ranks[i].SetActive(true);
                        // The label joins the server's rank value with the row's suffix, e.g. rank
                        // 2 in row 1 gives "2nd".
                        attachRankingInfo(ranks[i], this.stageInfo.friendRankings[i], this.stageInfo.friendRankings[i].rank+ rankPostFix[i]);
                    }

                    // The fourth row is filled now but stays inactive until ShowMyRank activates
                    // it.
                    if (4 == this.stageInfo.friendRankings.Count)
                    {
                        attachRankingInfo(ranks[3], this.stageInfo.friendRankings[3], this.stageInfo.friendRankings[3].rank + rankPostFix[3]);
                    }

                    // Empty slots get a placeholder background: with 2 entries, only
                    // backGroundBg[2] is turned on.
                    for (int i = len; i < 3; i++)
                    {
                        backGroundBg[i].SetActive(true);
                    }
                }
                else
                {
                    this.rankingExist.SetActive(false);
                    this.rankingNotExist.SetActive(true);
                }
            }

            // Set only after the panel is filled, so a later Initialize reuses this data instead
            // of fetching it again.
            this.initComplete = true;
        }

        /// <summary>
        /// Uses the same day/hour or hour/minute split and the same localized formats as the quest
        /// countdown; it is read once, when the panel is filled, and is not updated afterward.
        /// </summary>
        private void ShowLeftChallengeWorldTime()
        {
            {
                int day = (Model.LeftChallengeTime.instance.LeftSecs / (24 * 60 * 60));
                int hour;
                if (0 < day)
                {
                    hour = (Model.LeftChallengeTime.instance.LeftSecs % (24 * 60 * 60) / (60 * 60));
                    this.leftChallengeWorldTime.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.QuestWorld.LeftTime1"), day, hour);
                }
                else
                {
                    hour = (Model.LeftChallengeTime.instance.LeftSecs / (60 * 60));
                    int minute = (Model.LeftChallengeTime.instance.LeftSecs % (60 * 60) / 60);
                    this.leftChallengeWorldTime.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.QuestWorld.LeftTime2"), hour, minute);
                }
            }
        }

        /// <summary>
        /// Fills one ranking row. The player's own row gets a white label with an outline and no
        /// background or heart; other rows only have their heart turned on. The style is never
        /// reset here, so initRanking is what restores the default look.
        /// </summary>
        private void attachRankingInfo(GameObject go, Model.Ranking ranking, string rank)
        {
            UILabel rankLabel = go.transform.FindChild("Rank").GetComponent<UILabel>();
            rankLabel.text = rank;

            if (ranking.mine)
            {
                rankLabel.color = this.myRankColor;
                rankLabel.effectStyle = UILabel.Effect.Outline;
                rankLabel.effectColor = this.myRankBorderColor;
                go.transform.FindChild("Bg").gameObject.SetActive(false);
                go.transform.FindChild("Heart").gameObject.SetActive(false);
            }
            else
            {
                go.transform.FindChild("Heart").gameObject.SetActive(true);
            }

            ZenleTiaUtils.DisplayName(go.transform.FindChild("Name").GetComponent<UILabel>(), ranking.gameFriend.displayName);
            go.transform.FindChild("Score").GetComponent<UILabel>().text = ranking.score.ToString("n0");

            // An empty picture URL leaves the row's picture as it is, because LoadPicture returns
            // early.
            LoadPicture(ranking.gameFriend.pictureUrl, go.transform.FindChild("Pic").gameObject);
        }

        /// <summary>
        /// Undoes the own-row styling of attachRankingInfo: default label color, no effect, and the
        /// background shown again. The heart is left unchanged.
        /// </summary>
        private void initRanking(GameObject go)
        {
            UILabel rankLabel = go.transform.FindChild("Rank").GetComponent<UILabel>();
            rankLabel.color = this.defaultColor;
            rankLabel.effectStyle = UILabel.Effect.None;
            go.transform.FindChild("Bg").gameObject.SetActive(true);
        }

        /// <summary>
        /// Null or empty URLs are ignored. The target object needs a UITexture for
        /// ProfilePhotoManager to load into.
        /// </summary>
        private void LoadPicture(string url, GameObject go)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            ProfilePhotoManager.instance.LoadPhoto(url, go.GetComponent<UITexture>());
        }

        /// <summary>
        /// The swap button calls this by name (its functionName is set in ShowFriendRank). It
        /// slides the list 220 units left over 0.3 s so rows 1 to 3 are visible, and needs
        /// friendRankings to have four entries, which is the only case where the swap button is
        /// shown.
        /// </summary>
        private void ShowMyRank()
        {
            for (int i = 0; i < this.bars.Length; i++)
            {
                this.bars[i].SetActive(false);
            }

            ranks[3].SetActive(true);

            // Row 3 is filled from the data only on the first swap; later swaps reuse it.
            if (!this.isInitMyRank)
            {
                attachRankingInfo(ranks[3], this.stageInfo.friendRankings[3], this.stageInfo.friendRankings[3].rank+ rankPostFix[3]);
                this.isInitMyRank = true;
            }

            // ResetToBeginning before changing from and to makes the tween start again from 0
            // instead of staying at its finished position.
            rankingsTweenPosition.ResetToBeginning();
            rankingsTweenPosition.from = new Vector3(0f, 0f, 0f);
            rankingsTweenPosition.to = new Vector3(-220f, 0f, 0f);
            rankingsTweenPosition.duration = 0.3f;
            rankingsTweenPosition.PlayForward();

            // Rows 1 and 2 swap background sprites so their frames match their new positions;
            // ShowFriendRank sets them back.
            if (null != ranks[1].transform.FindChild("Bg"))
            {
                ranks[1].transform.FindChild("Bg").GetComponent<UISprite>().spriteName = "03_up_frame02_ld";
            }
            if (null != ranks[2].transform.FindChild("Bg"))
            {
                ranks[2].transform.FindChild("Bg").GetComponent<UISprite>().spriteName = "03_up_frame03_ld";
            }

            ranks[0].SetActive(false);

            // After this, the next click on the swap button calls ShowFriendRank, and the label
            // and its offset change to match.
            this.swapButtonMessage.functionName = "ShowFriendRank";
            this.swapText.text = I2.Loc.ScriptLocalization.Get("Text.Button.Friends");
            this.swapText.transform.localPosition = new Vector3(5.0f, 0f, 0f);

            // Brings the bars back once the slide ends. A new handler is added to onFinished on
            // every swap.
            EventDelegate.Add(rankingsTweenPosition.onFinished, () =>
            {
                for (int i = 0; i < this.bars.Length; i++)
                {
                    this.bars[i].SetActive(true);
                }
            });
        }

        /// <summary>
        /// Mirror of ShowMyRank: slides the list from -220 back to 0, shows row 0, hides row 3,
        /// restores the row 1 and 2 backgrounds and points the button back at ShowMyRank.
        /// </summary>
        private void ShowFriendRank()
        {
            for (int i = 0; i < this.bars.Length; i++)
            {
                this.bars[i].SetActive(false);
            }

            ranks[0].SetActive(true);

            rankingsTweenPosition.ResetToBeginning();
            rankingsTweenPosition.from = new Vector3(-220f, 0f, 0f);
            rankingsTweenPosition.to = new Vector3(0f, 0f, 0f);
            rankingsTweenPosition.duration = 0.3f;
            rankingsTweenPosition.PlayForward();

            if (null != ranks[1].transform.FindChild("Bg"))
            {
                ranks[1].transform.FindChild("Bg").GetComponent<UISprite>().spriteName = "03_up_frame03_ld";
            }
            if (null != ranks[2].transform.FindChild("Bg"))
            {
                ranks[2].transform.FindChild("Bg").GetComponent<UISprite>().spriteName = "03_up_frame02_ld";
            }

            ranks[3].SetActive(false);

            // These name and label values match what the button shows before any swap, so the two
            // methods toggle each other.
            this.swapButtonMessage.functionName = "ShowMyRank";
            this.swapText.text = I2.Loc.ScriptLocalization.Get("Text.Button.My");
            this.swapText.transform.localPosition = new Vector3(0f, 0f, 0f);

            EventDelegate.Add(rankingsTweenPosition.onFinished, () =>
            {
                for (int i = 0; i < this.bars.Length; i++)
                {
                    this.bars[i].SetActive(true);
                }
            });
        }

        /// <summary>
        /// When a challenge world is being played and a menu exists, the challenge world view is
        /// shown before this layer closes.
        /// </summary>
        public void OnClickClose()
        {
            if (SharedData.instance.isPlayingChallengeWorld && null != SharedData.instance.menu)
            {
                SharedData.instance.menu.ShowChallengeWorld();
            }
            Close();
        }

        /// <summary>
        /// Opening LastWorldLayer with HidePrevLayerType.ONE replaces this layer and passes back
        /// the cleared-stage map and max grade saved by Initialize. Otherwise the layer is hidden
        /// first, and the scene change happens in the hide callback.
        /// </summary>
        private void Close()
        {
            if (this.isCalledLastWorldLayer)
            {
                SceneManager.instance.ShowLayer("LastWorldLayer", SceneManager.HidePrevLayerType.ONE, new object[] { this.stageClearedDic, this.maxGrade });
            }
            else
            {
                SceneManager.instance.HideLayer(() =>
                {
                    // Unity's own SceneManager is named in full here because SceneManager.instance
                    // in this file is a different class with the same name. The scene changes only
                    // when closing from the "Ingame" scene, going to QuestWorld for quest stages
                    // and to World otherwise.
                    if ("Ingame" == UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
                    {
                        if (ZenleTiaUtils.IsQuestWorld())
                        {
                            SceneManager.instance.GoToScene("QuestWorld", null);
                        }
                        else
                        {
                            SceneManager.instance.GoToScene("World", null);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Guests are first switched to a logged-in user; the friend layer opens only inside that
        /// callback, after the switch.
        /// </summary>
        private void MoveInvite()
        {
            SNS.instance.SwitchToLoginUserIfGuest(() =>
            {
                SceneManager.instance.ShowLayer("LineFriendLayer", SceneManager.HidePrevLayerType.ONE, null);
            });
        }

        /// <summary>
        /// HidePrevLayerType.ONE makes the ready layer replace this one.
        /// </summary>
        private void ShowReady()
        {
            SceneManager.instance.ShowLayer("StageReady_Layer", SceneManager.HidePrevLayerType.ONE, null);
        }

        /// <summary>
        /// Opens the first friend's profile on top of this layer (HidePrevLayerType.NONE). Nothing
        /// happens when there is no first entry or when it belongs to the current user, matched by
        /// mid.
        /// </summary>
        private void ShowRank1Profile()
        {
            if (null != this.stageInfo.friendRankings
                && 1 <= this.stageInfo.friendRankings.Count
                && this.stageInfo.friendRankings[0].gameFriend.mid != LocalInfo.instance.User.mid)
            {
                SceneManager.instance.ShowLayer("WorldMapProfileLayer", SceneManager.HidePrevLayerType.NONE,
                                                new object[1] { this.stageInfo.friendRankings[0].gameFriend.mid });
            }
        }

        /// <summary>
        /// Same as ShowRank1Profile for the second entry, which must exist.
        /// </summary>
        private void ShowRank2Profile()
        {
            if (null != this.stageInfo.friendRankings
                && 2 <= this.stageInfo.friendRankings.Count
                && this.stageInfo.friendRankings[1].gameFriend.mid != LocalInfo.instance.User.mid)
            {
                SceneManager.instance.ShowLayer("WorldMapProfileLayer", SceneManager.HidePrevLayerType.NONE,
                                                new object[1] { this.stageInfo.friendRankings[1].gameFriend.mid });
            }
        }

        /// <summary>
        /// Same as ShowRank1Profile for the third entry, which must exist.
        /// </summary>
        private void ShowRank3Profile()
        {
            if (null != this.stageInfo.friendRankings
                && 3 <= this.stageInfo.friendRankings.Count
                && this.stageInfo.friendRankings[2].gameFriend.mid != LocalInfo.instance.User.mid)
            {
                SceneManager.instance.ShowLayer("WorldMapProfileLayer", SceneManager.HidePrevLayerType.NONE,
                                                new object[1] { this.stageInfo.friendRankings[2].gameFriend.mid });
            }
        }

        static Action bba;
        static Action bbb;
    }
}

/*
 * Shows a popup for one world's star-collection rewards: a three-segment gauge of stars gathered
 * against three grade thresholds, a reward row for each grade, and a result panel when a grade is
 * claimed. Initialize picks the world and a completion callback, then Show fetches the reward
 * state from the server, and SetWorldClearReward builds the gauge, the reward icons and each
 * grade's button state. A grade whose reward can be claimed runs a timed coroutine chain that ends
 * with a pulsing Accept button. Accepting sends a claim request, marks the grade rewarded locally
 * and opens the result panel; dismissing that panel stamps the grade as complete. When no grade is
 * left claimable, the completion callback runs and the world is removed from the shared set of
 * worlds with pending rewards.
 */
namespace Zenletia.World
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Zenletia.Model;
    using Zenletia.Support;
    using UnityEngine;

    public class StarCollectionRewardLayer : WorldPopupLayer
    {
        /// <summary>
        /// World whose rewards are shown; its num is the worldNum sent with both the view request
        /// and the claim request, and the key removed from rewardExistWorlds when every grade is
        /// settled.
        /// </summary>
        private WorldInfo worldInfo;
        /// <summary>
        /// Panel on this object. Its sortingLayerName and sortingOrder + 1 are copied onto effect
        /// renderers, so the particles draw above the panel's widgets in the same sorting layer.
        /// </summary>
        private UIPanel _rootPanel;
        private GameObject gaugeBG;
        /// <summary>
        /// Gauge segments, one per grade. A segment fills from 0 to 1 as the gathered stars go from
        /// the previous grade's threshold to its own.
        /// </summary>
        private UISprite gaugeProgress1;
        private UISprite gaugeProgress2;
        private UISprite gaugeProgress3;
        /// <summary>
        /// Label whose prefab text doubles as the format string for the gathered-over-total
        /// readout.
        /// </summary>
        private UILabel gaugeProgressText;
        private GameObject gaugeStar1;
        private GameObject gaugeStar2;
        private GameObject gaugeStar3;
        /// <summary>
        /// Threshold labels under the gauge; they also serve as parents for each grade's gauge-bar
        /// star effect.
        /// </summary>
        private UILabel gaugeStarGoalNum1;
        private UILabel gaugeStarGoalNum2;
        private UILabel gaugeStarGoalNum3;
        /// <summary>
        /// Shown in place of the gauge while star collection is still locked for this world.
        /// </summary>
        private GameObject messageBG;
        /// <summary>
        /// Template under Body that is cloned once into each grade row to hold that grade's reward
        /// icons.
        /// </summary>
        private GameObject gradeRewardClone;
        /// <summary>
        /// Objects for the first reward grade; the grade2 and grade3 fields below mirror this set
        /// for the second and third grades.
        /// </summary>
        private GameObject grade1;
        private UILabel grade1StarGoalNum;
        /// <summary>
        /// Position tween on the goal label's parent, played to shake the label once the grade
        /// becomes claimable.
        /// </summary>
        private TweenPosition grade1StarGoalNumTweenPos;
        /// <summary>
        /// Clone of gradeRewardClone made in SetGrade1RewardIcon rather than found by path; hidden
        /// once the grade is rewarded.
        /// </summary>
        private GameObject grade1Reward;
        private GameObject grade1Stamp;
        /// <summary>
        /// Three mutually exclusive button states: not yet claimable, claimable (Accept), and
        /// already claimed (Complete).
        /// </summary>
        private GameObject grade1ButtonNotReward;
        private GameObject grade1ButtonAccept;
        private GameObject grade1ButtonComplete;
        /// <summary>
        /// Effects created by the accept coroutine; they stay null until that coroutine reaches the
        /// step that creates them, which is why later code checks them for null.
        /// </summary>
        private GameObject grade1EffGaugeBarStar;
        private GameObject grade1EffRewardBoxStar;
        private GameObject grade1EffRewardStar;
        private ParticleSystem grade1EffRewardStarParticle;
        /// <summary>
        /// Set while a claim request is in flight. If any of the three flags is true, every Accept
        /// handler does nothing.
        /// </summary>
        private bool grade1ButtonClicked;
        private GameObject grade2;
        private UILabel grade2StarGoalNum;
        private TweenPosition grade2StarGoalNumTweenPos;
        private GameObject grade2Reward;
        private GameObject grade2Stamp;
        private GameObject grade2ButtonNotReward;
        private GameObject grade2ButtonAccept;
        private GameObject grade2ButtonComplete;
        private GameObject grade2EffGaugeBarStar;
        private GameObject grade2EffRewardBoxStar;
        private GameObject grade2EffRewardStar;
        private ParticleSystem grade2EffRewardStarParticle;
        private bool grade2ButtonClicked;
        private GameObject grade3;
        private UILabel grade3StarGoalNum;
        private TweenPosition grade3StarGoalNumTweenPos;
        private GameObject grade3Reward;
        private GameObject grade3Stamp;
        private GameObject grade3ButtonNotReward;
        private GameObject grade3ButtonAccept;
        private GameObject grade3ButtonComplete;
        private GameObject grade3EffGaugeBarStar;
        private GameObject grade3EffRewardBoxStar;
        private GameObject grade3EffRewardStar;
        private ParticleSystem grade3EffRewardStarParticle;
        private bool grade3ButtonClicked;
        /// <summary>
        /// Result panel shown over the grade rows after a successful claim.
        /// </summary>
        private GameObject resultRewardlayer;
        private UILabel resultDescription;
        /// <summary>
        /// Result layouts for one to four rewards; ShowResultRewardLayer turns on the one matching
        /// the claimed grade's reward count.
        /// </summary>
        private GameObject resultRewardList1;
        private GameObject resultRewardList2;
        private GameObject resultRewardList3;
        private GameObject resultRewardList4;
        /// <summary>
        /// Grade whose claim opened the result panel; set in ShowResultRewardLayer, read by
        /// HideResultRewardLayer and reset to 0 there.
        /// </summary>
        private int clickedGradeNumber;
        /// <summary>
        /// Reward data from the view request. Its three status fields are also updated locally
        /// after each successful claim, so they track what the player has claimed in this popup.
        /// </summary>
        private WorldClearReward worldClearReward;
        /// <summary>
        /// Run when no grade is left claimable. It comes from the caller's parameters or, when the
        /// popup opens without them, from a delegate built here that hides the world gate's
        /// new-reward mark.
        /// </summary>
        private Action allRewardAction;

        /// <summary>
        /// Takes the world and completion callback from param[2], an object array whose first item
        /// is the WorldInfo and second the Action. With two or fewer params it falls back to the
        /// world of the last played stage. Show is called on every path except a failed fallback
        /// lookup.
        /// </summary>
        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            if ((param != null) && (param.Length > 2))
            {
                if (param[2] != null)
                {
                    object[] objArray = param[2] as object[];
                    // With one or no items, both fields keep whatever values they already had, and
                    // Show still runs.
                    if (objArray.Length > 1)
                    {
                        this.worldInfo = objArray[0] as WorldInfo;
                        this.allRewardAction = objArray[1] as Action;
                    }
                }
            }
            else
            {
                // Fallback path: the last played stage selects the world.
                this.worldInfo = Zenletia.World.WorldInitializer.instance.FindWorldInfo(SharedData.instance.lastPlayedStage);
                if (this.worldInfo == null)
                {
                    // No world matches that stage, so the popup closes before showing anything,
                    // and lastPlayedStage is left unchanged on this path.
                    this.Close();
                    return;
                }
                else
                {
                    // The gate's world item is looked up once here and captured by the delegate,
                    // so it is not searched again when the last reward is claimed.
                    Zenletia.World.WorldItem worldItem = Zenletia.World.WorldInitializer.instance.FindWorldItemWithGate(this.worldInfo.num);
                    this.allRewardAction = delegate ()
                    {
                        worldItem.gate.HideStarCollectionRewardNew();
                    };
                }
                // After a successful lookup, the shared stage number is consumed and reset to 0.
                SharedData.instance.lastPlayedStage = 0;
            }
            // Show waits for the server response before the base layer shows anything.
            this.Show();
        }

        /// <summary>
        /// Caches every widget by its path in the prefab. Transform.Find returns null for a missing
        /// path, so a renamed or moved child fails here on .gameObject. The reward clones and
        /// effect objects are created later and are not looked up here.
        /// </summary>
        protected override void GetRefObject()
        {
            this._rootPanel = base.GetComponent<UIPanel>();
            this.gaugeBG = base.transform.Find("Body/Contents/GaugeBG").gameObject;
            this.gaugeProgress1 = base.transform.Find("Body/Contents/GaugeBG/Progress1").gameObject.GetComponent<UISprite>();
            this.gaugeProgress2 = base.transform.Find("Body/Contents/GaugeBG/Progress2").gameObject.GetComponent<UISprite>();
            this.gaugeProgress3 = base.transform.Find("Body/Contents/GaugeBG/Progress3").gameObject.GetComponent<UISprite>();
            this.gaugeProgressText = base.transform.Find("Body/Contents/GaugeBG/ProgressText").gameObject.GetComponent<UILabel>();
            this.gaugeStar1 = base.transform.Find("Body/Contents/GaugeBG/Star/Star1").gameObject;
            this.gaugeStar2 = base.transform.Find("Body/Contents/GaugeBG/Star/Star2").gameObject;
            this.gaugeStar3 = base.transform.Find("Body/Contents/GaugeBG/Star/Star3").gameObject;
            this.gaugeStarGoalNum1 = base.transform.Find("Body/Contents/GaugeBG/StarGoalNum1").gameObject.GetComponent<UILabel>();
            this.gaugeStarGoalNum2 = base.transform.Find("Body/Contents/GaugeBG/StarGoalNum2").gameObject.GetComponent<UILabel>();
            this.gaugeStarGoalNum3 = base.transform.Find("Body/Contents/GaugeBG/StarGoalNum3").gameObject.GetComponent<UILabel>();
            this.messageBG = base.transform.Find("Body/Contents/MessageBG").gameObject;
            // Template for the reward icons; it is cloned per grade and never filled directly.
            this.gradeRewardClone = base.transform.Find("Body/RewardClone").gameObject;
            this.grade1 = base.transform.Find("Body/Grade1").gameObject;
            this.grade1StarGoalNum = base.transform.Find("Body/Grade1/StarGoalNum/Text").gameObject.GetComponent<UILabel>();
            this.grade1StarGoalNumTweenPos = base.transform.Find("Body/Grade1/StarGoalNum").gameObject.GetComponent<TweenPosition>();
            this.grade1Stamp = base.transform.Find("Body/Grade1/Stamp").gameObject;
            this.grade1ButtonNotReward = base.transform.Find("Body/Grade1/Button/StatusNotReward").gameObject;
            this.grade1ButtonAccept = base.transform.Find("Body/Grade1/Button/StatusAccept").gameObject;
            this.grade1ButtonComplete = base.transform.Find("Body/Grade1/Button/StatusComplete").gameObject;
            this.grade1EffRewardStar = base.transform.Find("Body/Grade1/EffRewardStar").gameObject;
            // Particle system whose emission rate the accept coroutine sets to 0, so no new
            // particles are emitted while the ones already out play on.
            this.grade1EffRewardStarParticle = base.transform.Find("Body/Grade1/EffRewardStar/Star").gameObject.GetComponent<ParticleSystem>();
            this.grade2 = base.transform.Find("Body/Grade2").gameObject;
            this.grade2StarGoalNum = base.transform.Find("Body/Grade2/StarGoalNum/Text").gameObject.GetComponent<UILabel>();
            this.grade2StarGoalNumTweenPos = base.transform.Find("Body/Grade2/StarGoalNum").gameObject.GetComponent<TweenPosition>();
            this.grade2Stamp = base.transform.Find("Body/Grade2/Stamp").gameObject;
            this.grade2ButtonNotReward = base.transform.Find("Body/Grade2/Button/StatusNotReward").gameObject;
            this.grade2ButtonAccept = base.transform.Find("Body/Grade2/Button/StatusAccept").gameObject;
            this.grade2ButtonComplete = base.transform.Find("Body/Grade2/Button/StatusComplete").gameObject;
            this.grade2EffRewardStar = base.transform.Find("Body/Grade2/EffRewardStar").gameObject;
            this.grade2EffRewardStarParticle = base.transform.Find("Body/Grade2/EffRewardStar/Star").gameObject.GetComponent<ParticleSystem>();
            this.grade3 = base.transform.Find("Body/Grade3").gameObject;
            this.grade3StarGoalNum = base.transform.Find("Body/Grade3/StarGoalNum/Text").gameObject.GetComponent<UILabel>();
            this.grade3StarGoalNumTweenPos = base.transform.Find("Body/Grade3/StarGoalNum").gameObject.GetComponent<TweenPosition>();
            this.grade3Stamp = base.transform.Find("Body/Grade3/Stamp").gameObject;
            this.grade3ButtonNotReward = base.transform.Find("Body/Grade3/Button/StatusNotReward").gameObject;
            this.grade3ButtonAccept = base.transform.Find("Body/Grade3/Button/StatusAccept").gameObject;
            this.grade3ButtonComplete = base.transform.Find("Body/Grade3/Button/StatusComplete").gameObject;
            this.grade3EffRewardStar = base.transform.Find("Body/Grade3/EffRewardStar").gameObject;
            this.grade3EffRewardStarParticle = base.transform.Find("Body/Grade3/EffRewardStar/Star").gameObject.GetComponent<ParticleSystem>();
            // Result panel and its description label; the four RewardList children hold one to
            // four large icons.
            this.resultRewardlayer = base.transform.Find("ResultRewardLayer").gameObject;
            this.resultDescription = base.transform.Find("ResultRewardLayer/Body/Description").gameObject.GetComponent<UILabel>();
            this.resultRewardList1 = base.transform.Find("ResultRewardLayer/Body/RewardList1").gameObject;
            this.resultRewardList2 = base.transform.Find("ResultRewardLayer/Body/RewardList2").gameObject;
            this.resultRewardList3 = base.transform.Find("ResultRewardLayer/Body/RewardList3").gameObject;
            this.resultRewardList4 = base.transform.Find("ResultRewardLayer/Body/RewardList4").gameObject;
        }

        /// <summary>
        /// Sets the initial hidden state: the gauge, the locked message, the stamps and every
        /// result layout start off, and SetWorldClearReward turns on what the data calls for.
        /// Reward rows, buttons and gauge stars are not touched here.
        /// </summary>
        protected override void SetActiveStatus()
        {
            this.gaugeBG.SetActive(false);
            this.messageBG.SetActive(false);
            this.grade1Stamp.SetActive(false);
            this.grade2Stamp.SetActive(false);
            this.grade3Stamp.SetActive(false);
            this.resultRewardlayer.SetActive(false);
            this.resultRewardList1.SetActive(false);
            this.resultRewardList2.SetActive(false);
            this.resultRewardList3.SetActive(false);
            this.resultRewardList4.SetActive(false);
        }

        /// <summary>
        /// Requests the world's reward state and shows the layer only from the success callback, so
        /// the widgets are filled before they appear. The error callback is empty, so a failed
        /// request leaves the layer unshown.
        /// </summary>
        protected override void Show()
        {
            Hashtable parameter = new Hashtable();
            // worldNum is the only request parameter.
            parameter.Add("worldNum", this.worldInfo.num);
            ApiRequest.WorldRewardView(parameter).Call(delegate(Result result)
            {
                this.worldClearReward = result.worldClearReward;
                this.SetWorldClearReward();
                // base.Show runs after SetWorldClearReward, so the first visible frame already has
                // the gauge and buttons in their final state.
                base.Show();
            }, delegate(ApiErrorType apiErrorType)
            {
            }, null);
        }

        /// <summary>
        /// Fills the grade labels, then decides whether star collection is open for this world from
        /// the player's highest cleared stage. When it is open, the gauge is shown, the reward
        /// icons are built, and each grade's button is set from its status, which may start accept
        /// animations. When it is locked, the message replaces the gauge and every grade shows the
        /// not-reward button with no animation.
        /// </summary>
        private void SetWorldClearReward()
        {
            int gradeOneRequiredStars = this.worldClearReward.gradeOneRequiredStars;
            int gradeTwoRequiredStars = this.worldClearReward.gradeTwoRequiredStars;
            int gradeThreeRequiredStars = this.worldClearReward.gradeThreeRequiredStars;
            // The grade rows show each threshold whether the gauge is open or not.
            this.grade1StarGoalNum.text = gradeOneRequiredStars.ToString();
            this.grade2StarGoalNum.text = gradeTwoRequiredStars.ToString();
            this.grade3StarGoalNum.text = gradeThreeRequiredStars.ToString();
            // Required cleared stage: 20 for world 1, plus 15 for each later world. For example,
            // world 3 needs 20 + 2 × 15 = 50.
            int needClearStageNumber = 20;
            if (this.worldInfo.num > 1)
            {
                needClearStageNumber += (this.worldInfo.num - 1) * 15;
            }
            bool enableCollectionOpen = false;
            // Reaching the stage exactly is enough; world 2 opens at maxClearedStage 35.
            if (SingletonGameobject<LocalInfo>.instance.User.maxClearedStage >= needClearStageNumber)
            {
                enableCollectionOpen = true;
            }
            if (enableCollectionOpen)
            {
                this.gaugeBG.SetActive(true);
                this.messageBG.SetActive(false);
                // Segments start empty, and the matching branch below fills them.
                this.gaugeProgress1.fillAmount = 0f;
                this.gaugeProgress2.fillAmount = 0f;
                this.gaugeProgress3.fillAmount = 0f;
                // The label's prefab text is the format string: {0} receives the gathered stars
                // and {1} the grade-three threshold, which is the full total.
                this.gaugeProgressText.text = string.Format(this.gaugeProgressText.text, worldClearReward.gatheredStars, gradeThreeRequiredStars);
                this.gaugeStarGoalNum1.text = gradeOneRequiredStars.ToString();
                this.gaugeStarGoalNum2.text = gradeTwoRequiredStars.ToString();
                this.gaugeStarGoalNum3.text = gradeThreeRequiredStars.ToString();
                // Checked from the highest threshold down, so the first match decides how many
                // segments are full. The fractions below only make sense with ascending
                // thresholds.
                if (worldClearReward.gatheredStars >= gradeThreeRequiredStars)
                {
                    // All three grades reached: every star icon is lit and every segment is full.
                    this.gaugeStar1.SetActive(true);
                    this.gaugeStar2.SetActive(true);
                    this.gaugeStar3.SetActive(true);
                    this.gaugeProgress1.fillAmount = 1f;
                    this.gaugeProgress2.fillAmount = 1f;
                    this.gaugeProgress3.fillAmount = 1f;
                }
                else if (worldClearReward.gatheredStars >= gradeTwoRequiredStars)
                {
                    this.gaugeStar1.SetActive(true);
                    this.gaugeStar2.SetActive(true);
                    this.gaugeStar3.SetActive(false);
                    this.gaugeProgress1.fillAmount = 1f;
                    this.gaugeProgress2.fillAmount = 1f;
                    // Partial third segment: the stars past grade two over the width of the last
                    // band. With thresholds 20 and 30 and 29 gathered, (29 − 20) / 10 = 0.9.
                    this.gaugeProgress3.fillAmount = (float)(worldClearReward.gatheredStars - gradeTwoRequiredStars) / (float)(gradeThreeRequiredStars - gradeTwoRequiredStars);
                    // A near-full partial segment is scaled by 0.9 so it does not look complete;
                    // 0.9 becomes 0.81.
                    if (this.gaugeProgress3.fillAmount > 0.8)
                    {
                        this.gaugeProgress3.fillAmount = this.gaugeProgress3.fillAmount * 0.9f;
                    }
                }
                else if (worldClearReward.gatheredStars >= gradeOneRequiredStars)
                {
                    this.gaugeStar1.SetActive(true);
                    this.gaugeStar2.SetActive(false);
                    this.gaugeStar3.SetActive(false);
                    this.gaugeProgress1.fillAmount = 1f;
                    // Second segment from the stars past grade one. With thresholds 10 and 20 and
                    // 15 gathered it is 0.5, which is left unscaled.
                    this.gaugeProgress2.fillAmount = (float)(worldClearReward.gatheredStars - gradeOneRequiredStars) / (float)(gradeTwoRequiredStars - gradeOneRequiredStars);
                    if (this.gaugeProgress2.fillAmount > 0.8)
                    {
                        this.gaugeProgress2.fillAmount = this.gaugeProgress2.fillAmount * 0.9f;
                    }
                }
                else if (worldClearReward.gatheredStars >= 0)
                {
                    this.gaugeStar1.SetActive(false);
                    this.gaugeStar2.SetActive(false);
                    this.gaugeStar3.SetActive(false);
                    // Gathered stars over the grade-one threshold. The cut-in here is 0.7 instead
                    // of 0.8, so 8 of 10 gives 0.8, which becomes 0.72.
                    this.gaugeProgress1.fillAmount = (float)worldClearReward.gatheredStars / gradeOneRequiredStars;
                    if (this.gaugeProgress1.fillAmount > 0.7)
                    {
                        this.gaugeProgress1.fillAmount = this.gaugeProgress1.fillAmount * 0.9f;
                    }
                }
                // Icons are built before the button states because the rewarded branch of each
                // button setter hides the cloned reward row that these calls create.
                this.SetGrade1RewardIcon();
                this.SetGrade2RewardIcon();
                this.SetGrade3RewardIcon();
                this.SetGrade1ButtonStatus();
                this.SetGrade2ButtonStatus();
                this.SetGrade3ButtonStatus();
            }
            else
            {
                // Locked: the icons still show what each grade offers, but every button is fixed
                // on not-reward and no accept animation starts.
                this.gaugeBG.SetActive(false);
                this.messageBG.SetActive(true);
                this.SetGrade1RewardIcon();
                this.SetGrade2RewardIcon();
                this.SetGrade3RewardIcon();
                this.grade1ButtonNotReward.SetActive(true);
                this.grade1ButtonAccept.SetActive(false);
                this.grade1ButtonComplete.SetActive(false);
                this.grade2ButtonNotReward.SetActive(true);
                this.grade2ButtonAccept.SetActive(false);
                this.grade2ButtonComplete.SetActive(false);
                this.grade3ButtonNotReward.SetActive(true);
                this.grade3ButtonAccept.SetActive(false);
                this.grade3ButtonComplete.SetActive(false);
            }
        }

        /// <summary>
        /// Clones the reward template under the grade-one row and fills one icon slot per reward.
        /// It picks the clone's RewardList1, RewardList2 or RewardList3 by count, and three or more
        /// rewards share RewardList3, whose slots are named Reward1 upwards. The list size is
        /// passed to GetRewardIconScale so icons shrink as the list grows. With no rewards, the
        /// clone is still added but no list is turned on.
        /// </summary>
        private void SetGrade1RewardIcon()
        {

            // A new clone is added on every call. The button setter and HideResultRewardLayer hide
            // this object once the grade is claimed.
            this.grade1Reward = NGUITools.AddChild(this.grade1, this.gradeRewardClone);
            if (this.worldClearReward.gradeOneRewards.Count >= 3)
            {
                GameObject rewardList = this.grade1Reward.transform.Find("RewardList3").gameObject;
                rewardList.SetActive(true);
                for (int i = 0; i < this.worldClearReward.gradeOneRewards.Count; i++)
                {
                    // Slots are found by name, so the list needs a Reward1 … RewardN child for
                    // each of the N rewards.
                    GameObject reward = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject;
                    reward.SetActive(true);
                    UISprite icon = reward.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                    // The sprite is set first, MakePixelPerfect sizes it to that sprite, and then
                    // the icon is scaled for a list of three or more.
                    ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeOneRewards[i].goodsType);
                    icon.MakePixelPerfect();
                    icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeOneRewards[i].goodsType, 3);
                    UILabel amount = reward.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                    // Amount is shown as x followed by the count, for example x5.
                    amount.text = string.Format("x{0}", this.worldClearReward.gradeOneRewards[i].amount);
                }
                // The fourth slot is hidden only for exactly three rewards; with a fourth reward,
                // the loop fills that slot instead.
                if (this.worldClearReward.gradeOneRewards.Count == 3)
                {
                    GameObject reward4 = rewardList.transform.Find("Reward4").gameObject;
                    reward4.SetActive(false);
                }

            }
            else if (this.worldClearReward.gradeOneRewards.Count == 2)
            {
                GameObject rewardList = this.grade1Reward.transform.Find("RewardList2").gameObject;
                rewardList.SetActive(true);
                for (int i = 0; i < this.worldClearReward.gradeOneRewards.Count; i++)
                {
                    GameObject reward = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject;
                    reward.SetActive(true);
                    UISprite icon = reward.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                    ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeOneRewards[i].goodsType);
                    icon.MakePixelPerfect();
                    icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeOneRewards[i].goodsType, 2);
                    UILabel amount = reward.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                    amount.text = string.Format("x{0}", this.worldClearReward.gradeOneRewards[i].amount);
                }
            }
            else if (this.worldClearReward.gradeOneRewards.Count == 1)
            {
                // A single reward uses the one-slot layout and the largest scale, listType 1.
                GameObject rewardList = this.grade1Reward.transform.Find("RewardList1").gameObject;
                rewardList.SetActive(true);
                GameObject reward1 = rewardList.transform.Find("Reward1").gameObject;
                reward1.SetActive(true);
                UISprite icon = reward1.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeOneRewards[0].goodsType);
                icon.MakePixelPerfect();
                icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeOneRewards[0].goodsType, 1);
                UILabel amount = reward1.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                amount.text = string.Format("x{0}", this.worldClearReward.gradeOneRewards[0].amount);
            }
        }
        /// <summary>
        /// Same layout logic as SetGrade1RewardIcon, applied to the grade-two rewards and the
        /// grade-two row.
        /// </summary>
        private void SetGrade2RewardIcon()
        {

            this.grade2Reward = NGUITools.AddChild(this.grade2, this.gradeRewardClone);
            if (this.worldClearReward.gradeTwoRewards.Count >= 3)
            {
                GameObject rewardList = this.grade2Reward.transform.Find("RewardList3").gameObject;
                rewardList.SetActive(true);
                for (int i = 0; i < this.worldClearReward.gradeTwoRewards.Count; i++)
                {
                    GameObject reward = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject;
                    reward.SetActive(true);
                    UISprite icon = reward.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                    ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeTwoRewards[i].goodsType);
                    icon.MakePixelPerfect();
                    icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeTwoRewards[i].goodsType, 3);
                    UILabel amount = reward.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                    amount.text = string.Format("x{0}", this.worldClearReward.gradeTwoRewards[i].amount);
                }
                if (this.worldClearReward.gradeTwoRewards.Count == 3)
                {
                    GameObject reward4 = rewardList.transform.Find("Reward4").gameObject;
                    reward4.SetActive(false);
                }

            }
            else if (this.worldClearReward.gradeTwoRewards.Count == 2)
            {
                GameObject rewardList = this.grade2Reward.transform.Find("RewardList2").gameObject;
                rewardList.SetActive(true);
                for (int i = 0; i < this.worldClearReward.gradeTwoRewards.Count; i++)
                {
                    GameObject reward = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject;
                    reward.SetActive(true);
                    UISprite icon = reward.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                    ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeTwoRewards[i].goodsType);
                    icon.MakePixelPerfect();
                    icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeTwoRewards[i].goodsType, 2);
                    UILabel amount = reward.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                    amount.text = string.Format("x{0}", this.worldClearReward.gradeTwoRewards[i].amount);
                }
            }
            else if (this.worldClearReward.gradeTwoRewards.Count == 1)
            {
                GameObject rewardList = this.grade2Reward.transform.Find("RewardList1").gameObject;
                rewardList.SetActive(true);
                GameObject reward1 = rewardList.transform.Find("Reward1").gameObject;
                reward1.SetActive(true);
                UISprite icon = reward1.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeTwoRewards[0].goodsType);
                icon.MakePixelPerfect();
                icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeTwoRewards[0].goodsType, 1);
                UILabel amount = reward1.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                amount.text = string.Format("x{0}", this.worldClearReward.gradeTwoRewards[0].amount);
            }
        }

        /// <summary>
        /// Same layout logic as SetGrade1RewardIcon, applied to the grade-three rewards and the
        /// grade-three row.
        /// </summary>
        private void SetGrade3RewardIcon()
        {

            this.grade3Reward = NGUITools.AddChild(this.grade3, this.gradeRewardClone);
            if (this.worldClearReward.gradeThreeRewards.Count >= 3)
            {
                GameObject rewardList = this.grade3Reward.transform.Find("RewardList3").gameObject;
                rewardList.SetActive(true);
                for (int i = 0; i < this.worldClearReward.gradeThreeRewards.Count; i++)
                {
                    GameObject reward = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject;
                    reward.SetActive(true);
                    UISprite icon = reward.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                    ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeThreeRewards[i].goodsType);
                    icon.MakePixelPerfect();
                    icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeThreeRewards[i].goodsType, 3);
                    UILabel amount = reward.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                    amount.text = string.Format("x{0}", this.worldClearReward.gradeThreeRewards[i].amount);
                }
                if (this.worldClearReward.gradeThreeRewards.Count == 3)
                {
                    GameObject reward4 = rewardList.transform.Find("Reward4").gameObject;
                    reward4.SetActive(false);
                }

            }
            else if (this.worldClearReward.gradeThreeRewards.Count == 2)
            {
                GameObject rewardList = this.grade3Reward.transform.Find("RewardList2").gameObject;
                rewardList.SetActive(true);
                for (int i = 0; i < this.worldClearReward.gradeThreeRewards.Count; i++)
                {
                    GameObject reward = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject;
                    reward.SetActive(true);
                    UISprite icon = reward.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                    ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeThreeRewards[i].goodsType);
                    icon.MakePixelPerfect();
                    icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeThreeRewards[i].goodsType, 2);
                    UILabel amount = reward.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                    amount.text = string.Format("x{0}", this.worldClearReward.gradeThreeRewards[i].amount);
                }
            }
            else if (this.worldClearReward.gradeThreeRewards.Count == 1)
            {
                GameObject rewardList = this.grade3Reward.transform.Find("RewardList1").gameObject;
                rewardList.SetActive(true);
                GameObject reward1 = rewardList.transform.Find("Reward1").gameObject;
                reward1.SetActive(true);
                UISprite icon = reward1.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                ZenleTiaUtils.SetGoodsSmallIcon(icon, this.worldClearReward.gradeThreeRewards[0].goodsType);
                icon.MakePixelPerfect();
                icon.gameObject.transform.localScale = this.GetRewardIconScale(this.worldClearReward.gradeThreeRewards[0].goodsType, 1);
                UILabel amount = reward1.transform.Find("Amount").gameObject.GetComponent<UILabel>();
                amount.text = string.Format("x{0}", this.worldClearReward.gradeThreeRewards[0].amount);
            }
        }

        /// <summary>
        /// Clears all three button states, then picks one from the grade-one status. Claimable
        /// shows not-reward first and starts the accept animation that later swaps in Accept.
        /// Rewarded hides the reward icons and shows the stamp and Complete with no animation. Any
        /// other status keeps not-reward.
        /// </summary>
        private void SetGrade1ButtonStatus()
        {
            this.grade1ButtonNotReward.SetActive(false);
            this.grade1ButtonAccept.SetActive(false);
            this.grade1ButtonComplete.SetActive(false);
            if (this.worldClearReward.gradeOneRewardStatus == WorldClearRewardStatus.REWARD_EXISTS)
            {
                this.grade1ButtonNotReward.SetActive(true);
                // The coroutine runs on this component, so Unity stops it if the layer's object is
                // deactivated or destroyed partway through.
                StartCoroutine(SetGrade1AcceptAnimStep(1));
            }
            else if (this.worldClearReward.gradeOneRewardStatus == WorldClearRewardStatus.REWARDED)
            {
                // Relies on grade1Reward from SetGrade1RewardIcon, which SetWorldClearReward calls
                // before this method.
                this.grade1Reward.SetActive(false);
                this.grade1Stamp.SetActive(true);
                this.grade1ButtonComplete.SetActive(true);
            }
            else
            {
                this.grade1ButtonNotReward.SetActive(true);
            }
        }

        /// <summary>
        /// Three-step accept animation for grade one; each step starts the next as a new coroutine.
        /// Measured from the start, the gauge star effect appears at 0.5 s, the reward star burst
        /// at 2.0 s, and the box effect with the pulsing Accept button at 2.8 s, the first moment
        /// the Accept button is active.
        /// </summary>
        private IEnumerator SetGrade1AcceptAnimStep(int step)
        {
            switch (step)
            {
                case 1:
                    yield return new WaitForSeconds(0.5f);
                    SoundManager.instance.PlaySound("se_star_collection_gauge", false);
                    // The effect prefab is loaded from the world asset bundle and parented to the
                    // grade-one threshold label under the gauge.
                    GameObject effGaugeBarStarPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "EffGaugeBarStar", true);
                    this.grade1EffGaugeBarStar = NGUITools.AddChild(this.gaugeStarGoalNum1.gameObject, effGaugeBarStarPrefab);
                    GameObject effGaugeBarStarTwinkle = this.grade1EffGaugeBarStar.transform.Find("EffRotate/Twinkle").gameObject;
                    // The twinkle sits 48 units above the label for grade one; the grade-two and
                    // grade-three chains use 58.
                    effGaugeBarStarTwinkle.transform.localPosition = new Vector3(0f, 48f);
                    // Same sorting layer, one order above the panel, so the twinkle renders over
                    // the panel's widgets.
                    effGaugeBarStarTwinkle.GetComponent<Renderer>().sortingLayerName = this._rootPanel.sortingLayerName;
                    effGaugeBarStarTwinkle.GetComponent<Renderer>().sortingOrder = this._rootPanel.sortingOrder + 1;
                    yield return new WaitForSeconds(1.5f);
                    // Only the next step runs in the new coroutine; this one ends at the break.
                    StartCoroutine(SetGrade1AcceptAnimStep(2));
                    break;

                case 2:
                    SoundManager.instance.PlaySound("se_star_collection_reward", false);
                    // The gauge effect is hidden, not destroyed, and the reward star burst takes
                    // over.
                    this.grade1EffGaugeBarStar.SetActive(false);
                    this.grade1EffRewardStar.SetActive(true);
                    yield return new WaitForSeconds(0.6f);
                    // After 0.6 s, emission drops to 0 so the burst ends while the emitted
                    // particles finish.
                    ZenleTiaUtils.SetEmissionRate(this.grade1EffRewardStarParticle, 0f);
                    // The goal label stays tinted while the grade is claimable;
                    // HideResultRewardLayer sets it back after the claim.
                    this.grade1StarGoalNum.color = new Color(255, 248, 0);
                    this.grade1StarGoalNumTweenPos.PlayForward();
                    // The shake runs alongside this step and is stopped 0.5 s later by
                    // StopShakeStarGoalNum.
                    StartCoroutine(StopShakeStarGoalNum(this.grade1StarGoalNumTweenPos.gameObject, this.grade1StarGoalNumTweenPos));
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(SetGrade1AcceptAnimStep(3));
                    break;

                case 3:
                    this.grade1EffRewardStar.SetActive(false);
                    GameObject effRewardBoxStarPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "EffRewardBoxStar", true);
                    // The box effect is parented to the whole grade row. ShowResultRewardLayer
                    // hides it, and HideResultRewardLayer shows it again while the grade is still
                    // claimable.
                    this.grade1EffRewardBoxStar = NGUITools.AddChild(this.grade1, effRewardBoxStarPrefab);
                    GameObject effRewardBoxStarTwinkle = this.grade1EffRewardBoxStar.transform.Find("EffAnimation/Twinkle").gameObject;
                    effRewardBoxStarTwinkle.GetComponent<Renderer>().sortingLayerName = this._rootPanel.sortingLayerName;
                    effRewardBoxStarTwinkle.GetComponent<Renderer>().sortingOrder = this._rootPanel.sortingOrder + 1;
                    this.grade1ButtonNotReward.SetActive(false);
                    this.grade1ButtonAccept.SetActive(true);
                    // An existing tween is rewound rather than a second one added, so repeated
                    // runs reuse one component.
                    TweenScale acceptScale = this.grade1ButtonAccept.GetComponent<TweenScale>();
                    if (acceptScale == null)
                    {
                        acceptScale = this.grade1ButtonAccept.AddComponent<TweenScale>();
                    }
                    else
                    {
                        acceptScale.ResetToBeginning();
                    }
                    // Opposite x and y scales between from and to give a squash-and-stretch pulse,
                    // ping-ponging with a 0.3 s duration.
                    acceptScale.from = new Vector3(0.95f, 1.05f, 1f);
                    acceptScale.to = new Vector3(1.05f, 0.95f, 1f);
                    acceptScale.duration = 0.3f;
                    acceptScale.delay = 0f;
                    acceptScale.style = UITweener.Style.PingPong;
                    acceptScale.PlayForward();
                    break;
            }
        }

        /// <summary>
        /// Grade-two counterpart of SetGrade1ButtonStatus: it reads gradeTwoRewardStatus and starts
        /// SetGrade2AcceptAnimStep.
        /// </summary>
        private void SetGrade2ButtonStatus()
        {
            this.grade2ButtonNotReward.SetActive(false);
            this.grade2ButtonAccept.SetActive(false);
            this.grade2ButtonComplete.SetActive(false);
            if (this.worldClearReward.gradeTwoRewardStatus == WorldClearRewardStatus.REWARD_EXISTS)
            {
                this.grade2ButtonNotReward.SetActive(true);
                StartCoroutine(SetGrade2AcceptAnimStep(1));
            }
            else if (this.worldClearReward.gradeTwoRewardStatus == WorldClearRewardStatus.REWARDED)
            {
                this.grade2Reward.SetActive(false);
                this.grade2Stamp.SetActive(true);
                this.grade2ButtonComplete.SetActive(true);
            }
            else
            {
                this.grade2ButtonNotReward.SetActive(true);
            }
        }

        /// <summary>
        /// Grade-two copy of the accept animation, with the gauge twinkle at 58 and its effects
        /// tied to the grade-two label and row.
        /// </summary>
        private IEnumerator SetGrade2AcceptAnimStep(int step)
        {
            switch (step)
            {
                case 1:
                    yield return new WaitForSeconds(0.5f);
                    SoundManager.instance.PlaySound("se_star_collection_gauge", false);
                    GameObject effGaugeBarStarPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "EffGaugeBarStar", true);
                    this.grade2EffGaugeBarStar = NGUITools.AddChild(this.gaugeStarGoalNum2.gameObject, effGaugeBarStarPrefab);
                    GameObject effGaugeBarStarTwinkle = this.grade2EffGaugeBarStar.transform.Find("EffRotate/Twinkle").gameObject;
                    effGaugeBarStarTwinkle.transform.localPosition = new Vector3(0f, 58f);
                    effGaugeBarStarTwinkle.GetComponent<Renderer>().sortingLayerName = this._rootPanel.sortingLayerName;
                    effGaugeBarStarTwinkle.GetComponent<Renderer>().sortingOrder = this._rootPanel.sortingOrder + 1;
                    yield return new WaitForSeconds(1.5f);
                    StartCoroutine(SetGrade2AcceptAnimStep(2));
                    break;

                case 2:
                    SoundManager.instance.PlaySound("se_star_collection_reward", false);
                    this.grade2EffGaugeBarStar.SetActive(false);
                    this.grade2EffRewardStar.SetActive(true);
                    yield return new WaitForSeconds(0.6f);
                    ZenleTiaUtils.SetEmissionRate(this.grade2EffRewardStarParticle, 0f);
                    this.grade2StarGoalNum.color = new Color(255, 248, 0);
                    this.grade2StarGoalNumTweenPos.PlayForward();
                    StartCoroutine(StopShakeStarGoalNum(this.grade2StarGoalNumTweenPos.gameObject, this.grade2StarGoalNumTweenPos));
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(SetGrade2AcceptAnimStep(3));
                    break;

                case 3:
                    this.grade2EffRewardStar.SetActive(false);
                    GameObject effRewardBoxStarPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "EffRewardBoxStar", true);
                    this.grade2EffRewardBoxStar = NGUITools.AddChild(this.grade2, effRewardBoxStarPrefab);
                    GameObject effRewardBoxStarTwinkle = this.grade2EffRewardBoxStar.transform.Find("EffAnimation/Twinkle").gameObject;
                    effRewardBoxStarTwinkle.GetComponent<Renderer>().sortingLayerName = this._rootPanel.sortingLayerName;
                    effRewardBoxStarTwinkle.GetComponent<Renderer>().sortingOrder = this._rootPanel.sortingOrder + 1;
                    this.grade2ButtonNotReward.SetActive(false);
                    this.grade2ButtonAccept.SetActive(true);
                    TweenScale acceptScale = this.grade2ButtonAccept.GetComponent<TweenScale>();
                    if (acceptScale == null)
                    {
                        acceptScale = this.grade2ButtonAccept.AddComponent<TweenScale>();
                    }
                    else
                    {
                        acceptScale.ResetToBeginning();
                    }
                    acceptScale.from = new Vector3(0.95f, 1.05f, 1f);
                    acceptScale.to = new Vector3(1.05f, 0.95f, 1f);
                    acceptScale.duration = 0.3f;
                    acceptScale.delay = 0f;
                    acceptScale.style = UITweener.Style.PingPong;
                    acceptScale.PlayForward();
                    break;
            }
        }

        /// <summary>
        /// Grade-three counterpart of SetGrade1ButtonStatus: it reads gradeThreeRewardStatus and
        /// starts SetGrade3AcceptAnimStep.
        /// </summary>
        private void SetGrade3ButtonStatus()
        {
            this.grade3ButtonNotReward.SetActive(false);
            this.grade3ButtonAccept.SetActive(false);
            this.grade3ButtonComplete.SetActive(false);
            if (this.worldClearReward.gradeThreeRewardStatus == WorldClearRewardStatus.REWARD_EXISTS)
            {
                this.grade3ButtonNotReward.SetActive(true);
                StartCoroutine(SetGrade3AcceptAnimStep(1));
            }
            else if (this.worldClearReward.gradeThreeRewardStatus == WorldClearRewardStatus.REWARDED)
            {
                this.grade3Reward.SetActive(false);
                this.grade3Stamp.SetActive(true);
                this.grade3ButtonComplete.SetActive(true);
            }
            else
            {
                this.grade3ButtonNotReward.SetActive(true);
            }
        }

        /// <summary>
        /// Grade-three copy of the accept animation, with the gauge twinkle at 58 and its effects
        /// tied to the grade-three label and row.
        /// </summary>
        private IEnumerator SetGrade3AcceptAnimStep(int step)
        {
            switch (step)
            {
                case 1:
                    yield return new WaitForSeconds(0.5f);
                    SoundManager.instance.PlaySound("se_star_collection_gauge", false);
                    GameObject effGaugeBarStarPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "EffGaugeBarStar", true);
                    this.grade3EffGaugeBarStar = NGUITools.AddChild(this.gaugeStarGoalNum3.gameObject, effGaugeBarStarPrefab);
                    GameObject effGaugeBarStarTwinkle = this.grade3EffGaugeBarStar.transform.Find("EffRotate/Twinkle").gameObject;
                    effGaugeBarStarTwinkle.transform.localPosition = new Vector3(0f, 58f);
                    effGaugeBarStarTwinkle.GetComponent<Renderer>().sortingLayerName = this._rootPanel.sortingLayerName;
                    effGaugeBarStarTwinkle.GetComponent<Renderer>().sortingOrder = this._rootPanel.sortingOrder + 1;
                    yield return new WaitForSeconds(1.5f);
                    StartCoroutine(SetGrade3AcceptAnimStep(2));
                    break;

                case 2:
                    SoundManager.instance.PlaySound("se_star_collection_reward", false);
                    this.grade3EffGaugeBarStar.SetActive(false);
                    this.grade3EffRewardStar.SetActive(true);
                    yield return new WaitForSeconds(0.6f);
                    ZenleTiaUtils.SetEmissionRate(this.grade3EffRewardStarParticle, 0f);
                    this.grade3StarGoalNum.color = new Color(255, 248, 0);
                    this.grade3StarGoalNumTweenPos.PlayForward();
                    StartCoroutine(StopShakeStarGoalNum(this.grade3StarGoalNumTweenPos.gameObject, this.grade3StarGoalNumTweenPos));
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(SetGrade3AcceptAnimStep(3));
                    break;

                case 3:
                    this.grade3EffRewardStar.SetActive(false);
                    GameObject effRewardBoxStarPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("world", "EffRewardBoxStar", true);
                    this.grade3EffRewardBoxStar = NGUITools.AddChild(this.grade3, effRewardBoxStarPrefab);
                    GameObject effRewardBoxStarTwinkle = this.grade3EffRewardBoxStar.transform.Find("EffAnimation/Twinkle").gameObject;
                    effRewardBoxStarTwinkle.GetComponent<Renderer>().sortingLayerName = this._rootPanel.sortingLayerName;
                    effRewardBoxStarTwinkle.GetComponent<Renderer>().sortingOrder = this._rootPanel.sortingOrder + 1;
                    this.grade3ButtonNotReward.SetActive(false);
                    this.grade3ButtonAccept.SetActive(true);
                    TweenScale acceptScale = this.grade3ButtonAccept.GetComponent<TweenScale>();
                    if (acceptScale == null)
                    {
                        acceptScale = this.grade3ButtonAccept.AddComponent<TweenScale>();
                    }
                    else
                    {
                        acceptScale.ResetToBeginning();
                    }
                    acceptScale.from = new Vector3(0.95f, 1.05f, 1f);
                    acceptScale.to = new Vector3(1.05f, 0.95f, 1f);
                    acceptScale.duration = 0.3f;
                    acceptScale.delay = 0f;
                    acceptScale.style = UITweener.Style.PingPong;
                    acceptScale.PlayForward();
                    break;
            }
        }

        /// <summary>
        /// After 0.5 s, disables the goal-label shake tween and puts the label back at local x = 0,
        /// keeping y, so it comes to rest at the same place wherever the shake stopped.
        /// </summary>
        private IEnumerator StopShakeStarGoalNum(GameObject go, TweenPosition tweenPosition)
        {
            yield return new WaitForSeconds(0.5f);
            tweenPosition.enabled = false;
            go.transform.localPosition = new Vector3(0f, go.transform.localPosition.y);
        }

        /// <summary>
        /// Claims one grade, numbered 1 to 3, for this world. On success it marks the grade
        /// rewarded locally, which may fire the completion callback, and then opens the result
        /// panel. On failure it clears that grade's click flag so the guard stops blocking, and
        /// closes the whole popup.
        /// </summary>
        private void WorldRewardRecv(int grade)
        {
            Hashtable parameter = new Hashtable();
            parameter.Add("worldNum", this.worldInfo.num);
            // grade is sent as given, using the same 1–3 numbering as the Accept handlers.
            parameter.Add("grade", grade);
            ApiRequest.WorldRewardRecv(parameter).Call(delegate(Result result)
            {
                // SetRewardGrade runs before the panel opens, so HideResultRewardLayer later sees
                // this grade as REWARDED and does not bring back its box effect.
                this.SetRewardGrade(grade);
                this.ShowResultRewardLayer(grade);
            }, delegate(ApiErrorType apiErrorType)
            {
                if (grade == 1)
                {
                    this.grade1ButtonClicked = false;
                }
                if (grade == 2)
                {
                    this.grade2ButtonClicked = false;
                }
                if (grade == 3)
                {
                    this.grade3ButtonClicked = false;
                }
                Close();
            }, null);
        }

        /// <summary>
        /// Opens the result panel for a claimed grade. It routes the base layer's back hook to
        /// HideResultRewardLayer, records the grade, hides every grade's box effect, picks the
        /// layout by reward count from 1 to 4, and writes one localized line per reward.
        /// </summary>
        private void ShowResultRewardLayer(int grade)
        {
            // backBtn and isNextAction are base-layer fields, and HideResultRewardLayer clears
            // both.
            this.backBtn = new Action(this.HideResultRewardLayer);
            this.isNextAction = true;
            SoundManager.instance.PlaySound("result_global_ranking", false);
            this.clickedGradeNumber = grade;
            List<Goods> reward = null;
            GameObject rewardList = null;
            // Box effects exist only for grades whose accept animation reached step 3, hence the
            // null checks.
            if (this.grade1EffRewardBoxStar != null)
            {
                this.grade1EffRewardBoxStar.SetActive(false);
            }
            if (this.grade2EffRewardBoxStar != null)
            {
                this.grade2EffRewardBoxStar.SetActive(false);
            }
            if (this.grade3EffRewardBoxStar != null)
            {
                this.grade3EffRewardBoxStar.SetActive(false);
            }
            if (grade == 1)
            {
                reward = this.worldClearReward.gradeOneRewards;
            }
            else if (grade == 2)
            {
                reward = this.worldClearReward.gradeTwoRewards;
            }
            else if (grade == 3)
            {
                reward = this.worldClearReward.gradeThreeRewards;
            }
            // All layouts are turned off first so that only the one chosen below is visible.
            this.resultRewardList1.SetActive(false);
            this.resultRewardList2.SetActive(false);
            this.resultRewardList3.SetActive(false);
            this.resultRewardList4.SetActive(false);
            // Layouts exist for one to four rewards.
            if (reward.Count == 1)
            {
                rewardList = this.resultRewardList1;
            }
            else if (reward.Count == 2)
            {
                rewardList = this.resultRewardList2;
            }
            else if (reward.Count == 3)
            {
                rewardList = this.resultRewardList3;
            }
            else if (reward.Count == 4)
            {
                rewardList = this.resultRewardList4;
            }
            this.resultRewardlayer.SetActive(true);
            rewardList.SetActive(true);
            // The description is rebuilt from empty on every open.
            this.resultDescription.text = string.Empty;
            for (int i = 0; i < reward.Count; i++)
            {
                // In the result layouts the slot itself carries the UISprite, unlike the grade
                // rows, where it sits on an Icon child.
                UISprite icon = rewardList.transform.Find(string.Format("Reward{0}", i + 1)).gameObject.GetComponent<UISprite>();
                ZenleTiaUtils.SetGoodsLargeIcon(icon, reward[i].goodsType);
                icon.MakePixelPerfect();
                // Each line is the localized result template, with the localized item name as {0}
                // and the amount as {1}.
                this.resultDescription.text = this.resultDescription.text + string.Format(I2.Loc.ScriptLocalization.Get("Text.StarCollectionReward.ResultReward"), I2.Loc.ScriptLocalization.Get(ZenleTiaUtils.GetItemAssetInfo(reward[i].goodsType).name), reward[i].amount);
                // Newlines go only between lines: three rewards give three lines joined by two
                // newlines, with none at the end.
                if (i < (reward.Count - 1))
                {
                    this.resultDescription.text = this.resultDescription.text + "\n";
                }
            }
        }

        /// <summary>
        /// Closes the result panel and settles the claimed grade's row. Box effects come back only
        /// for grades still claimable; the claimed grade is already REWARDED through
        /// SetRewardGrade, so its effect stays hidden. The claimed grade's goal label loses its
        /// tint, Accept gives way to Complete, the reward icons hide and the stamp animates in.
        /// Clearing all three click flags at the end is what unblocks the Accept handlers again.
        /// </summary>
        private void HideResultRewardLayer()
        {
            this.backBtn = null;
            this.isNextAction = false;
            if ((this.worldClearReward.gradeOneRewardStatus == WorldClearRewardStatus.REWARD_EXISTS) && (this.grade1EffRewardBoxStar != null))
            {
                this.grade1EffRewardBoxStar.SetActive(true);
            }
            if ((this.worldClearReward.gradeTwoRewardStatus == WorldClearRewardStatus.REWARD_EXISTS) && (this.grade2EffRewardBoxStar != null))
            {
                this.grade2EffRewardBoxStar.SetActive(true);
            }
            if ((this.worldClearReward.gradeThreeRewardStatus == WorldClearRewardStatus.REWARD_EXISTS) && (this.grade3EffRewardBoxStar != null))
            {
                this.grade3EffRewardBoxStar.SetActive(true);
            }
            this.resultRewardlayer.SetActive(false);
            // A clickedGradeNumber of 0 matches none of these branches, so only the grade recorded
            // by ShowResultRewardLayer changes.
            if (this.clickedGradeNumber == 1)
            {
                this.grade1StarGoalNum.color = new Color(255, 255, 255);
                this.grade1ButtonAccept.SetActive(false);
                this.grade1ButtonComplete.SetActive(true);
                this.grade1Reward.SetActive(false);
                ShowGradeStamp(this.clickedGradeNumber, this.grade1Stamp);
            }
            else if (this.clickedGradeNumber == 2)
            {
                this.grade2StarGoalNum.color = new Color(255, 255, 255);
                this.grade2ButtonAccept.SetActive(false);
                this.grade2ButtonComplete.SetActive(true);
                this.grade2Reward.SetActive(false);
                ShowGradeStamp(this.clickedGradeNumber, this.grade2Stamp);
            }
            else if (this.clickedGradeNumber == 3)
            {
                this.grade3StarGoalNum.color = new Color(255, 255, 255);
                this.grade3ButtonAccept.SetActive(false);
                this.grade3ButtonComplete.SetActive(true);
                this.grade3Reward.SetActive(false);
                ShowGradeStamp(this.clickedGradeNumber, this.grade3Stamp);
            }
            this.grade1ButtonClicked = false;
            this.grade2ButtonClicked = false;
            this.grade3ButtonClicked = false;
            this.clickedGradeNumber = 0;
        }

        /// <summary>
        /// Plays the stamp landing: it scales from 4× down to 1× and fades alpha from 0.5 to 1 over
        /// 0.2 s, then gives a short horizontal shake. Tweens already on the stamp are rewound and
        /// reused, so the animation can replay on the same object.
        /// </summary>
        private void ShowGradeStamp(int grade, GameObject go)
        {
            SoundManager.instance.PlaySound("se_stamp_event", false);
            go.SetActive(true);
            TweenScale gradeStampSc = go.GetComponent<TweenScale>();
            if (gradeStampSc == null)
            {
                gradeStampSc = go.AddComponent<TweenScale>();
            }
            else
            {
                gradeStampSc.ResetToBeginning();
            }
            // Starting at four times the final size makes the stamp shrink onto the row as it
            // fades in.
            gradeStampSc.from = new Vector3(4f, 4f, 1f);
            gradeStampSc.to = new Vector3(1f, 1f, 1f);
            gradeStampSc.duration = 0.2f;
            gradeStampSc.delay = 0f;
            // EventDelegate.Set replaces any earlier onFinished handlers, so replays do not stack
            // shakes.
            EventDelegate.Set(gradeStampSc.onFinished, delegate()
            {
                TweenPosition gradeStampPos = go.GetComponent<TweenPosition>();
                if (gradeStampPos == null)
                {
                    gradeStampPos = go.AddComponent<TweenPosition>();
                }
                else
                {
                    gradeStampPos.ResetToBeginning();
                }
                // The shake spans 2 units on either side of the stamp's x at the moment the scale
                // tween finishes, flipping every 0.03 s.
                gradeStampPos.from = new Vector3(go.transform.localPosition.x - 2, go.transform.localPosition.y, 0);
                gradeStampPos.to = new Vector3(go.transform.localPosition.x + 2, go.transform.localPosition.y, 0);
                gradeStampPos.duration = 0.03f;
                gradeStampPos.style = UITweener.Style.PingPong;
                gradeStampPos.delay = 0f;
                gradeStampPos.PlayForward();
                // The shake ping-pongs until StopShakeGradeStamp disables it 0.3 s later.
                StartCoroutine(StopShakeGradeStamp(go, gradeStampPos));
            }
            );
            gradeStampSc.PlayForward();
            TweenAlpha gradeStampAlpha = go.GetComponent<TweenAlpha>();
            if (gradeStampAlpha == null)
            {
                gradeStampAlpha = go.AddComponent<TweenAlpha>();
            }
            else
            {
                gradeStampAlpha.ResetToBeginning();
            }
            // The fade runs alongside the scale tween with the same 0.2 s duration, so both finish
            // together.
            gradeStampAlpha.from = 0.5f;
            gradeStampAlpha.to = 1f;
            gradeStampAlpha.duration = 0.2f;
            gradeStampAlpha.delay = 0f;
            gradeStampAlpha.PlayForward();
        }

        /// <summary>
        /// Ends the stamp shake after 0.3 s and sets x to 0, keeping y.
        /// </summary>
        private IEnumerator StopShakeGradeStamp(GameObject go, TweenPosition tweenPosition)
        {
            yield return new WaitForSeconds(0.3f);
            tweenPosition.enabled = false;
            go.transform.localPosition = new Vector3(0f, go.transform.localPosition.y);
        }

        /// <summary>
        /// Accept handler for grade one. The three flags together allow only one claim request at a
        /// time across all grades, until HideResultRewardLayer or a failed request clears them.
        /// </summary>
        private void OnGrade1RewardAccept()
        {
            if ((!this.grade1ButtonClicked && !this.grade2ButtonClicked) && !this.grade3ButtonClicked)
            {
                this.grade1ButtonClicked = true;
                WorldRewardRecv(1);
            }
        }

        /// <summary>
        /// Accept handler for grade two, under the same shared guard.
        /// </summary>
        private void OnGrade2RewardAccept()
        {
            if ((!this.grade1ButtonClicked && !this.grade2ButtonClicked) && !this.grade3ButtonClicked)
            {
                this.grade2ButtonClicked = true;
                WorldRewardRecv(2);
            }
        }

        /// <summary>
        /// Accept handler for grade three, under the same shared guard.
        /// </summary>
        private void OnGrade3RewardAccept()
        {
            if ((!this.grade1ButtonClicked && !this.grade2ButtonClicked) && !this.grade3ButtonClicked)
            {
                this.grade3ButtonClicked = true;
                WorldRewardRecv(3);
            }
        }

        /// <summary>
        /// Mirrors a successful claim in the local data, then checks whether every grade is
        /// settled. A grade outside 1–3 changes nothing but still runs the check.
        /// </summary>
        private void SetRewardGrade(int grade)
        {
            if (grade == 1)
            {
                this.worldClearReward.gradeOneRewardStatus = WorldClearRewardStatus.REWARDED;
            }
            else if (grade == 2)
            {
                this.worldClearReward.gradeTwoRewardStatus = WorldClearRewardStatus.REWARDED;
            }
            else if (grade == 3)
            {
                this.worldClearReward.gradeThreeRewardStatus = WorldClearRewardStatus.REWARDED;
            }
            CheckAllReward();
        }

        /// <summary>
        /// Fires the completion callback and removes this world from SharedData's rewardExistWorlds
        /// when no grade is REWARD_EXISTS. Only that status counts as pending, so a grade that is
        /// neither claimable nor rewarded does not hold the callback back. For example, grade one
        /// REWARDED with grades two and three not yet reached passes. It runs after each successful
        /// claim, so it fires on the claim that leaves no grade claimable.
        /// </summary>
        private void CheckAllReward()
        {
            if (this.worldClearReward.gradeOneRewardStatus == WorldClearRewardStatus.REWARD_EXISTS)
            {
                return;
            }
            if (this.worldClearReward.gradeTwoRewardStatus == WorldClearRewardStatus.REWARD_EXISTS)
            {
                return;
            }
            if (this.worldClearReward.gradeThreeRewardStatus == WorldClearRewardStatus.REWARD_EXISTS)
            {
                return;
            }
            // The callback runs before the world is removed from the shared set.
            this.allRewardAction();
            SharedData.instance.rewardExistWorlds.Remove(this.worldInfo.num);
        }

        /// <summary>
        /// Maps a goods type to a sprite name: the _s suffix for Small and _l for any other size.
        /// Types without a case, such as SPADE or BLIND_ITEM, return an empty string.
        /// </summary>
        private string GetRewardIconName(GoodsType goodsType, IconSize iconSize)
        {
            switch (goodsType)
            {
                case GoodsType.COIN:
                    return ((iconSize != IconSize.Small) ? "coin_l" : "coin_s");

                case GoodsType.DIAMOND:
                    return ((iconSize != IconSize.Small) ? "gem_l" : "gem_s");

                case GoodsType.HEART:
                    return ((iconSize != IconSize.Small) ? "heart_l" : "heart_s");

                case GoodsType.HAMMER_ITEM:
                    return ((iconSize != IconSize.Small) ? "bs_l" : "bs_s");

                case GoodsType.HINT_ITEM:
                    return ((iconSize != IconSize.Small) ? "hc_l" : "hc_s");

                case GoodsType.SHUFFLE_ITEM:
                    return ((iconSize != IconSize.Small) ? "sh_l" : "sh_s");

                case GoodsType.TIME_EXTENDER_10_COUPON:
                    return ((iconSize != IconSize.Small) ? "10tp_l" : "10tp_s");

                case GoodsType.TIME_EXTENDER_20_COUPON:
                    return ((iconSize != IconSize.Small) ? "20tp_l" : "20tp_s");

                case GoodsType.PREMIUM_PET_SPIN_COUPON:
                    return ((iconSize != IconSize.Small) ? "ppc_l" : "ppc_s");

                case GoodsType.NORMAL_PET_SPIN_COUPON:
                    return ((iconSize != IconSize.Small) ? "pc_l" : "pc_s");

                case GoodsType.WORLD_OPEN_COUPON:
                    return ((iconSize != IconSize.Small) ? "goc_l" : "goc_s");
            }
            return string.Empty;
        }

        /// <summary>
        /// Icon scale for a reward slot in a grade row. listType is the size of the list the icon
        /// sits in: 1, 2, or 3 for three or more rewards. Currencies (coin, diamond, heart, spade)
        /// use 1, 0.8 and 0.78, while items, coupons and every other type use 0.8, 0.65 and 0.6.
        /// Any other listType keeps 1, and z stays 1 in every case; a HINT_ITEM in a two-reward row
        /// gets 0.65.
        /// </summary>
        private Vector3 GetRewardIconScale(GoodsType goodsType, int listType)
        {
            Vector3 ret = new Vector3(1f, 1f, 1f);
            switch (goodsType)
            {
                case GoodsType.COIN:
                case GoodsType.DIAMOND:
                case GoodsType.HEART:
                case GoodsType.SPADE:
                    {
                        if (listType == 1)
                        {
                            ret.x = 1f;
                            ret.y = 1f;
                        }
                        else if (listType == 2)
                        {
                            ret.x = 0.8f;
                            ret.y = 0.8f;
                        }
                        else if (listType == 3)
                        {
                            ret.x = 0.78f;
                            ret.y = 0.78f;
                        }
                        break;
                    }
                case GoodsType.HAMMER_ITEM:
                case GoodsType.HINT_ITEM:
                case GoodsType.SHUFFLE_ITEM:
                case GoodsType.WORLD_OPEN_COUPON:
                case GoodsType.TIME_EXTENDER_10_COUPON:
                case GoodsType.TIME_EXTENDER_20_COUPON:
                case GoodsType.PREMIUM_PET_SPIN_COUPON:
                case GoodsType.NORMAL_PET_SPIN_COUPON:
                case GoodsType.BLIND_ITEM:
                    {
                        if (listType == 1)
                        {
                            ret.x = 0.8f;
                            ret.y = 0.8f;
                        }
                        else if (listType == 2)
                        {
                            ret.x = 0.65f;
                            ret.y = 0.65f;
                        }
                        else if (listType == 3)
                        {
                            ret.x = 0.6f;
                            ret.y = 0.6f;
                        }
                        break;
                    }
                // Unlisted types get the same scales as the item group.
                default:
                    {
                        if (listType == 1)
                        {
                            ret.x = 0.8f;
                            ret.y = 0.8f;
                        }
                        else if (listType == 2)
                        {
                            ret.x = 0.65f;
                            ret.y = 0.65f;
                        }
                        else if (listType == 3)
                        {
                            ret.x = 0.6f;
                            ret.y = 0.6f;
                        }
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Closes through the base layer while the world initializer instance exists; otherwise it
        /// asks SceneManager to hide the layer.
        /// </summary>
        protected override void Close()
        {
            if (World.WorldInitializer.instance != null)
            {
                base.Close();
            }
            else
            {
                SceneManager.instance.HideLayer(null);
            }
        }

        /// <summary>
        /// Size selector for GetRewardIconName, choosing between the _s and _l sprite names.
        /// </summary>
        private enum IconSize
        {
            Small,
            Large
        }
    }
}

/*
 * Shows one item reward from a BossStageReward, chosen by a BossBonusResultDisplayStep. Initialize
 * takes the second reward for REWARD2 and the event reward for every other step, and closes the
 * layer when an argument is missing or the chosen slot is NONE. Start waits for Initialize, shows
 * the layer and re-enables touch, then shows the item with a scale-in and spark or closes. Close
 * hides the layer and calls ResultManager.NextStep.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MessagePack;
using UnityEngine;

using Zenletia;
using Zenletia.Battle;
using Zenletia.Chat;
using Zenletia.Event;
using Zenletia.Game;
using Zenletia.Global;
using Zenletia.Model;
using Zenletia.Outgame;
using Zenletia.Notice;
using Zenletia.Support;
using Zenletia.Web;
using Zenletia.World;
using Zenletia.WorldMap;

/// <summary>
/// レイヤー
/// </summary>
public class IngameChestBossBonusRewardLayer : LayerManager
{
    //セットアップ前の待機

	public override void Initialize(params object[] param) {
		base.Initialize (param);

        BossBonusResultDisplayStep rewardStep;

        // A missing or wrong argument closes the layer and ends Initialize there.
        if (param.Length > 0 && param[0] is BossStageReward && param[0] != null && TreasureInspector.instance.treasureBookList != null)
        {
            bossStageReward = (BossStageReward)param[0];
        }
        else
        {
            Close();
            return;
        }

        if (param.Length > 1 && param[1] is BossBonusResultDisplayStep && param[1] != null)
        {
            rewardStep = (BossBonusResultDisplayStep)param[1];
        }
        else
        {
            Close();
            return;
        }

        // Valid arguments still close the layer when the slot for the step is empty, for example
        // REWARD2 with reward2 set to NONE.
        if (bossStageReward == null || (rewardStep == BossBonusResultDisplayStep.REWARD2 && bossStageReward.reward2 == GoodsType.NONE) || (rewardStep == BossBonusResultDisplayStep.EVENT_REWARD && bossStageReward.eventReward == GoodsType.NONE))
        {
            Close();
            return;
        }

        // Any step other than REWARD2 reads the event reward fields.
        if (rewardStep == BossBonusResultDisplayStep.REWARD2)
        {
            rewardType = bossStageReward.reward2;
            rewardAmount = bossStageReward.rewardAmount2;
        }
        else
        {
            rewardType = bossStageReward.eventReward;
            rewardAmount = bossStageReward.eventRewardAmount;
        }

        initialized = true;
    }

    IEnumerator Start () 
    {
        if(SceneManager.instance != null)
        {
            SceneManager.instance.DisableTouchScreen(SceneManager.DISABLE_TOUCH_SCREEN_LAYER_INDEX.LAYER);
        }
        // Waits until Initialize has run. If Initialize closed the layer, initialized stays false
        // and this keeps waiting.
        while (!initialized || bossStageReward == null)
        {
            yield return null;
        }
        //報酬のセットとアニメーションの開始
        var ht = new Hashtable();
        ht.Add("direction", LayerManager.Direction.NONE);
        ht.Add("duration", 0f);
        Show(() => {
            SceneManager.instance.EnableTouchScreen();
            if (bossStageReward != null && rewardType != GoodsType.NONE)
            {
                ShowItem();
            }
            else
            {
                Close();
            }
        }, ht, false);
    }

  void ShowItem()
    {
        // The atlas and icon are looked up from the reward type, and MakePixelPerfect sizes the
        // sprite to that icon.
        resultItemSprite.atlas = ZenleTiaUtils.GetGoodsAtlas("world",rewardType);
        resultItemSprite.spriteName = ZenleTiaUtils.GetItemAssetInfo(rewardType).largeIcon;
        resultItemSprite.MakePixelPerfect();
        // The item's name term comes from the numeric GoodsType value, for example
        // "Text.Item.2.Name".
        resultItemName.text = string.Format(ScriptLocalization.Get("Text.RandomBox.Result.Description"), ScriptLocalization.Get("Text.RandomBox.Got"), ScriptLocalization.Get("Text.Item." + (int)rewardType + ".Name"),rewardAmount);
        itemObject.SetActive(true);
        TweenScale tween = itemObject.GetComponent<TweenScale>();
        // The spark appears only when the scale-in tween finishes.
        EventDelegate.Set(tween.onFinished, delegate() { sparkEffect.SetActive(true); });
        tween.PlayForward();
        SoundManager.instance.PlaySound("se_box_getitem");
    }

    /// <summary>
    /// NextStep runs inside HideLayer's callback, so the result flow continues only once the layer
    /// is hidden. gameManager comes from GetRefObject.
    /// </summary>
    void Close()
    {
        SceneManager.instance.HideLayer(() => {
            gameManager.GetComponent<ResultManager>().NextStep();
        });
    }

    /// <summary>
    /// Hides the pet, item and spark objects so that only ShowItem reveals anything. The pet object
    /// is not shown again in this class.
    /// </summary>
    override protected void GetRefObject ()
    {
        gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
        petObject = this.transform.Find ("ResultPet").gameObject;
        itemObject = this.transform.Find ("ResultItem").gameObject;
        Transform infoTransform = this.transform.Find("ResultPet/Pet_Info");
        infoTransform.Find ("Skill").gameObject.AddComponent<PetSkillDescriptionPanel> ();
        resultItemSprite = this.transform.Find ("ResultItem/Item").gameObject.GetComponent<UISprite> ();
        resultItemName = this.transform.Find ("ResultItem/Description").gameObject.GetComponent<UILabel> ();
        sparkEffect = this.transform.Find ("Spark").gameObject;
        petObject.SetActive (false);
        itemObject.SetActive (false);
        sparkEffect.gameObject.SetActive (false);
    }

    GameObject petObject;

    // 入手アイテム関係
    GameObject itemObject;

    // 特別演出関係
    GameObject sparkEffect;

    GameManager gameManager;

    BossStageReward bossStageReward;
    private GoodsType rewardType;
    private int rewardAmount;
    UISprite resultItemSprite;

    UILabel resultItemName;

    private bool initialized = false;

}

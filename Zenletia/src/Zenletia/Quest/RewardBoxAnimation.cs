/*
 * Plays the quest world clear reward as a box that appears, is tapped open and reveals the goods
 * won. ShowBox must run first: it activates the object, stores the reward type, goods and amount,
 * picks the closed and open box sprites, fills the preview icons and plays appear. OnClickBox then
 * plays pop on the animator that ShowBox cached, and ChangeResultItemName builds the result text
 * from the stored values.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.Quest {
  public class RewardBoxAnimation : MonoBehaviour {
    public UISprite resultItemSprite;
    public UILabel resultItemName;
    public GameObject box;
    public UISprite[] rewardItem;
    public GameObject clear;

    private UISprite closeBoxSprite;
    private UISprite openBoxSprite;

    private Animator animator;

    private RewardType  rewardType;
    private GoodsType   goodsType;
    /// <summary>
    /// Defaults to 1 until ShowBox stores the real amount.
    /// </summary>
    private int     goodsAmount = 1;

    public void ShowBox ( RewardType resultRewardType, GoodsType resultGoodsType, int resultGoodsAmount, RandomGoods randomGoods ) {
      gameObject.SetActive(true);

      animator = GetComponent<Animator>();

      rewardType = resultRewardType;
      goodsType  = resultGoodsType;
      goodsAmount  = resultGoodsAmount;

      List<Goods> rewardItems = null;
      if (randomGoods != null) {
        rewardItems = randomGoods.goodsList;
      }

      // Sprites change only when both the ClosedBox and OpendBox children exist. Types without
      // their own branch, QWORLD_RANDOMBOX among them, use the diamond box pair.
      if ( null != box.transform.FindChild("ClosedBox") && null != box.transform.FindChild("OpendBox") ) {
        UISprite closeSprite = box.transform.FindChild("ClosedBox").GetComponent<UISprite>();
        UISprite openSprite  = box.transform.FindChild("OpendBox").GetComponent<UISprite>();

        if ( rewardType == RewardType.MYSTERIOUS_RANDOMBOX ) {
          closeSprite.spriteName = "rd_box_b_01";
          openSprite.spriteName = "rd_box_b_02";

        } else if ( rewardType == RewardType.HIDDEN_RANDOMBOX ) {
          closeSprite.spriteName = "rd_box_c_01";
          openSprite.spriteName = "rd_box_c_02";

        } else if ( rewardType == RewardType.QUEST_REWARD_BOX4 ) {
          closeSprite.spriteName = "rd_box_e_01";
          openSprite.spriteName = "rd_box_e_02";

        } else if ( rewardType == RewardType.QUEST_REWARD_BOX5 ) {
          closeSprite.spriteName = "rd_box_f_01";
          openSprite.spriteName = "rd_box_f_02";

        } else {
          closeSprite.spriteName = "rd_box_dia_01";
          openSprite.spriteName = "rd_box_dia_02";
        }

        closeSprite.MakePixelPerfect();
        openSprite.MakePixelPerfect();
      }

      // random goods
      if ( rewardItems != null && rewardItem != null ) {
        for ( int i=0; i<rewardItems.Count; i++ ) {
          if ( i >= rewardItem.Length ) {
            break;
          }

          ZenleTiaUtils.SetGoodsSmallIcon(rewardItem[i], rewardItems[i].goodsType);

          rewardItem[i].MakePixelPerfect();
        }
      }

      // The large result icon is set only for goods types that have asset info.
      if ( ZenleTiaUtils.GetItemAssetInfo(goodsType) != null ) {
        resultItemSprite.atlas = ZenleTiaUtils.GetGoodsAtlas("world", goodsType);
        resultItemSprite.spriteName = ZenleTiaUtils.GetItemAssetInfo(goodsType).largeIcon;
        resultItemSprite.MakePixelPerfect();
      }

      if ( null != animator ) {
        animator.Play("appear");
      }
    }

    /// <summary>
    /// Fills the result description with the localized "got" text, the item name looked up by the
    /// numeric goods type, and the amount. It reads the values that ShowBox stored.
    /// </summary>
    public void ChangeResultItemName () {
      resultItemName.text = String.Format( ScriptLocalization.Get("Text.RandomBox.Result.Description"), ScriptLocalization.Get("Text.RandomBox.Got"), ScriptLocalization.Get("Text.Item." + (int)goodsType + ".Name"), goodsAmount );
    }

    /// <summary>
    /// The collider is disabled first so the box can't be tapped again while pop plays.
    /// </summary>
    void OnClickBox () {
      box.GetComponent<BoxCollider>().enabled = false;
      animator.Play("pop");
    }

    /// <summary>
    /// Numbers 1 to 3 pick the open, get-item and ready sounds. Any other number plays nothing.
    /// </summary>
    public void OnPlaySound(int soundNo) {
      switch(soundNo){
      case 1:
        // 상자 open sound
        SoundManager.instance.PlaySound("se_box_open");
        break;
      case 2:
        // 상자 get sound
        SoundManager.instance.PlaySound("se_box_getitem");
        break;
      case 3:
        // 상자 ready sound
        SoundManager.instance.PlaySound("se_box_ready");
        break;
      }
    }

    void Close () {
      clear.SetActive(false);
    }
  }
}

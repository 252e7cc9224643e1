/*
 * Shows a single quest world clear reward as an icon, a localized description and an amount. Close
 * hides the clear panel.
 */
using I2.Loc;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.Quest {
  public class RewardItemAnimation : MonoBehaviour {
    public GameObject clear;

    public void ShowItem ( RewardType rewardType, GoodsType goodsType, int goodsAmount ) {
      gameObject.SetActive(true);

      // A NONE goods type is mapped to the coupon goods only for the pet spin coupon reward. Any
      // other NONE is logged as a warning and still passed on to the icon lookup.
      if(goodsType == GoodsType.NONE) {
        if(rewardType == RewardType.PREMIUM_PET_SPIN_COUPON) {
          goodsType = GoodsType.PREMIUM_PET_SPIN_COUPON;

          TLog.Log(new string[]{"goodsType is none... change to: ", rewardType.ToString()});
        } else {
          TLog.LogWarning(new string[]{"goodsType is none... reward type: ", rewardType.ToString()});
        }
      }

      // The icon comes from the goods type's asset info, while the description below is keyed by
      // the reward type.
      transform.FindChild("Icon").GetComponent<UISprite>().atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("world", ZenleTiaUtils.GetItemAssetInfo(goodsType).atlasName);
      transform.FindChild("Icon").GetComponent<UISprite>().spriteName = ZenleTiaUtils.GetItemAssetInfo(goodsType).largeIcon;
      transform.FindChild("Icon").GetComponent<UISprite>().MakePixelPerfect();

      transform.FindChild("Desc").GetComponent<UILabel>().text = ScriptLocalization.Get(ZenleTiaUtils.GetItemAssetInfo(rewardType).nameWithNewLine);

      // The amount shows as x followed by the number, e.g. 30 gives x30.
      transform.FindChild("Amount").GetComponent<UILabel>().text = "x" + goodsAmount.ToString();
    }

    void Close () {
      clear.SetActive(false);
    }
  }
}

using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;
using Zenletia.World;

namespace Zenletia.Quest {
  /// <summary>
  /// The special gift shown on a stage gate (prefab "StageSpecialGift", object "SpecialGift"):
  /// the goods' icon ("Icon") and amount ("Amount"). A gate that is not drawn shows no gift.
  /// </summary>
  public class StageSpecialGiftItem : MonoBehaviour {

    public void Init ( StageSpecialGift gift, STAGE_OPEN_TYPE openType ) {
      SetGift(gift);
      gameObject.SetActive(openType != STAGE_OPEN_TYPE.NOT_DRAW);
    }

    /// <summary>
    /// Shows the gift again on an item already on the gate.
    /// </summary>
    public void ActivateSpecialGift ( StageSpecialGift gift ) {
      SetGift(gift);
      gameObject.SetActive(true);
    }

    private void SetGift ( StageSpecialGift gift ) {
      UISprite icon = transform.FindChild("Icon").GetComponent<UISprite>();
      ZenleTiaUtils.SetGoodsRewardIcon(icon, gift.goodsType);
      icon.MakePixelPerfect();
      transform.FindChild("Amount").GetComponent<UILabel>().text = gift.amount.ToString();
    }
  }
}

/*
 * Fills and shows an item-result popup from a Goods value. Awake caches the Item child widgets and
 * sets the panel's sorting layer. Initialize passes its first parameter to ShowPopup, which fills
 * or hides the item panel, then shows the layer.
 */
using I2.Loc;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.World
{
    /// <summary>
    /// Popup shown on receiving goods (the layer "ItemResultLayer", opened with the Goods). A null
    /// goods hides the item panel instead of showing an item.
    /// </summary>
    public class GetItemPopup : LayerManager
    {
        Goods goods;

        GameObject item;

        UISprite itemIcon;

        UILabel itemDesc;

        UILabel itemAmount;


        void Awake()
        {
            SetRefObject();
            GetComponent<UIPanel>().sortingLayerName = SceneManager.instance.GetSortingLayerName();
        }

        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            // A first parameter that is not a Goods becomes null through the as cast and takes the
            // hidden-panel path.
            ShowPopup(param[0] as Goods);
            Show();
        }

        public void ShowPopup(Zenletia.Model.Goods goods)
        {
            this.goods = goods;
            if (goods != null)
                ShowItem();
            else
                ShowPet();
        }

        #region Layout

        void SetRefObject()
        {
            item = transform.Find("Item").gameObject;
            itemIcon = transform.Find("Item/Icon").GetComponent<UISprite>();
            itemDesc = transform.Find("Item/Desc").GetComponent<UILabel>();
            itemAmount = transform.Find("Item/Amount").GetComponent<UILabel>();
        }
        #endregion

        void ShowItem()
        {
            item.SetActive(true);

            ZenleTiaUtils.SetGoodsLargeIcon(itemIcon, goods.goodsType);
            // The icon is resized to its sprite's native pixel size after the sprite for the goods
            // type is set.
            itemIcon.MakePixelPerfect();

            itemDesc.text = ScriptLocalization.Get(ZenleTiaUtils.GetItemAssetInfo(goods.goodsType).nameWithNewLine);

            // The amount gets an "x" prefix, so 5 becomes "x5".
            itemAmount.text = "x" + goods.amount.ToString();


        }

        void ShowPet()
        {

            item.SetActive(false);
        }


        void Close()
        {
            SceneManager.instance.HideLayer();
        }
    }


}

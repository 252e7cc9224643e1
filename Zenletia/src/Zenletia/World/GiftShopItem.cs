using System;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// One product row of the gift shop: the amount of goods and the store price; a tap hands the
    /// product to OnClickItem.
    /// </summary>
    public class GiftShopItem : MonoBehaviour
    {
        public UILabel amountLabel;
        public UILabel priceLabel;

        public Action<Product> OnClickItem;

        private Product product;

        public void Init(Product product)
        {
            UpdateGiftShopItem(product);
        }

        /// <summary>
        /// Shows this product in the row, in place of the one shown so far.
        /// </summary>
        public void UpdateGiftShopItem(Product product)
        {
            this.product = product;
            amountLabel.text = product.totalGoodsAmount.ToString();
            priceLabel.text = SingletonGameobject<IAP>.instance.GetPriceString(product, " ");
        }

        private void OnClick()
        {
            if (OnClickItem != null)
            {
                OnClickItem(product);
            }
        }
    }
}

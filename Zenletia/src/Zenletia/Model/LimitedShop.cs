/*
 * Price data for a limited-shop offer, with the original price formatted as text according to the
 * purchase method or a currency code.
 */
using System;
using UnityEngine;

namespace Zenletia.Model
{
    public class LimitedShop
    {
        // Attribute : 購入方法
        public PurchaseMethod purchaseMethod { get; set; }

        // Attribute : 本来の価格（代理店コード）
        public int originalPrice { get; set; }
        public double originalPriceDollor { get; set; }
        public int originalPriceYen { get; set; }
        public int originalPriceNTDollor { get; set; }

        // Attribute : 割引率
        public int discountRate { get; set; }

        /// <summary>
        /// For IAP, a stored LANGUAGE preference equal to "Japanese" picks the yen price and any
        /// other value picks the dollar price; every other purchase method returns originalPrice as
        /// is.
        /// </summary>
        public string GetOriginalPrice()
        {
            switch (purchaseMethod)
            {
            case PurchaseMethod.IAP:
                if (PlayerPrefs.GetString("LANGUAGE").Equals(SystemLanguage.Japanese.ToString()))
                {
                    return originalPriceYen.ToString();
                }
                return originalPriceDollor.ToString();
            default:
                return originalPrice.ToString();
            }
        }

        /// <summary>
        /// Maps a currency code to a symbol followed by the price, so "JPY" with originalPriceYen
        /// 480 gives "¥480"; an unrecognised code returns "$0".
        /// </summary>
        public string GetIapOriginalPrice(string currency)
        {
            switch(currency)
            {
            case "USD":
                return "$" + originalPriceDollor.ToString();
            case "JPY":
                return '¥' + originalPriceYen.ToString();
            case "TWD":
                return "NT$" + originalPriceNTDollor.ToString();
            default:
                return "$0";
            }
        }
    }
}

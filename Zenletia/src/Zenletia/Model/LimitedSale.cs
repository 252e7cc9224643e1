using System;

namespace Zenletia.Model
{
    /// <summary>
    /// A time-limited offer; remainSeconds counts down from when the data was received.
    /// </summary>
    public class LimitedSale
    {
        // Attribute : タイプ
        public int limitedSaleType { get; set; }

        // Attribute : 商品
        public Product product { get; set; }

        // Attribute : 割引率
        public int discountRate { get; set; }

        // Attribute : ボーナス率
        public int bonusRate { get; set; }

        // Attribute : タイム
        public long remainSeconds { get; set; }

        /// <summary>
        /// Whether this sale should be shown as a popup.
        /// </summary>
        public bool popupRequired { get; set; }
    }
}

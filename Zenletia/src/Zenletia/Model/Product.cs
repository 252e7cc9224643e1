namespace Zenletia.Model
{
    /// <summary>
    /// A shop product. Prices may carry fractions; callers cast them to int for coin and diamond
    /// prices.
    /// </summary>
    public class Product
    {
        public string productId { get; set; }

        public PurchaseMethod purchaseMethod { get; set; }

        public double originalPrice { get; set; }

        public double salePrice { get; set; }

        public int totalGoodsAmount { get; set; }

        public int bonusAmount { get; set; }

        public int bonusRate { get; set; }

        public int discountRate { get; set; }

        // EquipItemButton reads UNDEFINED as "no bundle item"; an omitted value must not be one.
        public GoodsType bundleGoodsType { get; set; } = GoodsType.UNDEFINED;
    }
}

/*
 * In-app purchase record for iOS; all five values, the prices included, are held as strings rather
 * than numbers.
 */
namespace Zenletia.Model
{
    public class IosIapProduct
    {
        public string currency { get; set; } // 課金通貨
        public string displayPrice { get; set; } // 円単位の価格
        public string price { get; set; } // $単位の価格
        public string location { get; set; } // どこでやったか
        public string productId { get; set; } // 商品番号
    }
}

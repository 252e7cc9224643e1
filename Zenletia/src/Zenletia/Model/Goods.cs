/*
 * One reward or item entry: a goods type and its amount.
 */
namespace Zenletia.Model
{
    public class Goods
    {
        public GoodsType goodsType { get; set; }

        public int amount { get; set; }
    }
}

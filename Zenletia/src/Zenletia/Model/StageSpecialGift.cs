namespace Zenletia.Model
{
    /// <summary>
    /// Goods placed on a stage of the map.
    /// </summary>
    public class StageSpecialGift
    {
        public int stageNum { get; set; }

        public GoodsType goodsType { get; set; }

        public int amount { get; set; }
    }
}

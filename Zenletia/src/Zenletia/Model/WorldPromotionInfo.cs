namespace Zenletia.Model
{
    /// <summary>
    /// Promotion data for a world.
    /// </summary>
    public class WorldPromotionInfo
    {

        public WorldPromotionInfo()
        {
        }

        /// <summary>
        /// 商品群
        /// </summary>
        public ProductGroup productGroup { get; set; }

        /// <summary>
        /// 告知表示タイプ
        /// </summary>
        public PromotionType promotionType { get; set; }

        /// <summary>
        /// レート
        /// </summary>
        public int rate { get; set; }
    }

}

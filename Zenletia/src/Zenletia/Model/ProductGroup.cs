namespace Zenletia.Model
{
    /// <summary>
    /// Product group of a shop page (ShopLayer's parameter, WorldPromotionInfo).
    /// </summary>
    public enum ProductGroup
    {
        COIN,
        DIAMOND,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// How a product is paid for. The names are ItemJson keys (ZenleTiaUtils.GetItemAssetInfo).
    /// </summary>
    public enum PurchaseMethod
    {
        COIN,
        DIAMOND,
        IAP,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Promotion badge picked from a product list (EquipItemButton).
    /// </summary>
    public enum PRODUCT_PROMOTION_TYPE
    {
        NONE,
        BONUS,
        DISCOUNT,
        BUNDLE_ITEM,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Notice display type of a world promotion (WorldPromotionInfo); no member is named.
    /// </summary>
    public enum PromotionType
    {
    }
}

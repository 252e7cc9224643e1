namespace Zenletia.Model
{
    /// <summary>
    /// Expedition slot grade. The names equal the server's exploreSlotType strings, which are
    /// compared through ToString (ExploreInfo).
    /// </summary>
    public enum ExploreSlotType
    {
        // ExploreInfo.CanSlotOpen skips BRONZE, the slot that is always open.
        BRONZE = 0,
        // ExploreInfo turns (int)type + 1 into the slot grade 1..3.
        SILVER = 1,
        GOLD = 2,
    }
}

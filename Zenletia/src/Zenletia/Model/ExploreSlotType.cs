namespace Zenletia.Model
{
    /// <summary>
    /// Expedition slot grade. The names equal the server's exploreSlotType strings, which are
    /// compared through ToString (ExploreInfo:162,238).
    /// </summary>
    public enum ExploreSlotType
    {
        // ExploreInfo:311 skips (int)type == 0, the slot that is always open.
        BRONZE = 0,
        // ExploreInfo:272,284 turn (int)type + 1 into the slot grade 1..3.
        SILVER = 1,
        GOLD = 2,
    }
}

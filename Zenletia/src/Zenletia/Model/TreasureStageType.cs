namespace Zenletia.Model
{
    /// <summary>
    /// Where a treasure piece came from; filled by name from JSON strings (JsonAliasMapper).
    /// </summary>
    public enum TreasureStageType
    {
        MAGIC_STAGE,
        EXPLORE,
        REWARD,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Treasure chest found in a stage; filled by name from JSON strings (JsonAliasMapper).
    /// </summary>
    public enum TreasureBoxType
    {
        // An unknown or missing name parses to default(T) (JsonAliasMapper.StringToEnum).
        NONE = 0,
        GOLD,
        SILVER,
        BRONZE,
    }
}

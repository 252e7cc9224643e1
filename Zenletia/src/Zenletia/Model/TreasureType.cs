namespace Zenletia.Model
{
    /// <summary>
    /// Treasure kinds, filled by name from JSON strings (JsonAliasMapper); no member is named.
    /// </summary>
    public enum TreasureType
    {
    }
}

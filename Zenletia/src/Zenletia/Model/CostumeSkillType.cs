namespace Zenletia.Model
{
    /// <summary>
    /// Costume skill kinds, filled by name from JSON strings (JsonAliasMapper); no member is named.
    /// </summary>
    public enum CostumeSkillType
    {
    }
}

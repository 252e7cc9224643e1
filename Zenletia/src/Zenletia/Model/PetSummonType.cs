namespace Zenletia.Model
{
    /// <summary>
    /// Kind of a pet spin; filled by name from JSON strings (JsonAliasMapper).
    /// </summary>
    public enum PetSummonType
    {
        // SpinAnimation.Show's default, and what an unknown name parses to.
        NONE = 0,
        NORMAL,
        PREMIUM,
    }
}

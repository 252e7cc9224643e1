namespace Zenletia.Model
{
    /// <summary>
    /// Skill of an equipped treasure; filled by name from JSON strings (JsonAliasMapper).
    /// </summary>
    public enum TreasureSkillType
    {
        COIN,
        EXP,
        HEART,
        SCORE,
        SPADE,
        TIME,
        QUESTION,
        BLINKING,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Pet grade, sent as a number. PetInspector builds its summon pools from int ranges:
    /// PLATINUM..SILVER, GOLD..BRONZE and PLATINUM..GOLD plus LEGEND.
    /// </summary>
    public enum PET_GRADE
    {
        // 0, unnamed, is the grade of a pet with no skills (PetInspector); it lies outside
        // every pool.
        PLATINUM = 1,
        GOLD = 2,
        SILVER = 3,
        BRONZE = 4,
        // Outside PLATINUM..BRONZE, so in no range pool (PetInspector).
        UNIQUE = 5,
        LEGEND = 6,
    }
}

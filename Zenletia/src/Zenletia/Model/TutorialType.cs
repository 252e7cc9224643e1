namespace Zenletia.Model
{
    /// <summary>
    /// Tutorial kinds. The names are stored in PlayerPrefs "ShowedTutorials"; the numbers key
    /// SharedData.tutorials and the server's tutorial ids (IntroObject).
    /// </summary>
    public enum TutorialType
    {
        REPLAY,
        NORMAL,
        // IntroObject reads the server ids from (int)HINT up to 18.
        HINT,
        SHUFFLE,
        HAMMER,
        PET,
        TUTU_BLOCK,
        OCTOPUS_BLOCK,
        DESTINY_BLOCK,
        MOLE_BLOCK,
        FIRE_CRACKER_BLOCK,
        RUNAWAY_TUTU_BLOCK,
        JELLY_BLOCK,
    }
}

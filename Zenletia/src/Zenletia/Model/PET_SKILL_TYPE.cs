namespace Zenletia.Model
{
    /// <summary>
    /// Pet skill, sent as a number (PetSkillMeta.skillType). SceneMover names some skills by a
    /// second name; those are aliases of the PetInspector names (same description terms).
    /// </summary>
    public enum PET_SKILL_TYPE
    {
        NONE = 0,
        GOLD_BONUS,
        SCORE_UP,
        TIME_UP,
        HINT_UP,
        R_BONUS,
        HAMMER_UP,
        HINT_CREATE_UP,
        SHUFFLE_CREATE_UP,
        COLLABO_HINT_CREATE,
        SKULL_BLOCK_UP,
        TREASURE_BLOCK_UP,
        // PetInspector.IsPvpSkill counts every value above PVP_EXP_ENCOUNT as PvP.
        PVP_EXP_ENCOUNT,
        PVP_COMBO_UP,
        PVP_CREATE_LIKE_MATCH,
        PVP_ATTACK_BOMBUP,
        PVP_ATTACK_NPCUP,
        PVP_TUTU_BLOCK,

        COIN = GOLD_BONUS,
        SCORE = SCORE_UP,
        TIME = TIME_UP,
        HINT = HINT_UP,
        CREATE_HINT = HINT_CREATE_UP,
        CREATE_SHUFFLE = SHUFFLE_CREATE_UP,
        CREATE_HAMMER = HAMMER_UP,
        TREASURE = TREASURE_BLOCK_UP,
        BLINKING_BLOCK = SKULL_BLOCK_UP,
    }
}

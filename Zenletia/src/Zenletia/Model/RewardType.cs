namespace Zenletia.Model
{
    /// <summary>
    /// Kind of a quest-world reward (QuestWorld.rewardType). The names are ItemJson keys; a name
    /// shared with GoodsType keeps GoodsType's number.
    /// </summary>
    public enum RewardType
    {
        // QuestWorld.rewardType holds the pet as 6 (QuestWorldManager, StageInfoLayer).
        PET = 6,
        PREMIUM_PET_SPIN_COUPON = 21,
        MYSTERIOUS_RANDOMBOX = 100,
        QWORLD_RANDOMBOX = 101,
        HIDDEN_RANDOMBOX = 102,
        QUEST_REWARD_BOX4 = 103,
        QUEST_REWARD_BOX5 = 104,
        // StageBossBattleGameObj compares it with QuestWorld.rewardType.
        Exchange = 105,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Step of the boss-reward sequence after a cleared boss stage (ResultManager.NextStep).
    /// </summary>
    public enum BossBonusResultDisplayStep
    {
        // A fresh BossStageReward starts at NONE (ResultManager.NextStep).
        NONE = 0,
        REWARD2,
        PIECE,
        EVENT_REWARD,
        END,
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Rewards of a cleared boss stage, shown one step after another.
    /// </summary>
    public class BossStageReward
    {
        /// <summary>
        /// Client-side progress of the display sequence (ResultManager.NextStep).
        /// </summary>
        public BossBonusResultDisplayStep resultDisplayed { get; set; }

        public GoodsType reward { get; set; }

        public int rewardAmount { get; set; }

        public GoodsType reward2 { get; set; }

        public int rewardAmount2 { get; set; }

        public GoodsType eventReward { get; set; }

        public int eventRewardAmount { get; set; }

        public TreasurePieceResult bossTreasurePieceResult { get; set; }
    }
}

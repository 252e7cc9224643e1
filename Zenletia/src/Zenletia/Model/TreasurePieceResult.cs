namespace Zenletia.Model
{
    /// <summary>
    /// A treasure piece gained in a stage, with the level it brings and any reward.
    /// </summary>
    public class TreasurePieceResult
    {
        public string treasureId { get; set; }

        /// <summary>
        /// Set by the client once the piece has been shown (ResultManager.NextStep).
        /// </summary>
        public bool resultDisplayed { get; set; }

        public TreasureStageType type { get; set; }

        public TreasureBoxType boxType { get; set; }

        public bool openTreasureBox { get; set; }

        public bool levelUpgrade { get; set; }

        public int level { get; set; }

        public int nextLevel { get; set; }

        public int nextRemainPiece { get; set; }

        public int oldLevelMaxPiece { get; set; }

        /// <summary>
        /// A pet code, or below 0 for no pet.
        /// </summary>
        public int rewardPet { get; set; }

        public Goods rewardGood { get; set; }
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Bonus stage state.
    /// </summary>
    public class BonusStage
    {
        public bool bonusStagePlayable { get; set; }

        /// <summary>
        /// Copied from Result.bonusStageEvent by the client.
        /// </summary>
        public bool bonusStageEvent { get; set; }
    }
}

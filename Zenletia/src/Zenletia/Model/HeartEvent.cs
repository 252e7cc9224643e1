namespace Zenletia.Model
{
    /// <summary>
    /// A heart event (Result.heartFreeEvent, firstClearRewardHeartEvent); no member is read.
    /// </summary>
    public class HeartEvent
    {
        /// <summary>
        /// Filled by name from JSON strings (JsonAliasMapper); no member is named.
        /// </summary>
        public enum HeartEventStageType
        {
        }
    }
}

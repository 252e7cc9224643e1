namespace Zenletia.Model
{
    /// <summary>
    /// A heart event (Result.heartFreeEvent, firstClearRewardHeartEvent); no member is read yet.
    /// </summary>
    public class HeartEvent
    {
        /// <summary>
        /// Filled by name from JSON strings (JsonAliasMapper); no member is named yet.
        /// </summary>
        public enum HeartEventStageType
        {
        }
    }
}

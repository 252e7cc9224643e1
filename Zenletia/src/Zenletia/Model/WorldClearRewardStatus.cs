namespace Zenletia.Model
{
    /// <summary>
    /// State of one grade of a world's star-collection reward, sent as a number.
    /// </summary>
    public enum WorldClearRewardStatus
    {
        // 0, unnamed, is "not reached": the else branches of StarCollectionRewardLayer.
        REWARD_EXISTS = 1,
        REWARDED = 2,
    }
}

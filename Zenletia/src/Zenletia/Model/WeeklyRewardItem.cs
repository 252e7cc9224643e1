namespace Zenletia.Model
{
    /// <summary>
    /// One weekly match reward (Result.matchRewards); no member is read.
    /// </summary>
    public class WeeklyRewardItem
    {
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Rewards of a finished expedition (Result); no member is read.
    /// </summary>
    public class ExploreRewardResult
    {
    }
}

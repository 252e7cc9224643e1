namespace Zenletia.Model
{
    /// <summary>
    /// Rewards of a finished expedition (Result); no member is read yet.
    /// </summary>
    public class ExploreRewardResult
    {
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// Star ranking page answered by ISNSFriend.RequestStarRanking; no member is read.
    /// </summary>
    public class StarRankingInfo
    {
    }
}

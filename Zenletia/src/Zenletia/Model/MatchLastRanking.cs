namespace Zenletia.Model
{
    /// <summary>
    /// One entry of the last match's top ranking (Result, SharedData); no member is read.
    /// </summary>
    public class MatchLastRanking
    {
    }
}

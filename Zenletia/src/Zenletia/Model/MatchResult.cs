namespace Zenletia.Model
{
    /// <summary>
    /// Result of a match (Result); no member is read.
    /// </summary>
    public class MatchResult
    {
    }
}

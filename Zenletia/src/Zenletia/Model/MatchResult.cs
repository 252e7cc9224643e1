namespace Zenletia.Model
{
    /// <summary>
    /// Result of a match (Result); no member is read yet.
    /// </summary>
    public class MatchResult
    {
    }
}

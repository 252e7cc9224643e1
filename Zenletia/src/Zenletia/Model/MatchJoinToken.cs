namespace Zenletia.Model
{
    /// <summary>
    /// Token for joining a match (Result); no member is read.
    /// </summary>
    public class MatchJoinToken
    {
    }
}

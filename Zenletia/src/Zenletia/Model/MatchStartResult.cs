namespace Zenletia.Model
{
    /// <summary>
    /// Reply to starting a match (Result); no member is read.
    /// </summary>
    public class MatchStartResult
    {
    }
}

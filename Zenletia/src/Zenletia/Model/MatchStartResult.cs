namespace Zenletia.Model
{
    /// <summary>
    /// Reply to starting a match (Result); no member is read yet.
    /// </summary>
    public class MatchStartResult
    {
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// A friend's match-mode profile (GameFriendProfile); no member is read.
    /// </summary>
    public class MatchModeProfile
    {
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// A friend's adventure-mode profile (GameFriendProfile); no member is read.
    /// </summary>
    public class AdventureModeProfile
    {
    }
}

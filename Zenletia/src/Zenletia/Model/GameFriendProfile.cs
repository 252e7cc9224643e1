/*
 * Extends GameFriend with the friend's adventure-mode and match-mode profiles.
 */
namespace Zenletia.Model
{
    public class GameFriendProfile : GameFriend
    {
        public AdventureModeProfile adventureModeProfile { get; set; }

        public MatchModeProfile matchModeProfile { get; set; }
    }
}

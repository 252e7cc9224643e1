namespace Zenletia.Model
{
    /// <summary>
    /// The costume a friend wears (GameFriend.costume); no member is read.
    /// </summary>
    public class UserCostume
    {
    }
}

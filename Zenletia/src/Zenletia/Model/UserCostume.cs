namespace Zenletia.Model
{
    /// <summary>
    /// The costume a friend wears (GameFriend.costume); no member is read yet.
    /// </summary>
    public class UserCostume
    {
    }
}

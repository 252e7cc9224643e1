namespace Zenletia.Model
{
    /// <summary>
    /// A user's match record (Result); no member is read yet.
    /// </summary>
    public class UserMatch
    {
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// A user's match record (Result); no member is read.
    /// </summary>
    public class UserMatch
    {
    }
}

namespace Zenletia.Model
{
    /// <summary>
    /// One mailbox post (Result); no member is read yet.
    /// </summary>
    public class Post
    {
    }
}

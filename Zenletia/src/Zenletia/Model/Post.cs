namespace Zenletia.Model
{
    /// <summary>
    /// One mailbox post (Result); no member is read.
    /// </summary>
    public class Post
    {
    }
}

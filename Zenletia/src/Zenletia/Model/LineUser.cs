namespace Zenletia.Model
{
    /// <summary>
    /// A LINE user, as a friend-list entry or the sender of a gate key.
    /// </summary>
    public class LineUser
    {
        public string pictureUrl { get; set; }
    }
}

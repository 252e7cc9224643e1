namespace Zenletia.Model
{
    /// <summary>
    /// A notice banner: a small title image and a large content image, shown by orderId.
    /// </summary>
    public class EventNoticeBanner
    {
        public int orderId { get; set; }

        public string titleTextureName { get; set; }

        public string contentTextureName { get; set; }
    }
}

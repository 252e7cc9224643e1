/*
 * User mid, display name, picture URL and status message, matching GameFriend's first four
 * properties.
 */
namespace Zenletia.Model
{
    public class LineAppProfileInfo
    {
        public string mid { get; set; }
        public string displayName { get; set; }
        public string pictureUrl { get; set; }
        public string statusMessage { get; set; }
    }
}

/*
 * Stores one friend's mid, display name, picture URL and status message as settable strings.
 */
namespace Zenletia.Model {
	public class LineFriend {
		public string mid { get; set; }
		public string displayName { get; set; }
		public string pictureUrl { get; set; }
		public string statusMessage { get; set; }
	}
}

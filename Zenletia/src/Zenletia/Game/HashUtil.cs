using System.Security.Cryptography;
using System.Text;

namespace Zenletia.Game {
	/// <summary>
	/// The checksum the save sends with its figures.
	/// </summary>
	public static class HashUtil {

		/// <summary>
		/// SHA-256 of the UTF-8 text, as 64 lowercase hex digits.
		/// </summary>
		public static string digest(string text) {
			using (SHA256 sha = SHA256.Create()) {
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder hex = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash) {
					hex.Append(b.ToString("x2"));
				}
				return hex.ToString();
			}
		}
	}
}

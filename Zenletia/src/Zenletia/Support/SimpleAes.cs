using System;
using System.Security.Cryptography;
using System.Text;

namespace Zenletia.Support
{
	/// <summary>
	/// AES (CBC) with the game's fixed key and a zero IV, text in Base64. The first 16 characters of
	/// the plain text act as the IV block: Decrypt drops them.
	/// </summary>
	public class SimpleAes : IDisposable
	{
		private const int IV_LENGTH = 16;
		private readonly Aes aes;

		public SimpleAes()
		{
			aes = Aes.Create();
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("Zenletia.SimpleAes"));
			aes.IV = new byte[IV_LENGTH];
		}

		public string Encrypt(string text)
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
		}

		public string Decrypt(string text)
		{
			byte[] cipher = Convert.FromBase64String(text);
			string plain = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
			return plain.Length < IV_LENGTH ? string.Empty : plain.Substring(IV_LENGTH);
		}

		public void Dispose()
		{
			aes.Dispose();
		}
	}
}

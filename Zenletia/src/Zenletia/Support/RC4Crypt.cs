/*
 * Provides reversible byte scrambling and checksum helpers. It offers an RC4 keystream cipher over
 * byte arrays with Base64/UTF-8 string wrappers, a repeating-key XOR with optional URL escaping,
 * and a table-driven CRC32 reached through the static ComputeCRC32 overloads. It also produces
 * hex-string digests of files, of keyed byte arrays and of keyed text. All members are static, and
 * the only mutable state they share is the lazily cached default CRC table. Every digest helper
 * gets its algorithm from CreateHashAlgorithm and formats the result as uppercase hex without
 * separators.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

namespace Zenletia.Support
{
	public class RC4Crypt {
		private const string STR_MINUS = "-";

		public RC4Crypt()
		{
		}

		/// <summary>
		/// Applying this twice with the same key returns the input, because the output is the input
		/// XORed with a keystream that depends only on the key. An empty key makes the modulo throw
		/// DivideByZeroException.
		/// </summary>
		public static byte[] EnDeCrypt(string prm_key, byte[] prm_text)
		{
			int maxValue = 256;
			int[] TMP = new int[maxValue]; //arrary
			int[] key = new int[maxValue]; //array-byte

			int key_length = prm_key.Length;

			for (int i = 0; i < maxValue; i++)
			{
				// Each key character's numeric value repeats to fill 256 slots; for example, key
				// "ab" gives a,b,a,b,... Values above 255 do no harm because j is reduced mod 256.
				key[i] = prm_key[i % key_length];//mod
				TMP[i] = i;
			}

			int j = 0;
			// Key scheduling permutes the identity table using the key, and TMP stays a
			// permutation of 0..255 because only swaps occur.
			for (int i = 0; i < maxValue; i++)
			{
				j = (j + TMP[i] + key[i]) % maxValue;

				int tmp = TMP[i];
				TMP[i] = TMP[j];
				TMP[j] = tmp;
			}

			int a = 0;
			int b = 0;
			int tmp2;

			byte[] cipher = new byte[prm_text.Length];

			// TMP keeps changing for every byte, so output byte k depends on all earlier steps and
			// the loop order must be kept.
			for (int k = 0; k < prm_text.Length; k++)
			{
				a = (a + 1) % maxValue;
				b = (b + TMP[a]) % maxValue;

				int tmpx = TMP[a];
				TMP[a] = TMP[b];
				TMP[b] = tmpx;

				tmp2 = TMP[(TMP[a] + TMP[b]) % maxValue];

				cipher[k] = (byte)(prm_text[k] ^ tmp2);
			}

			return cipher;
		}
		
		public static string EncryptRC4(string prm_key, string prm_text)
		{
			// Base64 lets arbitrary cipher bytes travel as text, and DecryptRC4 undoes the steps
			// in reverse order.
			return System.Convert.ToBase64String(EnDeCrypt(prm_key, Encoding.UTF8.GetBytes(prm_text)));
		}

		public static string DecryptRC4(string prm_key, string prm_text)
		{
			return Encoding.UTF8.GetString(EnDeCrypt(prm_key, System.Convert.FromBase64String(prm_text)));
		}

		private sealed class CRC32 : HashAlgorithm
		{
			public const uint DEFAULT_POLYNOMIAL = 0xEDB88320;
			public const uint DEFAULT_SEED       = 0xFFFFFFFF;

			/// <summary>
			/// Shared across instances and filled on first use with the default polynomial; any
			/// other polynomial rebuilds its table on every call.
			/// </summary>
			private static uint[] m_DefaultTable;

			private readonly uint m_Seed;
			private readonly uint[] m_Table;
			private uint m_Hash;

			public CRC32() : this(DEFAULT_POLYNOMIAL, DEFAULT_SEED)
			{
			}
			public CRC32(uint polynomial, uint seed)
			{
				this.m_Table = InitializeTable(polynomial);
				this.m_Seed = this.m_Hash = seed;
			}

			public override int HashSize
			{
				get
				{
					return 32;
				}
			}

			public override void Initialize()
			{
				this.m_Hash = this.m_Seed;
			}


			public static uint Compute(byte[] buffer)
			{
				return Compute(DEFAULT_SEED, buffer);
			}
			public static uint Compute(uint seed, byte[] buffer)
			{
				return Compute(DEFAULT_POLYNOMIAL, seed, buffer);
			}
			public static uint Compute(uint polynomial, uint seed, byte[] buffer)
			{
				// The final complement pairs with the all-ones seed. For example, an empty buffer
				// leaves the seed unchanged, and ~0xFFFFFFFF gives 0.
				return ~CalculateHash(InitializeTable(polynomial), seed, buffer, 0, buffer.Length);
			}


			protected override void HashCore(byte[] buffer, int start, int length)
			{
				// Folds each block into the running m_Hash so that HashAlgorithm can stream data;
				// Initialize resets it to the seed.
				this.m_Hash = CalculateHash(this.m_Table, this.m_Hash, buffer, start, length);
			}

			protected override byte[] HashFinal()
			{
				// The result is big-endian whatever the platform's byte order.
				var hashBuffer = UInt32ToBigEndianBytes(~this.m_Hash);
				this.HashValue = hashBuffer;
				return hashBuffer;
			}

			private static uint[] InitializeTable(uint polynomial)
			{
				if (polynomial == DEFAULT_POLYNOMIAL && m_DefaultTable != null)
				{
					return m_DefaultTable;
				}

				var createTable = new uint[256];
				// Each entry is its index run through eight shift-and-conditional-XOR steps,
				// working from the low bits first.
				for (int i = 0; i < 256; i++)
				{
					var entry = (uint)i;
					for (int j = 0; j < 8; j++)
					{
						if ((entry & 1) == 1)
						{
							entry = (entry >> 1) ^ polynomial;
						}
						else
						{
							entry = entry >> 1;
						}
					}

					createTable[i] = entry;
				}

				if (polynomial == DEFAULT_POLYNOMIAL)
				{
					m_DefaultTable = createTable;
				}

				return createTable;
			}

			private static uint CalculateHash(uint[] table, uint seed, IList<byte> buffer, int start, int size)
			{
				var hash = seed;
				for (var i = start; i < start + size; i++)
				{
					// The running hash's low byte XOR the input byte picks a table entry, which is
					// folded into the hash shifted down one byte.
					hash = (hash >> 8) ^ table[buffer[i] ^ hash & 0xff];
				}
				return hash;
			}

			private static byte[] UInt32ToBigEndianBytes(uint uint32)
			{
				var result = BitConverter.GetBytes(uint32);

				if (BitConverter.IsLittleEndian)
					Array.Reverse(result);

				return result;
			}
		}

		public static uint ComputeCRC32(byte[] buffer)
		{
			return RC4Crypt.CRC32.Compute(RC4Crypt.CRC32.DEFAULT_SEED, buffer);
		}

		public static uint ComputeCRC32(uint seed, byte[] buffer)
		{
			return RC4Crypt.CRC32.Compute(RC4Crypt.CRC32.DEFAULT_POLYNOMIAL, seed, buffer);
		}

		public static uint ComputeCRC32(uint polynomial, uint seed, byte[] buffer)
		{
			return RC4Crypt.CRC32.Compute(polynomial, seed, buffer);
		}
		/// <summary>
		/// key
		/// </summary>
		/// <param name="text">平文</param>
		/// <param name="key">key</param>
		/// <param name="escapeUrl">ってurlエンコードをするか</param>
		public static string XorEncodeToBase64(string text, string key, bool escapeUrl = false)
		{
			var bytes = Encoding.UTF8.GetBytes(escapeUrl == true ? UnityEngine.WWW.EscapeURL(text) : text);
			var result = new Byte[bytes.Length];

			for (var i = 0; i < bytes.Length; i++)
			{
				// Key characters repeat by index; for example, with key "ab" byte 2 uses 'a'. An
				// empty key throws DivideByZeroException, and the same XOR in XorDecodeFromBase64
				// undoes this.
				result[i] = (byte)(bytes[i] ^ key[i % key.Length]);
			}
			return System.Convert.ToBase64String(result);
		}


		/// <summary>
		/// key
		/// </summary>
		/// <param name="encoded">暗号文</param>
		/// <param name="key">key</param>
		/// <param name="unescapeUrl">ってurlデコードをするか</param>
		public static string XorDecodeFromBase64(string encoded, string key, bool unescapeUrl = false)
		{
			// When unescapeUrl is set, the Base64 input is unescaped before it is decoded.
			var bytes = Convert.FromBase64String(unescapeUrl == true ? UnityEngine.WWW.UnEscapeURL(encoded) : encoded);
			var result = new Byte[bytes.Length];

			for (var i = 0; i < bytes.Length; i++)
			{
				result[i] = (byte)(bytes[i] ^ key[i % key.Length]);
			}
			return Encoding.UTF8.GetString(result);
		}

		/// <summary>
		/// Returns the UTF-8 bytes of the same uppercase hex string FileHashHex produces, or null
		/// when the file does not exist.
		/// </summary>
		public static byte[] FileHashHexBytes(string filePath, HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
		{
			if (File.Exists(filePath))
			{
				var stream = File.OpenRead(filePath);
				HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithm);

				try
				{
					var tmp = hashAlgorithm.ComputeHash(stream);

					return Encoding.UTF8.GetBytes(BitConverter.ToString(tmp).Replace("-", string.Empty));
				}
				finally
				{
					// Closing in finally releases the file handle even when hashing throws.
					stream.Close();
				}

			}
			else
			{
				return null;
			}
		}
		public static string FileHashHex(string filePath, HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
		{
			if (File.Exists(filePath))
			{
				var stream = File.OpenRead(filePath);
				HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithm);

				try
				{
					var tmp = hashAlgorithm.ComputeHash(stream);

					return BitConverter.ToString(tmp).Replace("-", string.Empty);
				}
				finally
				{
					stream.Close();
				}

			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Sizes the result first, then copies each array at a running offset; for example, lengths
		/// 3 and 2 give 5 bytes, with the second array starting at offset 3.
		/// </summary>
		public static byte[] ConcatBytes(List<byte[]> byteList)
		{
			int length = 0;
			for (int i = 0; i < byteList.Count; i++)
			{
				length = length + byteList[i].Length;
			}
			
			byte[] ret = new byte[length];
			int offset = 0;
			for (int i = 0; i < byteList.Count; i++)
			{
				var arr = byteList[i];
				Buffer.BlockCopy(arr, 0, ret, offset, arr.Length);
				offset = offset + arr.Length;
			}
			return ret;
		}

		public static string HashKeyAndBytes(byte[] key, byte[] bytes, HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
		{
			// Key bytes come first, so the digest covers the key followed by the data.
			byte[] buf = new byte[key.Length + bytes.Length];
			Buffer.BlockCopy(key, 0, buf, 0, key.Length);
			Buffer.BlockCopy(bytes, 0, buf, key.Length, bytes.Length);
			HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithm);
			byte[] checkSum = hashAlgorithm.ComputeHash(buf);
			return BitConverter.ToString(checkSum).Replace("-", string.Empty);
		}

		public static string HashKeyAndText(string key, string text, HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
		{
			HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithm);

			string buf = key + text;
			byte[] checkSum = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(buf));

			return BitConverter.ToString(checkSum).Replace("-", string.Empty);
		}

		public static string Utf8ToString(byte[] bytes)
		{
			return Encoding.UTF8.GetString(bytes);
		}
		private static HashAlgorithm CreateHashAlgorithm(HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
		{
			switch (algorithm)
			{
				case HASH_ALGORITHM.MD5:
					return new MD5CryptoServiceProvider();
				case HASH_ALGORITHM.SHA1:
					return new SHA1CryptoServiceProvider();
				case HASH_ALGORITHM.SHA256:
					return new SHA256Managed();
				case HASH_ALGORITHM.SHA384:
					return new SHA384Managed();
				case HASH_ALGORITHM.SHA512:
					return new SHA512Managed();
				// An unrecognized value returns null, so a caller's ComputeHash would then throw
				// NullReferenceException.
				default:
					return null;
			}
		}
	}
}

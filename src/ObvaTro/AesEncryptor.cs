using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ObvaTro
{
	/// <summary>
	/// AES in CBC mode; the random IV travels in front of the cipher text, all in Base64.
	/// </summary>
	public static class AesEncryptor
	{
		static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("ObvaTro.AesEncryptor"));

		public static string Encrypt(string text)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				byte[] body = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
				return Convert.ToBase64String(aes.IV.Concat(body).ToArray());
			}
		}

		public static string DecryptString(string text)
		{
			byte[] all = Convert.FromBase64String(text);
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				return Encoding.UTF8.GetString(aes.DecryptCbc(all.Skip(16).ToArray(), all.Take(16).ToArray()));
			}
		}
	}
}

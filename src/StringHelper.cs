/*
 * Turns text into the lowercase hex MD5 of its UTF-8 bytes, and makes random strings from 62
 * letters and digits picked with UnityEngine.Random.
 */
using System.Security.Cryptography;
using System.Text;

public static class StringHelper
{
	const string RANDOM_CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string Md5Sum(string text)
	{
		StringBuilder sb = new StringBuilder();
		foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(text)))
		{
			// Two hex digits for each byte make the 16-byte digest 32 characters long.
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	public static string RandomString(int length)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < length; i++)
		{
			sb.Append(RANDOM_CHARS[UnityEngine.Random.Range(0, RANDOM_CHARS.Length)]);
		}
		return sb.ToString();
	}
}

using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The MD5 hashes that check the downloaded data files: GetHash gives the lower-case hex hash of
/// the bytes, EqulHash compares it with a stored one (case ignored).
/// </summary>
public static class MD5HAshCompare
{
	public static string GetHash(byte[] data)
	{
		if (data == null)
		{
			data = new byte[0];
		}
		using (MD5 md5 = MD5.Create())
		{
			byte[] digest = md5.ComputeHash(data);
			StringBuilder sb = new StringBuilder(digest.Length * 2);
			for (int i = 0; i < digest.Length; i++)
			{
				sb.Append(digest[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}

	/// <summary>False when no hash is stored.</summary>
	public static bool EqulHash(byte[] data, string hash)
	{
		if (string.IsNullOrEmpty(hash))
		{
			return false;
		}
		return string.Equals(GetHash(data), hash.Trim(), StringComparison.OrdinalIgnoreCase);
	}
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace AesEncrypterWindow
{
	/// <summary>
	/// AES (CBC mode, PKCS7 padding) as the data files and the login fields use it. The secret
	/// strings come from the server: the resource iv for the data files, the session token for the
	/// login fields, or the resource key and iv. A string becomes a key as its UTF-8 bytes, zero-padded
	/// to 16, 24 or 32 bytes (cut at 32); the IV is the first 16 bytes of the iv string (or of the
	/// single secret), zero-padded. Nothing else goes into the key.
	/// </summary>
	public class AesEncrypter
	{
		private readonly byte[] m_Key;

		private readonly byte[] m_IV;

		/// <summary>One secret for both the key and the IV (data-file iv or session token).</summary>
		public AesEncrypter(string secret) : this(secret, secret)
		{
		}

		public AesEncrypter(string key, string iv)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (iv == null)
			{
				throw new ArgumentNullException("iv");
			}
			m_Key = toKey(Encoding.UTF8.GetBytes(key));
			m_IV = toLength(Encoding.UTF8.GetBytes(iv), 16);
		}

		private static byte[] toKey(byte[] bytes)
		{
			if (bytes.Length <= 16)
			{
				return toLength(bytes, 16);
			}
			if (bytes.Length <= 24)
			{
				return toLength(bytes, 24);
			}
			return toLength(bytes, 32);
		}

		private static byte[] toLength(byte[] bytes, int length)
		{
			byte[] result = new byte[length];
			Array.Copy(bytes, result, Math.Min(bytes.Length, length));
			return result;
		}

		private Aes create()
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = m_Key;
			aes.IV = m_IV;
			return aes;
		}

		public byte[] encrypt(byte[] data)
		{
			using (Aes aes = create())
			{
				using (ICryptoTransform transform = aes.CreateEncryptor())
				{
					return transform.TransformFinalBlock(data, 0, data.Length);
				}
			}
		}

		public byte[] decrypt(byte[] data)
		{
			using (Aes aes = create())
			{
				using (ICryptoTransform transform = aes.CreateDecryptor())
				{
					return transform.TransformFinalBlock(data, 0, data.Length);
				}
			}
		}
	}
}

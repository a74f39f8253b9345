using System;

/// <summary>
/// Keeps item and status values encoded in memory so that they cannot be found or changed there
/// by their plain value: each value is stored as its bytes mixed with a mask chosen at random when
/// the process starts. A value only decodes with the reader of its own type.
/// </summary>
public static class EncryptDecrypt
{
	private static readonly byte[] m_Mask = createMask();

	private static byte[] createMask()
	{
		byte[] mask = new byte[8];
		new Random().NextBytes(mask);
		return mask;
	}

	private static byte[] mix(byte[] bytes)
	{
		byte[] result = new byte[bytes.Length];
		for (int i = 0; i < bytes.Length; i++)
		{
			result[i] = (byte)(bytes[i] ^ m_Mask[i % m_Mask.Length]);
		}
		return result;
	}

	private static byte[] unmix(byte[] data, int size)
	{
		if (data == null)
		{
			// Never set: reads as 0.
			return new byte[size];
		}
		if (data.Length != size)
		{
			throw new ArgumentException("EncryptDecrypt: data is not an encoded value of " + size + " bytes");
		}
		return mix(data);
	}

	public static byte[] Encrypt(int value)
	{
		return mix(BitConverter.GetBytes(value));
	}

	public static byte[] Encrypt(long value)
	{
		return mix(BitConverter.GetBytes(value));
	}

	public static byte[] Encrypt(float value)
	{
		return mix(BitConverter.GetBytes(value));
	}

	public static int DecryptToInt32(byte[] data)
	{
		return BitConverter.ToInt32(unmix(data, 4), 0);
	}

	public static long DecryptToInt64(byte[] data)
	{
		return BitConverter.ToInt64(unmix(data, 8), 0);
	}

	public static float DecryptToSingle(byte[] data)
	{
		return BitConverter.ToSingle(unmix(data, 4), 0);
	}
}

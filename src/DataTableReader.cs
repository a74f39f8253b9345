using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Sfs2X.Entities.Data;
using Sfs2X.Util;

/// <summary>
/// Reads one of the data files the server hands out (Constants.Resource.GetEnumResPath, encrypted
/// with the loading iv) as the other table loaders do: an SFSArray of byte arrays, one row each,
/// read field by field into a row helper. Runs on the loading thread.
/// </summary>
public static class DataTableReader
{
	/// <summary> The rows of the table. </summary>
	public static List<T> Read<T>(string iv, Constants.Resource.E_DataType dataType, ref StringBuilder sb) where T : new()
	{
		List<T> rows = new List<T>();

		byte[] plain = new AesEncrypterWindow.AesEncrypter(iv).decrypt(File.ReadAllBytes(Constants.Resource.GetEnumResPath(dataType)));
		SFSArray root = SFSArray.NewFromBinaryData(new ByteArray(plain));

		int count = root.Size();
		for (int i = 0; i < count; i++)
		{
			// Progress as the other loaders show it: "text(3 / 120)".
			sb.Length = 0;
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(count).Append(")");

			rows.Add((T)SFSObjectUtil.getByteArrayToObject(root.GetByteArray(i), new T()));
		}

		return rows;
	}
}

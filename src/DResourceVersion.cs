using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// One data file in the RESOURCE_VERSION reply: its name (a Constants.Resource.E_DataType name),
/// its version, server_only 1 for files the client does not use, and the file's path on the
/// resource server. Public fields are the wire order.
/// </summary>
public class DResourceVersion
{
	public string res_name;
	public int res_ver;
	public byte server_only;
	public string res_url;

	private Constants.Resource.E_DataType dataType;

	public DResourceVersion() {}

	/// <summary>False when the name is no data file that the client knows.</summary>
	public bool Init()
	{
		if (string.IsNullOrEmpty(res_name) || !Enum.IsDefined(typeof(Constants.Resource.E_DataType), res_name))
		{
			Constants.LogError("Unknown resource: ", res_name);
			return false;
		}
		dataType = (Constants.Resource.E_DataType)Enum.Parse(typeof(Constants.Resource.E_DataType), res_name);
		return true;
	}

	/// <summary>True when the stored file is not this version (or missing).</summary>
	public bool isChangeResource()
	{
		if (PlayerPrefs.GetInt(Constants.Resource.GetEnumResKey(dataType), -1) != res_ver)
		{
			return true;
		}
		return !File.Exists(Constants.Resource.GetEnumResPath(dataType));
	}

	/// <summary>
	/// Downloads the file and stores it with its version and MD5 hash. A relative res_url is taken
	/// on the game server's host when useHost is set; an absolute one is used as it is. A failed
	/// download offers a retry.
	/// </summary>
	public IEnumerator DownloadRes(int index, int maxCount, bool useHost, string ip)
	{
		string url = res_url;
		if (useHost && !url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
		{
			url = "http://" + ip + "/" + url.TrimStart('/');
		}

		while (true)
		{
			if (NonCreateSingleton<NetworkManager>.Instance != null)
			{
				NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(res_name, index, maxCount);
			}

			using (WWW www = new WWW(url))
			{
				while (!www.isDone)
				{
					yield return null;
				}

				if (string.IsNullOrEmpty(www.error))
				{
					byte[] bytes = www.bytes;
					string path = Constants.Resource.GetEnumResPath(dataType);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, bytes);
					PlayerPrefs.SetInt(Constants.Resource.GetEnumResKey(dataType), res_ver);
					PlayerPrefs.SetString(Constants.Resource.GetEnumResHashKey(dataType), MD5HAshCompare.GetHash(bytes));
					PlayerPrefs.Save();
					yield break;
				}

				Constants.LogError("Download failed: ", url, " ", www.error);
			}

			bool isRetry = false;
			GlobalMessageBox.Show(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A36), Constants.Localize.OK, go => isRetry = true, null, null);
			while (!isRetry)
			{
				yield return null;
			}
		}
	}
}

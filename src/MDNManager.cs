using System;
using System.IO;

using UnityEngine;

/// <summary>
/// The device services the game asks the platform for: the phone number (MDN) sent at login, the
/// free disk space checked while bundles download, the clipboard, and a full-screen web page.
/// This build runs on no phone, so the number is empty.
/// </summary>
public class MDNManager : Singleton<MDNManager>
{
	public const double KB = 1024.0;
	public const double MB = KB * 1024.0;
	public const double GB = MB * 1024.0;

	/// <summary>The device's phone number; empty where the device has none.</summary>
	public string MDN
	{
		get { return string.Empty; }
	}

	/// <summary>The text last copied by the game.</summary>
	public string Clipboard { get; private set; }

	/// <summary>A byte count as text in the largest fitting unit, e.g. "2.00 GB" or "512 B".</summary>
	public static string memoryFormatter(long bytes)
	{
		double value = bytes;
		if (value >= GB)
		{
			return (value / GB).ToString("0.00") + " GB";
		}
		if (value >= MB)
		{
			return (value / MB).ToString("0.00") + " MB";
		}
		if (value >= KB)
		{
			return (value / KB).ToString("0.00") + " KB";
		}
		return bytes + " B";
	}

	/// <summary>
	/// The free space on the disk holding the game's data. When the disk cannot be asked, the
	/// space counts as plenty, so no download stops for it.
	/// </summary>
	public long FreeDiskSpaceInBytes()
	{
		try
		{
			string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
			return new DriveInfo(root).AvailableFreeSpace;
		}
		catch (Exception e)
		{
			Constants.LogWarning("FreeDiskSpaceInBytes: ", e.Message);
			return long.MaxValue;
		}
	}

	public void CopyToClipboard(string text)
	{
		Clipboard = text;
	}

	/// <summary>
	/// Opens url in a full-screen web view. The native view is not here: the game's own web view
	/// screen (WebViewUIManager's window, closed with its cancel button) shows the page. The
	/// navigation flags and the callback on closing belong to the native view.
	/// </summary>
	public void ShowWebView(string url, bool gesture, bool navigation, bool history, bool back, bool forward, string callbackMethod)
	{
		UIManagerBase<WebViewUIManager>.ShowUI(true);
		UIManagerBase<WebViewUIManager>.Instance.m_WebViewWindow.ShowWindow(true, url);
	}
}

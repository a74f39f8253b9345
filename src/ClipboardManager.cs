/*
 * Copies and reads text through the platform clipboard. On Android the copy is passed to
 * MDNManager, on iPhone to natively linked functions, and elsewhere to GUIUtility's static
 * systemCopyBuffer via reflection. Reading returns text only on iPhone and an empty string on
 * every other platform.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using static Constants.Localize;
using UnityEngine;

public class ClipboardManager
{
	private static ClipboardManager instance;

	[DllImport("__Internal")]
	private static extern string GetClipboardString();

	[DllImport("__Internal")]
	private static extern void SetClipboardString(string copyString);

	/// <summary>
	/// Creates the single instance lazily on first access.
	/// </summary>
	public static ClipboardManager Instance
	{
        get {
            if (instance == null) {
                instance = new ClipboardManager();
            }
            return instance;
        }
	}
	
	public void SetClipboard(string str)
	{
        if (Application.platform == RuntimePlatform.Android)
		{
			MDNManager.Instance.CopyToClipboard(str);
		}
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            SetClipboardString(str);
        }
        else {
            Type gUIClip = typeof(GUIUtility);
            // The property is searched only as static and non-public; if it is not found, nothing
            // is copied.
            PropertyInfo systemCopyBufferProperty = gUIClip.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (systemCopyBufferProperty != null) {
                systemCopyBufferProperty.SetValue(null, str, null);
            }
        }
		// Shown after every copy attempt on every platform, even when nothing was copied.
		GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A41), string.Empty, null, null, null);
	}

	public string GetClipboard()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return string.Empty;
		}
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return GetClipboardString();
        }
        else {
            return string.Empty;
        }
	}
}

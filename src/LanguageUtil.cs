using System;

/// <summary>
/// Text lookups: the localisation table for E_LocalizeKey keys, the language data table
/// (LanguageDataManager) for numeric text ids of the data files.
/// </summary>
public static class LanguageUtil
{
	public static string ToText(this Constants.Localize.E_LocalizeKey key)
	{
		return NGUILocalization.instance.Get(key);
	}

	/// <summary>The key's text used as a format string for args ({0}, {1} ...).</summary>
	public static string ToText(Constants.Localize.E_LocalizeKey key, params object[] args)
	{
		string text = ToText(key);
		if (args == null || args.Length == 0)
		{
			return text;
		}
		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			return text;
		}
	}

	/// <summary>Text of a data-file text id in the current language.</summary>
	public static string ToText(int textID)
	{
		if (LanguageDataManager.Instance == null)
		{
			return "ERROR: " + textID;
		}
		return LanguageDataManager.Instance.GetText(textID);
	}

	/// <summary>Text of a scenario dialog line; the dialog lines are kept in the language data table.</summary>
	public static string ToDialogText(int textID)
	{
		return ToText(textID);
	}
}

using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The tips shown on the loading screen (a component of the loading screen's object). They are
/// the lines of the text resource at TipPath, one tip a line; blank lines and lines starting with
/// '#' are skipped. A line that is a number is a text id of the language data.
/// </summary>
public class GameTipDataManager : MonoBehaviour
{
	public string TipPath = "Public/UI/Loading/GameTip";

	private List<string> tipList = null;
	private int lastIndex = -1;

	/// <summary>One tip, never the same one twice in a row; empty when there are none.</summary>
	public string GetRandomText()
	{
		if (tipList == null)
		{
			load();
		}
		if (tipList.Count == 0)
		{
			return string.Empty;
		}

		int index = UnityEngine.Random.Range(0, tipList.Count);
		if (tipList.Count > 1 && index == lastIndex)
		{
			index = (index + 1) % tipList.Count;
		}
		lastIndex = index;

		string tip = tipList[index];
		int textID;
		if (int.TryParse(tip, out textID))
		{
			return LanguageUtil.ToText(textID);
		}
		return tip;
	}

	private void load()
	{
		tipList = new List<string>();
		TextAsset textAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(TipPath);
		if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
		{
			return;
		}

		string[] lines = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length > 0 && !line.StartsWith("#"))
			{
				tipList.Add(line);
			}
		}
	}
}

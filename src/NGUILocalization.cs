using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI's localisation as the game uses it, keyed by E_LocalizeKey: the language table is the text
/// asset named after the current language (lines "A23 = text"); where the table has no text for a
/// key, the key itself is returned, as NGUI's localisation does. Setting currentLanguage stores it,
/// loads that table and relocalises everything that listens (OnLocalize).
/// </summary>
public class NGUILocalization : MonoBehaviour
{
	private const string LANGUAGE_PREF_KEY = "Language";

	private static NGUILocalization mInstance;

	/// <summary>Language used when none was chosen before ("English", "Korean" or "Japanese").</summary>
	public string startingLanguage = "English";

	private string mLanguage;
	private Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static NGUILocalization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType(typeof(NGUILocalization)) as NGUILocalization;

				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<NGUILocalization>();
				}
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else if (mInstance != this)
		{
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	/// <summary>
	/// Name of the current language, as SystemLanguage names it ("English", "Korean", "Japanese").
	/// </summary>
	public string currentLanguage
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				string language = PlayerPrefs.GetString(LANGUAGE_PREF_KEY);
				load(string.IsNullOrEmpty(language) ? startingLanguage : language);
			}
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value) || value == currentLanguage)
			{
				return;
			}
			PlayerPrefs.SetString(LANGUAGE_PREF_KEY, value);
			load(value);
			BaseLocalizeLabel.OnLocalize();
			foreach (GameObject go in FindObjectsOfType<GameObject>())
			{
				go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Text of the key in the current language; the key's name where the table has none.
	/// </summary>
	public string Get(Constants.Localize.E_LocalizeKey key)
	{
		string text;
		string name = key.ToString();
		if (currentLanguage != null && mDictionary.TryGetValue(name, out text))
		{
			return text;
		}
		return name;
	}

	private void load(string language)
	{
		mLanguage = language;
		mDictionary.Clear();
		TextAsset asset = Resources.Load(language, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				mDictionary[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			}
		}
	}
}

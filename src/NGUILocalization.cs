using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// NGUI's localisation as the game uses it: texts are looked up by E_LocalizeKey in the language
/// table that LanguageDataManager loads (record number = the key's number, A23 -> 23), in the
/// current language. Where the table has no text for a key (or is not loaded yet, or the scene
/// has no LanguageDataManager) the key's own name is returned, as NGUI's localisation returns
/// the key. The manager is reached by its name (GetText(int)), so that localisation does not
/// depend on the manager's own loading code (network, decryption).
/// Setting currentLanguage stores it and relocalises everything that listens (OnLocalize).
/// </summary>
public class NGUILocalization : MonoBehaviour
{
	private const string LANGUAGE_PREF_KEY = "Language";
	private const string MISSING_TEXT_PREFIX = "ERROR: ";
	private const string LANGUAGE_DATA_TYPE = "LanguageDataManager";
	private const string LANGUAGE_DATA_GET_TEXT = "GetText";

	private static NGUILocalization mInstance;

	/// <summary>Language used when none was chosen before ("English", "Korean" or "Japanese").</summary>
	public string startingLanguage = "English";

	private string mLanguage;

	private static Type mLanguageDataType;
	private static MethodInfo mGetText;
	private static bool mLanguageDataResolved = false;

	private MonoBehaviour mLanguageData;
	private float mLastSearchTime = -1f;

	/// <summary>Record number of each key, worked out once from the key's name.</summary>
	private static Dictionary<Constants.Localize.E_LocalizeKey, int> mKeyNumbers = new Dictionary<Constants.Localize.E_LocalizeKey, int>();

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
				mLanguage = PlayerPrefs.GetString(LANGUAGE_PREF_KEY);
				if (string.IsNullOrEmpty(mLanguage))
				{
					mLanguage = startingLanguage;
				}
			}
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value) || value == currentLanguage)
			{
				return;
			}
			mLanguage = value;
			PlayerPrefs.SetString(LANGUAGE_PREF_KEY, value);
			relocalize();
		}
	}

	/// <summary>
	/// Text of the key in the current language; the key's name where the table has none.
	/// </summary>
	public string Get(Constants.Localize.E_LocalizeKey key)
	{
		int number = getKeyNumber(key);
		MonoBehaviour data = findLanguageData();

		if (number >= 0 && data != null)
		{
			string text = null;
			try
			{
				text = mGetText.Invoke(data, new object[] { number }) as string;
			}
			catch (TargetInvocationException)
			{
				// The table is not read yet (the manager fills it on the loading event).
				text = null;
			}

			if (text != null && text != MISSING_TEXT_PREFIX + number)
			{
				return text;
			}
		}
		return key.ToString();
	}

	private static int getKeyNumber(Constants.Localize.E_LocalizeKey key)
	{
		int number;
		if (!mKeyNumbers.TryGetValue(key, out number))
		{
			// Keys are named "A" followed by the record number.
			string name = key.ToString();
			if (name.Length < 2 || !int.TryParse(name.Substring(1), out number))
			{
				number = -1;
			}
			mKeyNumbers[key] = number;
		}
		return number;
	}

	/// <summary>
	/// The scene's LanguageDataManager; looked for again at most once a second while there is none.
	/// </summary>
	private MonoBehaviour findLanguageData()
	{
		if (!mLanguageDataResolved)
		{
			mLanguageDataResolved = true;
			mLanguageDataType = Type.GetType(LANGUAGE_DATA_TYPE);
			if (mLanguageDataType != null)
			{
				mGetText = mLanguageDataType.GetMethod(LANGUAGE_DATA_GET_TEXT, new Type[] { typeof(int) });
			}
		}
		if (mLanguageDataType == null || mGetText == null)
		{
			return null;
		}
		if (mLanguageData == null)
		{
			float now = Time.realtimeSinceStartup;
			if (mLastSearchTime < 0f || now - mLastSearchTime >= 1f || now < mLastSearchTime)
			{
				mLastSearchTime = now;
				mLanguageData = FindObjectOfType(mLanguageDataType) as MonoBehaviour;
			}
		}
		return mLanguageData;
	}

	/// <summary>
	/// Lets every localised label and every object listening for "OnLocalize" take the new language.
	/// </summary>
	private void relocalize()
	{
		BaseLocalizeLabel.OnLocalize();

		List<GameObject> targets = new List<GameObject>();
		foreach (UnityEngine.Object o in FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MonoBehaviour mb = o as MonoBehaviour;
			if (mb != null && !targets.Contains(mb.gameObject))
			{
				targets.Add(mb.gameObject);
			}
		}
		foreach (GameObject go in targets)
		{
			if (go != null)
			{
				go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

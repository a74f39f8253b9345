using System;

using UnityEngine;

/// <summary>
/// The player's options: sound volumes, push alarm, control type (auto targeting), profile image,
/// battery saving, language, the town to enter and the towns open to the player. Each is kept in
/// PlayerPrefs when set, and read back from there on the next start. Auto attack and the quarter
/// view are the battle HUD's toggles; their changes are announced to the HUD and the camera.
/// </summary>
public class OptionManager : NonCreateSingleton<OptionManager>
{
	/// <summary>
	/// The town scenes (LatestTown holds one of their names) and, for TownList, ALL: both towns
	/// open. TownList is 1 while only the first town is open.
	/// </summary>
	public enum TownType
	{
		Town = 0,
		Town_Destroyed = 1,
		ALL = 2,
	}

	// PlayerPrefs keys; the volume keys are also read by SoundManager's native players.
	private const string KEY_BGM_VOLUME = "BGMVolume";
	private const string KEY_EFFECT_VOLUME = "EffectVolume";
	private const string KEY_PUSH_ALARM = "PushAlarm";
	private const string KEY_AUTO_TARGETING = "AutoTargeting";
	private const string KEY_IMAGE_ON = "IsImageOn";
	private const string KEY_BATTERY_SAVING = "BatterySavingMode";
	private const string KEY_LANGUAGE = "Language";
	private const string KEY_LATEST_TOWN = "LatestTown";
	private const string KEY_TOWN_LIST = "TownList";
	private const string KEY_QUARTER_VIEW = "IsQuarterView";

	/// <summary>
	/// Quest progress reported by the options (QuestManager subscribes to it with the other
	/// sources).
	/// </summary>
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	/// <summary>Raised when IsAutoAttack changes, with the new value.</summary>
	public event Action<bool> OnAutoAttackStateChange;

	/// <summary>Raised when IsQuarterView changes.</summary>
	public event Action OnChangedQuarterView;

	private bool m_IsAutoAttack;

	/// <summary>The screen size when the game started.</summary>
	public Vector2 DefaultResolution { get; private set; }

	public float BGMVolume
	{
		get
		{
			return PlayerPrefs.GetFloat(KEY_BGM_VOLUME, 1f);
		}
		set
		{
			value = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat(KEY_BGM_VOLUME, value);
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.BGMVolume = value;
			}
		}
	}

	public float EffectVolume
	{
		get
		{
			return PlayerPrefs.GetFloat(KEY_EFFECT_VOLUME, 1f);
		}
		set
		{
			value = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat(KEY_EFFECT_VOLUME, value);
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.EffectVolume = value;
			}
		}
	}

	/// <summary>
	/// Push notifications wanted. The server's copy comes with USER_INFO; the option windows tell
	/// the server of a change through PushNotification when they close.
	/// </summary>
	public bool PushAlarm
	{
		get { return getBool(KEY_PUSH_ALARM, true); }
		set { setBool(KEY_PUSH_ALARM, value); }
	}

	/// <summary>Control type B: the attack turns to the nearest enemy by itself.</summary>
	public bool AutoTargeting
	{
		get { return getBool(KEY_AUTO_TARGETING, false); }
		set { setBool(KEY_AUTO_TARGETING, value); }
	}

	/// <summary>The profile image shown to others (the server's copy comes with USER_INFO).</summary>
	public bool IsImageOn
	{
		get { return getBool(KEY_IMAGE_ON, true); }
		set { setBool(KEY_IMAGE_ON, value); }
	}

	public bool BatterySavingMode
	{
		get { return getBool(KEY_BATTERY_SAVING, false); }
		set { setBool(KEY_BATTERY_SAVING, value); }
	}

	/// <summary>The language picked in the town options (an NGUILocalization language name).</summary>
	public string Language
	{
		get
		{
			string language = PlayerPrefs.GetString(KEY_LANGUAGE);
			if (string.IsNullOrEmpty(language))
			{
				language = NGUILocalization.instance != null ? NGUILocalization.instance.currentLanguage : "English";
			}
			return language;
		}
		set
		{
			PlayerPrefs.SetString(KEY_LANGUAGE, value);
		}
	}

	/// <summary>The town scene entered from the game (a TownType name); Town at first.</summary>
	public string LatestTown
	{
		get
		{
			string town = PlayerPrefs.GetString(KEY_LATEST_TOWN);
			return string.IsNullOrEmpty(town) ? TownType.Town.ToString() : town;
		}
		set
		{
			PlayerPrefs.SetString(KEY_LATEST_TOWN, value);
		}
	}

	/// <summary>
	/// 1 while only the first town is open, 2 (TownType.ALL) once the scenario has reached the
	/// second; LoadingManager sets it on every town load. The town option is offered only at ALL.
	/// </summary>
	public int TownList
	{
		get
		{
			return PlayerPrefs.GetInt(KEY_TOWN_LIST, 1);
		}
		set
		{
			PlayerPrefs.SetInt(KEY_TOWN_LIST, value);
		}
	}

	/// <summary>The battle HUD's auto play; not kept between runs.</summary>
	public bool IsAutoAttack
	{
		get
		{
			return m_IsAutoAttack;
		}
		set
		{
			if (m_IsAutoAttack == value)
			{
				return;
			}
			m_IsAutoAttack = value;
			if (OnAutoAttackStateChange != null)
			{
				OnAutoAttackStateChange(value);
			}
		}
	}

	/// <summary>The battle camera's quarter view instead of the side view.</summary>
	public bool IsQuarterView
	{
		get
		{
			return getBool(KEY_QUARTER_VIEW, false);
		}
		set
		{
			if (IsQuarterView == value)
			{
				return;
			}
			setBool(KEY_QUARTER_VIEW, value);
			if (OnChangedQuarterView != null)
			{
				OnChangedQuarterView();
			}
		}
	}

	private void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
		DefaultResolution = new Vector2(Screen.width, Screen.height);
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			PlayerPrefs.Save();
		}
	}

	private static bool getBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void setBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}

using System.Collections.Generic;
using UnityEngine;
using DungeonDataNamespace;

/// <summary>
/// The directed sequence of a scene: the intro scenes (Direction_Intro01 to 05) and the stages
/// that play a scene at their end. Its steps (EventList) are the scene's objects that are switched
/// on one at a time, from when the scene's loading screen is gone; each step's own script (the intro tutorial pages, buttons and battles) calls
/// NextEvent when it is done. After the last step the sequence is over (IsEndDirection): the next
/// scene loads (NextSceneName; for an intro scene the next intro scene, and after the fifth the
/// intro tutorial is saved and the player goes to town).
/// A stage's result hands the way back to it (PlayEndEvent): on a first clear the end steps
/// (EndEventList) play first; then the player leaves the stage as the result screens route it.
/// </summary>
public class DirectionSetting : MonoBehaviour
{
	private const string IntroScenePrefix = "Direction_Intro";
	private const int IntroSceneCount = 5;

	private static DirectionSetting instance;

	/// <summary>
	/// The scene's direction, or null when the scene has none.
	/// </summary>
	public static DirectionSetting Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(DirectionSetting)) as DirectionSetting;
			}
			return instance;
		}
	}

	/// <summary>The steps, in order.</summary>
	public List<GameObject> EventList = new List<GameObject>();

	/// <summary>The steps played after a first clear of the stage.</summary>
	public List<GameObject> EndEventList = new List<GameObject>();

	/// <summary>The scene loaded after the last step (for an intro scene, the next one by default).</summary>
	public string NextSceneName = string.Empty;

	private int eventIndex = -1;
	private bool isEndEvent = false;
	private bool isStarted = false;
	private int endChapter;
	private int endStage;

	/// <summary>True once the steps are over.</summary>
	public bool IsEndDirection { get; private set; }

	void Awake()
	{
		instance = this;
		LoadingManager.OnSceneLoadEnd += begin;
	}

	void OnDestroy()
	{
		LoadingManager.OnSceneLoadEnd -= begin;
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// The steps begin once the loading screen is gone (at once when the scene came without one).
	/// </summary>
	void Start()
	{
		if (FindObjectOfType(typeof(LoadingManager)) == null)
		{
			begin();
		}
	}

	private void begin()
	{
		if (!isStarted)
		{
			isStarted = true;
			NextEvent();
		}
	}

	/// <summary>
	/// Ends the current step and starts the next; after the last one the sequence ends.
	/// </summary>
	public void NextEvent()
	{
		isStarted = true;
		if (IsEndDirection)
		{
			return;
		}

		List<GameObject> list = isEndEvent ? EndEventList : EventList;
		while (++eventIndex < list.Count)
		{
			GameObject step = list[eventIndex];
			if (step != null)
			{
				step.SetActive(true);
				return;
			}
		}

		finish();
	}

	/// <summary>
	/// The stage's result is done: on a first clear the end steps play, then the player leaves the
	/// stage.
	/// </summary>
	public void PlayEndEvent(bool isFirst, int chapter, int stage)
	{
		endChapter = chapter;
		endStage = stage;

		if (isFirst && EndEventList.Count > 0)
		{
			isEndEvent = true;
			eventIndex = -1;
			IsEndDirection = false;
			NextEvent();
		}
		else
		{
			IsEndDirection = true;
			leaveStage();
		}
	}

	private void finish()
	{
		IsEndDirection = true;

		if (isEndEvent)
		{
			leaveStage();
			return;
		}

		string sceneName = LoadingManager.loadedLevelName;
		string next = NextSceneName;
		if (string.IsNullOrEmpty(next) && sceneName != null && sceneName.StartsWith(IntroScenePrefix))
		{
			int number;
			if (int.TryParse(sceneName.Substring(IntroScenePrefix.Length), out number) && number < IntroSceneCount)
			{
				next = IntroScenePrefix + (number + 1).ToString("00");
			}
			else
			{
				// The last intro scene: the intro is done.
				SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.Intro);
				LoadingManager.Instance.LoadTown();
				return;
			}
		}

		if (!string.IsNullOrEmpty(next))
		{
			LoadingManager.Instance.LoadLevel(next, E_FADE_EFFECT.FadeInOut, false, false);
		}
	}

	/// <summary>
	/// Leaves the cleared stage as the result screens do: the event dungeon to town, the multi
	/// event dungeon out of its room, the trial tower to its screen, a story dungeon to its
	/// mission map.
	/// </summary>
	private void leaveStage()
	{
		if (LoadingManager.IsEventDungeon)
		{
			LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
		}
		else if (LoadingManager.IsMultiEventDungeon)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
		}
		else if (LoadingManager.IsTrialTowerDungeon)
		{
			UIManagerBase<TrialTowerUIManager>.ShowUI(true);
		}
		else
		{
			DungeonData dungeon = DungeonDataManager.Instance.GetDungeonDataByChapter(endChapter);
			DungeonType type = dungeon != null ? Constants.ToEnum<DungeonType>(dungeon.DungeonType) : DungeonType.Stage;

			if (NonCreateSingleton<MultiDungeonManager>.Instance.IsMissionDungeonPlaying)
			{
				SaveDataManager.Instance.m_PlayerData.m_UserStageData.SetInitStage((byte)type, endChapter, endStage);
				NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
			}

			switch (type)
			{
				case DungeonType.Stage:
				case DungeonType.Hashina01:
					MissionUIManager.ShowUI(true, type);
					break;
			}
		}
	}
}

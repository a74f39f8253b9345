/*
 * A persistent singleton that decides which one-time tutorial to show and runs its scripted
 * sequence. Callers go through ShowTutorial, which refuses while another tutorial is active or
 * already saved, then starts a coroutine or a plain method for that step. Most coroutines chain
 * dialog scenes, camera toggles and tutorial prefabs, polling UI visibility, dialog end and a
 * white-screen fade flag between steps. Two fields are shared across every sequence:
 * tutorialSetting, the live tutorial prefab, and IsTutorial, both of which also act as the
 * re-entry guard. Progress is stored through SaveDataManager, sometimes at the start of a step and
 * sometimes only when the player finishes it.
 */
using UnityEngine;
using System.Collections;
using DungeonDataNamespace;

using Sfs2X.Entities.Data;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// The tutorial prefab currently on screen. Unity's overloaded null check makes it compare
	/// equal to null once that object is destroyed, which the guard in ShowTutorial and several
	/// wait loops depend on.
	/// </summary>
	private TutorialSetting tutorialSetting = null;
	/// <summary>
	/// Set by onWhiteScreenEnd when a white-screen fade-out finishes; coroutines spin on it after
	/// calling whiteScreenCheck.
	/// </summary>
	private bool isScreenCheck = false;

	// Singleton
	private static TutorialManager instance = null;
	/// <summary>
	/// Lazily resolves the single instance. If several exist in the scene, all but the last found
	/// are destroyed and the last is kept; if none exist, a new GameObject carrying this component
	/// is created, and its Awake marks it persistent.
	/// </summary>
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				TutorialManager[] findObjs = FindObjectsOfType(typeof(TutorialManager)) as TutorialManager[];
				if (findObjs.Length > 0)
				{
					if (findObjs.Length > 1)
					{
						for (int i = 0; i < (findObjs.Length - 1); ++i)
							Destroy(findObjs[i].gameObject);

						instance = findObjs[findObjs.Length - 1];
					}
					else
						instance = findObjs[0];
				}

				if (instance == null)
					instance = new GameObject(typeof(TutorialManager).Name, typeof(TutorialManager)).GetComponent<TutorialManager>();
			}
			return instance;
		}
	}

	void OnApplicationQuit()
	{
		// Drops the static reference so the getter does not hand back a destroyed object during
		// shutdown.
		instance = null;
	}

	// Property

	public bool IsTutorial
	{
		// True while a coroutine sequence is running; public readers can use it to hold back other
		// flows, and ShowTutorial rejects new requests while it is set.
		get;
		private set;
	}
	
#region Awake, Start, Update, LateUpdate

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
#endregion

#region Tutorial Override Method


	/// <summary>
	/// Returns true when the requested tutorial was started and false when another is active, it is
	/// already saved, or the value has no case. StartCoroutine runs each coroutine up to its first
	/// yield before returning, so IsTutorial is already true when this method returns. The league
	/// case still returns true when the league is finished and nothing was started.
	/// </summary>
	public bool ShowTutorial(Constants.TutorialEnum tutorial)
	{
		if (tutorialSetting == null && !IsTutorial)
		{
			switch (tutorial)
			{
				case Constants.TutorialEnum.FirstTown:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.FirstTown))
						return false;
					StartCoroutine(FirstTown());
					break;
				case Constants.TutorialEnum.SecondTown:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SecondTown))
						return false;
					StartCoroutine(SecondTown());
					break;
				case Constants.TutorialEnum.RecipeMake:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.RecipeMake))
						return false;
					StartCoroutine(ItemRecipeMake(true));
					break;
				case Constants.TutorialEnum.SkillLearn:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SkillLearn))
						return false;
					StartCoroutine(SkillLearn(true));
					break;
				case Constants.TutorialEnum.TutorialAchievement:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialAchievement))
						return false;

					StartCoroutine(Achievement());
					break;
				case Constants.TutorialEnum.TutorialFriend:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialFriend))
						return false;

					StartCoroutine(Friend());
					break;
				case Constants.TutorialEnum.TutorialLeague:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialLeague))
						return false;

					// 리그 Finish 시 보여주지 않음
					if (!SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeagueFinished)
						StartCoroutine(League());
					break;
				case Constants.TutorialEnum.TutorialEnchant:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialEnchant))
						return false;

					Enchant();
					break;
				case Constants.TutorialEnum.TutorialCostume:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialCostume))
						return false;

					Costume();
					break;
				case Constants.TutorialEnum.TutorialDismantle:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialDismantle))
						return false;

					Dismantle();
					break;
				case Constants.TutorialEnum.TutorialAutoBattle:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialAutoBattle))
						return false;

					StartCoroutine(AutoBattle());
					break;
				case Constants.TutorialEnum.TutorialGuild:
					if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialGuild))
						return false;

					Guild();
					break;
				default:
					return false;
			}

			return true;
		}
		else
			return false;
	}

	/// <summary>
	/// Two independent chains run in order: first FirstTown, or SecondTown once FirstTown is saved;
	/// then the first unsaved of SkillLearn, Achievement, Kakao and League, each gated on a stage
	/// clear. If the first chain started something, the guard in ShowTutorial(enum) refuses the
	/// second call, so at most one tutorial starts per call.
	/// </summary>
	public void ShowTutorial()
	{
		if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.FirstTown))
		{
			ShowTutorial(Constants.TutorialEnum.FirstTown);
		}
		else if(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.FirstTown) && !SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SecondTown)) 
		{
			ShowTutorial(Constants.TutorialEnum.SecondTown);
		}

		if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SkillLearn))
		{
            if (StageDataManager.Instance.StageClearCheck(1, 2))
				ShowTutorial(Constants.TutorialEnum.SkillLearn);
		}
		else if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialAchievement))
		{
            if (StageDataManager.Instance.StageClearCheck(1, 3))
				ShowTutorial(Constants.TutorialEnum.TutorialAchievement);
		}
		else if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialKakao))
		{
            if (StageDataManager.Instance.StageClearCheck(1, 3))
				ShowTutorial(Constants.TutorialEnum.TutorialKakao);
		}
		else if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialLeague))
		{
            if (StageDataManager.Instance.StageClearCheck(2, 2))
				ShowTutorial(Constants.TutorialEnum.TutorialLeague);
		}
	}
#endregion
	
#region Tutorial Common Method

	/// <summary>
	/// The GameObject parameter is ignored; it lets this method be used directly as a UI click
	/// callback.
	/// </summary>
	public void NextPage(GameObject go = null) 
	{ 
		if (tutorialSetting != null)
			tutorialSetting.NextPage(); 
	}

	public void CheckMissionExit()
	{
		if (!IsTutorial)
			StartCoroutine(checkMissionExit());
	}

	/// <summary>
	/// Waits for a white-screen fade and for any dialog to end, then shows the mission-exit hint
	/// only when the next stage-gated tutorial is both unsaved and unlocked, using the same stage
	/// checks as ShowTutorial().
	/// </summary>
	private IEnumerator checkMissionExit()
	{
		IsTutorial = true;

		whiteScreenCheck();

		while (!isScreenCheck)
			yield return null;

		bool isCheck = false;
		while (!DialogManager.Instance.IsEndDialog)
			yield return null;

		if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SkillLearn))
		{
            if (StageDataManager.Instance.StageClearCheck(1, 2))
				isCheck = true;
		}
		else if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialAchievement) ||
			!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialKakao))
		{
            if (StageDataManager.Instance.StageClearCheck(1, 3))
				isCheck = true;
		}
		else if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialLeague))
		{
            if (StageDataManager.Instance.StageClearCheck(2, 2))
				isCheck = true;
		}

		if (isCheck)
		{
			// This only displays the hint; the SkillLearn, Achievement or League tutorial itself
			// is started elsewhere.
			tutorialSetting = tutorialInstantiate("Tutorial Mission Exit UI").GetComponent<TutorialSetting>();
		}
		IsTutorial = false;

		if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SecondTown) &&
			!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialAutoBattle))
		{
			// The AutoBattle request goes through the normal guard, so it is refused if the
			// mission-exit UI above was just created and tutorialSetting is still set.
			Instance.ShowTutorial(Constants.TutorialEnum.TutorialAutoBattle);
		}
	}

	/// <summary>
	/// Town intro followed by the weapon-equip walkthrough. FirstTown is saved only when the player
	/// presses Equip, not when this coroutine ends.
	/// </summary>
	private IEnumerator FirstTown()
	{
		IsTutorial = true;
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		GameObject townObj = tutorialInstantiate("Town Direct");
		tutorialSetting = townObj.GetComponent<TutorialSetting>();
		
		// The Town Direct prefab starts a dialog, so this first waits for it to begin and then for
		// it to end; skipping the first loop would pass through immediately while the previous
		// dialog state is still ended.
		while (DialogManager.Instance.IsEndDialog)
			yield return null;
		while (!DialogManager.Instance.IsEndDialog)
			yield return null;
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;

		//무기장비 튜토리얼
		tutorialSetting = tutorialInstantiate("Tutorial Weapon Equip UI 01").GetComponent<TutorialSetting>();

		while (!UIManagerBase<InventoryUIManager>.IsVisible)
			yield return null;

		whiteScreenCheck();

		while (!isScreenCheck)
			yield return null;

		tutorialSetting = tutorialInstantiate("Tutorial Weapon Equip UI 02").GetComponent<TutorialSetting>();

		// Subscribes to the real Equip button of the inventory UI; the handler removes itself
		// after the first press so the save happens once.
		UIEventListener.Get(UIManagerBase<InventoryUIManager>.Instance.transform.FindChild("Camera").FindChild("Item Info Anchor")
			.FindChild("UI Item Info").FindChild("Btn Equip").gameObject).onClick += onClickedSaveFirstTown;

		while (UIManagerBase<InventoryUIManager>.IsVisible)
			yield return null;
		
		whiteScreenCheck();
		
		while (!isScreenCheck)
			yield return null;
		
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
		
		DialogManager.Instance.SetScenario("Direction", "Intro05", "Scene#03");
		
		while (!DialogManager.Instance.IsEndDialog)
			yield return null;

		townObj.transform.FindChild("DirectCameraGroup").FindChild("DirectCamera").gameObject.SetActive(false);
		
		iTweenManager im = FindObjectOfType(typeof(iTweenManager)) as iTweenManager;
		
		if (im != null)
			im.PlayWithMovementName("TownDirection_02");
		
		while (im != null && !im.Is_iTweenFinished)
			yield return null;

		// IsTutorial must be cleared before the call below, because ShowTutorial(enum) refuses
		// while it is set. tutorialSetting must also be null by then, meaning the equip tutorial
		// prefab has been destroyed, or SecondTown is refused.
		IsTutorial = false;
		
		// TutorialSecondTown
		ShowTutorial(Constants.TutorialEnum.SecondTown);
	}
	void onClickedSaveFirstTown(GameObject go)
	{
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.FirstTown);
		UIEventListener.Get(go).onClick -= onClickedSaveFirstTown;
	}

	/// <summary>
	/// Opens the stage mission UI and, after the fade, overlays the mission-entry hint. IsTutorial
	/// is cleared right away without waiting for that prefab, and nothing is saved here.
	/// </summary>
	private IEnumerator SecondTown()
	{
		IsTutorial = true;
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;

		MissionUIManager.ShowUI(true, DungeonType.Stage, null);
		whiteScreenCheck();

		while (!isScreenCheck)
			yield return null;

		tutorialSetting = tutorialInstantiate("Tutorial Mission Enter UI").GetComponent<TutorialSetting>();

		IsTutorial = false;
	}

	void onClickedTabPage(GameObject go) { NextPage(null); }

	/// <summary>
	/// The tutorial pages 03 to 06 contain fake copies of shop and crafting buttons; assigning
	/// onClick with = replaces any existing handler so taps only play a deny sound. The coroutine
	/// holds IsTutorial until the prefab is destroyed.
	/// </summary>
	private IEnumerator ItemRecipeMake(bool isFirst)
	{
		IsTutorial = true;

        tutorialSetting = tutorialInstantiate("Tutorial UsageShop UI 01").GetComponent<TutorialSetting>();

		// Touch 방지
		UIEventListener.Get(tutorialSetting.transform.FindChild("TutorialCamera").FindChild("Page 03")
			.FindChild("Tutorial Anchor").FindChild("Collider2").gameObject)
				.onClick = delegate(GameObject go) { SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f); };

		UIEventListener.Get(tutorialSetting.transform.FindChild("TutorialCamera").FindChild("Page 04")
			.FindChild("Fake").FindChild("Item Info Anchor").FindChild("UI Item Info").FindChild("Btn Buy").gameObject)
				.onClick = delegate(GameObject go) { SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f); };

		UIEventListener.Get(tutorialSetting.transform.FindChild("TutorialCamera").FindChild("Page 05")
			.FindChild("Fake").FindChild("Making Anchor").FindChild("UI Making").FindChild("Btn Making").gameObject)
				.onClick = delegate(GameObject go) { SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f); };

		UIEventListener.Get(tutorialSetting.transform.FindChild("TutorialCamera").FindChild("Page 06")
			.FindChild("Fake").FindChild("Item Purchase Anchor").FindChild("UI Making Popup").FindChild("Btn Make").gameObject)
				.onClick = delegate(GameObject go) { SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f); };

		while (tutorialSetting != null)
			yield return null;

		IsTutorial = false;
	}

	private IEnumerator SkillLearn(bool isFirst)
	{
		IsTutorial = true;

		// The dialog and skill-window wait run only when stage 1-2 is cleared; otherwise the
		// walkthrough starts directly with the second prefab.
		if (StageDataManager.Instance.StageClearCheck(1, 2))
		{
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
			DialogManager.Instance.SetScenario("Tutorial", "Lutin", "Scene#01");
			
			while (!DialogManager.Instance.IsEndDialog)
				yield return null;
			
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
			
			tutorialSetting = tutorialInstantiate("Tutorial Skill UI 01").GetComponent<TutorialSetting>();
			
			while (!UIManagerBase<SkillUIManager>.IsVisible)
				yield return null;

			whiteScreenCheck();

			while (!isScreenCheck)
				yield return null;
		}

		float ratio = (float)Screen.width / (float)Screen.height;

		// Screens narrower than 3:2 use the iPad layout: 2048x1536 gives 1.33 and picks it, while
		// 1920x1080 gives 1.78 and picks the standard one.
		bool ScreenCheck = ratio < 1.5f;
		
		GameObject skillImgObj = ScreenCheck ? tutorialInstantiate("Tutorial Skill UI 02 iPad") : tutorialInstantiate("Tutorial Skill UI 02");

		tutorialSetting = skillImgObj.GetComponent<TutorialSetting>();

		// The first three characters of the class enum name select a child object and a sprite
		// name, so every class name must be at least three characters and the prefab must contain
		// matching children.
		string className = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class.ToString().Substring(0, 3);

		Transform uiequip = skillImgObj.transform.FindChild("TutorialCamera").FindChild("Page 01").FindChild("Equip Anchor").FindChild("UI Equip");
		Transform uiskill = skillImgObj.transform.FindChild("TutorialCamera").FindChild("Page 01").FindChild("Skill Anchor").FindChild("UI Skill");
		
		uiequip.FindChild(className).gameObject.SetActive(true);
		uiskill.FindChild(className).gameObject.SetActive(true);
		
		UIEventListener.Get(UIManagerBase<SkillUIManager>.Instance.transform.FindChild("Camera").FindChild("Skill Confirm Anchor")
			.FindChild("UI Skill Confirm").FindChild("Btn Okay").gameObject).onClick += onClickedSaveSkillLearn;

		tk2dSprite classSprite = skillImgObj.transform.FindChild("TutorialCamera")
				.FindChild("Page 07").FindChild("Skill Anchor").FindChild("UI Skill").FindChild("01").FindChild("Icon").GetComponent<tk2dSprite>();

		// SetSprite needs the sprite collection, which may not yet be loaded right after
		// instantiation, so this waits a frame at a time.
		while (classSprite.Collection == null)
			yield return null;

		classSprite.SetSprite(className + "_Acv_01");
	
		// Dropping a skill onto equip slot 01 advances the tutorial page through onDropSkill.
		UIEventListener.Get(UIManagerBase<SkillUIManager>.Instance.transform.FindChild("Camera").FindChild("Equip Anchor").FindChild("UI Equip")
			.FindChild("Skill Equip").FindChild("01").gameObject).onDrop += onDropSkill;

		while (skillImgObj != null)
			yield return null;

		IsTutorial = false;
	}
	void onClickedSaveSkillLearn(GameObject go)
	{
		// The handler unhooks itself first, then saves SkillLearn. SetNotClick(true) here and
		// SetNotClick(false) in onDropSkill bracket the span between confirming the skill and
		// dropping it into the slot.
		UIEventListener.Get(go).onClick -= onClickedSaveSkillLearn;
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.SkillLearn);
		UIManagerBase<SkillUIManager>.Instance.m_SkillInfoWindow.SetNotClick(true);
	}
	void onDropSkill(GameObject go, GameObject draggedObject)
	{
		NextPage(null);
		UIEventListener.Get(go).onDrop -= onDropSkill;
		UIManagerBase<SkillUIManager>.Instance.m_SkillInfoWindow.SetNotClick(false);
	}

	// 업적
	private IEnumerator Achievement()
	{
		IsTutorial = true;
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		DialogManager.Instance.SetScenario("Tutorial", "Pororing", "Scene#05");
		
		while (!DialogManager.Instance.IsEndDialog)
			yield return null;

		UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		
		tutorialSetting = tutorialInstantiate("Tutorial Achievement UI 01").GetComponent<TutorialSetting>();
		
		while (!UIManagerBase<AchievementUIManager>.IsVisible)
			yield return null;
		
		whiteScreenCheck();

		while (!isScreenCheck)
			yield return null;
		
		tutorialSetting = tutorialInstantiate("Tutorial Achievement UI 02").GetComponent<TutorialSetting>();

		// The save happens as soon as the second page appears, so closing the achievement window
		// early still counts as completed.
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialAchievement);

		while (UIManagerBase<AchievementUIManager>.IsVisible)
			yield return null;

		whiteScreenCheck();
		
		while (!isScreenCheck)
			yield return null;
		
		IsTutorial = false;
		
		// Quest is started directly, not through ShowTutorial, so it skips the save check and
		// guard, and it saves nothing itself.
		StartCoroutine(Quest());
	}

	// 퀘스트
	private IEnumerator Quest()
	{
		IsTutorial = true;
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;

		DialogManager.Instance.SetScenario("Tutorial", "Pororing", "Scene#09");

		while (!DialogManager.Instance.IsEndDialog)
			yield return null;


		// Requires an object tagged MainCamera with an Animation component; the fade-in clip hides
		// the switch to the quest direction camera.
		GameObject mainCameraObj = GameObject.FindGameObjectWithTag("MainCamera");

		mainCameraObj.GetComponent<Animation>().Play("00_CameraFadeIn");
		while (mainCameraObj.GetComponent<Animation>().isPlaying)
			yield return null;

		GameObject tempObj = tutorialInstantiate("Town Direct Quest");

		while (tempObj.transform.FindChild("DirectCamera").GetComponent<Animation>().isPlaying)
			yield return null;

		// The callback creates the quest tutorial once the board UI reports it is shown.
		UIManagerBase<DailyQuestBoardUIManager>.ShowUI(true, delegate
		{
			tutorialSetting = tutorialInstantiate("Tutorial Daily Quest UI").GetComponent<TutorialSetting>();
		});

		//일퀘가 열릴때까지 기다린다.
		while (UIManagerBase<DailyQuestBoardUIManager>.Instance == null)
			yield return null;


		//일퀘가 닫힐 때까지 기다린다.
		while (UIManagerBase<DailyQuestBoardUIManager>.Instance != null)
			yield return null;

		tempObj.transform.FindChild("DirectCamera").GetComponent<Animation>().Play("00_CameraFadeIn");
		while (tempObj.transform.FindChild("DirectCamera").GetComponent<Animation>().isPlaying)
			yield return null;

		Destroy(tempObj);
		mainCameraObj.GetComponent<Animation>().Play("00_CameraFadeOut");
		while (mainCameraObj.GetComponent<Animation>().isPlaying)
			yield return null;

		UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;

		IsTutorial = false;
	}

	// 즐친
	private IEnumerator Friend()
	{
		IsTutorial = true;

		GameObject FriendObj = tutorialInstantiate("Tutorial Friend UI");

		tutorialSetting = FriendObj.GetComponent<TutorialSetting>();

		// Unity null comparison becomes true once the prefab destroys itself, so the save below
		// happens only after the player finishes the pages.
		while (FriendObj != null)
			yield return null;
		
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialFriend);

		IsTutorial = false;
	}

	// 리그
	private IEnumerator League()
	{
		IsTutorial = true;
		
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		
		GameObject tempObj = tutorialInstantiate("Town Direct League");
		
		iTweenManager im = FindObjectOfType(typeof(iTweenManager)) as iTweenManager;

		if (im != null)
			im.PlayWithMovementName("RunToDustin");

		while (im != null && !im.Is_iTweenFinished)
			yield return null;

		DialogManager.Instance.SetScenario("Tutorial", "Dustin", "Scene#01");
		
		while (!DialogManager.Instance.IsEndDialog)
			yield return null;
		
		LeagueUIManager.ShowUI(true, null);
		
		// Saved as soon as the league UI opens, before its tutorial pages are shown.
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialLeague);
		
		whiteScreenCheck();

		while (!isScreenCheck)
			yield return null;
		
		tutorialSetting = tutorialInstantiate("Tutorial League UI").GetComponent<TutorialSetting>();

		while (LeagueUIManager.IsVisible)
			yield return null;
		
		whiteScreenCheck();
		
		while (!isScreenCheck)
			yield return null;

		// The direction prefab stays alive until the league UI closes and the fade completes.
		Destroy(tempObj);
		
		IsTutorial = false;
	}

	// Enchant
	private void Enchant()
	{
		// Enchant, Costume, Dismantle and Guild run synchronously, save at once and never set
		// IsTutorial; only the live tutorialSetting blocks other requests while they show.
		tutorialSetting = tutorialInstantiate("Tutorial Enchant UI").GetComponent<TutorialSetting>();
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialEnchant);
	}

	// Costume
	private void Costume()
	{
		tutorialSetting = tutorialInstantiate("Tutorial Costume Compose UI").GetComponent<TutorialSetting>();
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialCostume);
	}

	// Dismantle
	private void Dismantle()
	{
		tutorialSetting = tutorialInstantiate("Tutorial Disassemble UI").GetComponent<TutorialSetting>();
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialDismantle);
	}

	// Guild
	private void Guild()
	{
		tutorialSetting = tutorialInstantiate("Tutorial Guild UI").GetComponent<TutorialSetting>();
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialGuild);
	}

	// 오토배틀
	private IEnumerator AutoBattle()
	{
		// Waits until the prefab activates its second page, then opens the stage 1-2 start window
		// underneath it and saves. IsTutorial is not set here.
		tutorialSetting = tutorialInstantiate("Tutorial Mission Enter UI 02").GetComponent<TutorialSetting>();
		
		GameObject page2 = tutorialSetting.transform.FindChild("TutorialCamera").FindChild("Page 02").gameObject;
		
		while (!page2.activeSelf)
			yield return null;

        MissionUIManager.Instance.m_StartWindow.SetStage(1, 2);
		MissionUIManager.Instance.m_StartWindow.ShowWindow(true);
		
		SaveDataManager.Instance.TutorialSave(Constants.TutorialEnum.TutorialAutoBattle);
	}

	private GameObject tutorialInstantiate(string str)
	{
		// Every tutorial prefab is loaded from this resources folder by its name, through the
		// bundle patch manager.
		string path = "Public/UI/Tutorial/" + str;
		return Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(path);
	}

	/// <summary>
	/// Arms a one-shot listener for the next white-screen fade-out. It must be called before that
	/// fade finishes; if the event has already fired, the caller's wait on isScreenCheck never
	/// ends.
	/// </summary>
	private void whiteScreenCheck()
	{
		isScreenCheck = false;
		WhiteScreenManager.OnFadeOutEnd += onWhiteScreenEnd;
	}

	private void onWhiteScreenEnd()
	{
		isScreenCheck = true;
		// Unsubscribing keeps later fades from setting the flag and stops handlers from piling up
		// across repeated calls.
		WhiteScreenManager.OnFadeOutEnd -= onWhiteScreenEnd;
	}
#endregion


	#region zDEBUG BELOW METHOD

	private void makeRecipeProtocol()
	{
		// Builds a recipe-make request with keys "1" for the item id, "2" for the count and "3"
		// for the make type, and sends it with onResponseMakeItem as the callback.
		SFSObject sfsObject = SFSObject.NewInstance();
		
		// 아이템 아이디
		sfsObject.PutShort("1", (short)1008);

		// 갯수
		sfsObject.PutShort("2", (short)1);

		// 제작 타입 추가
		sfsObject.PutByte("3", (byte)1);

		Protocol.RECIPE_MAKE.Send(onResponseMakeItem, sfsObject);
	}

	private void onResponseMakeItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if(isSuccess)
		{
			// 아이템이 변경분이 있다면 최신화
			if (sfsObject.ContainsKey("7"))
			{
				// Each entry of array "7" is copied into a DItemUpdate and applied to the local
				// inventory.
				ISFSArray arrayUpdate = sfsObject.GetSFSArray("7");

				for (int x = 0; x < arrayUpdate.Count; x++)
				{
					DItemUpdate shared = new DItemUpdate();
					SFSObjectUtil.setSFSObjectToObjectData(arrayUpdate.GetSFSObject(x), shared);
					// 아이템 최신화
					shared.UpdateHelper();
				}
			}

			// RecipeMake is marked saved through the local path only after a successful response;
			// nothing is done on failure.
			SaveDataManager.Instance.TutorialSaveByLocal(Constants.TutorialEnum.RecipeMake);
		}
	}

	void onEnemyResume()
	{
		// Resumes the intro tutorial's paused game when that object exists.
		if (IntroTutorialElga.Instance != null)
			IntroTutorialElga.Instance.GamePause(false);
	}
	#endregion
}

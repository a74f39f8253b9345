using System;
using System.Reflection;
using System.Threading;
using UnityEngine;

// A new run of the player, as each test needs one. The tests share one process, and LoadingManager
// keeps the last scene's name in a static that a new player starts without: left in the town by an
// earlier test, the next load would be taken as leaving the town; so are the screens' shown flags
// and the singletons' quitting flags.
static class World
{
	public static void Reset()
	{
		Engine.Reset();
		typeof(LoadingManager).GetField("m_loadedLevelName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
		// A screen still loading when the last test ended counts as shown until the process ends, and
		// after a quit the singletons stay quitting.
		foreach (Type t in typeof(NetworkManager).Assembly.GetTypes())
		{
			if (t.BaseType == null || !t.BaseType.IsGenericType)
			{
				continue;
			}
			Type generic = t.BaseType.GetGenericTypeDefinition();
			if (generic == typeof(UIManagerBase<>))
			{
				t.BaseType.GetProperty("IsVisible").SetValue(null, false);
				t.BaseType.GetProperty("IsHide").SetValue(null, false);
				t.BaseType.GetField("UIManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
			else if (generic == typeof(Singleton<>) || generic == typeof(NonCreateSingleton<>))
			{
				t.BaseType.GetField("m_IsApplicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			}
		}
	}

	// Frames with a little real time between them, so the server's replies arrive as they would. A
	// long wait (one for a reply) also lasts a quarter of its seconds in real time, on a slow machine.
	public static bool RunUntil(Func<bool> condition, float seconds = 60f)
	{
		System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
		for (float t = 0f; t < seconds || (seconds >= 10f && real.Elapsed.TotalSeconds < seconds / 4f); t += Engine.FrameStep)
		{
			if (condition())
			{
				return true;
			}
			Engine.Frame();
			Thread.Sleep(1);
		}
		return condition();
	}

	// A new guest in the town as the README's typed commands take it there (the default replies).
	public static void Town()
	{
		Arrive();
		// the login bonus that the default replies give on the way in: the roulette, then its popup
		Tap("UI Login Bonus Popup/Btn Box");
		Tap("UI Item Popup/Btn Exit");
		// the first town tutorial's dialog
		Tap("Dialog UI/Btn Next");
	}

	// A new guest just arrived in the town after the intro, before the login bonus and the first town tutorial.
	public static void Arrive()
	{
		StartCharacter();
		Intro();
		if (!RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.TownEnter && Boot.Find("NPC") != null, 60f))
		{
			throw new Exception("the guest did not reach the town");
		}
	}

	// The replies file of the next start, where a test gives its own; else the default replies.
	public static string Replies;

	// A new guest's first character made and started, as the intro begins.
	public static void StartCharacter()
	{
		Reset();
		string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "town-test-" + Guid.NewGuid().ToString("N"));
		Boot.Start(data, Replies ?? System.IO.Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), null);
		Tap("Btn Guest");
		Tap("Message Box UI(Clone)/Panel/Btn Yes");
		RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad, 30f);
		Tap("Btn Touch Screen");
		RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.Enter, 30f);
		Tap("JobSelectPanel/1");
		Tap("Start Panel/Btn Start");
		Tap("JobSelectPanel/1");
		UICamera.Type(Boot.Find("Create Panel/Input"), "Guest1");
		Tap("Create Panel/Btn Create");
		RunUntil(() => Boot.Find("JobSelectPanel/1/Select/Name Label") != null, 10f);
		Tap("JobSelectPanel/1");
		Tap("Start Panel/Btn Start");
	}

	// A click on the object at PATH once it is there, as the host's click command gives it.
	public static void Tap(string path)
	{
		if (!RunUntil(() => Boot.Find(path) != null, 40f) || !UICamera.Click(Boot.Find(path)))
		{
			throw new Exception("no " + path);
		}
	}

	// The bag's sword equipped, as the first town tutorial has the new guest do (a stage wants a weapon).
	public static void EquipSword()
	{
		RunUntil(() => UICamera.IsReachable(Boot.Find("BtnBag")), 30f);
		Tap("BtnBag");
		// the tutorial's guide to the equip button, once the bag has faded in
		RunUntil(() => Boot.Find("Tutorial Weapon Equip UI 02(Clone)") != null, 10f);
		Tap("Inventory UI(Clone)/UI Item/Item_01");
		Tap("UI Item Info/Btn Equip");
		if (!RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon), 10f))
		{
			throw new Exception("the sword was not equipped");
		}
		Tap("Inventory UI(Clone)/UI Tab Bar/Exit");
		RunUntil(() => !UIManagerBase<InventoryUIManager>.IsVisible && UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		// the tutorial's last dialog, which opens once the bag has faded out (an open one holds a stage's portal)
		RunUntil(() => DialogManager.Instance.CurrentDialogName == "Direction_Intro05_Scene#03", 10f);
		Tap("Dialog UI/Btn Next");
		RunUntil(() => !TutorialManager.Instance.IsTutorial, 10f);
	}

	// The text of the label at PATH, or null where there is none.
	public static string Label(string path)
	{
		GameObject go = Boot.Find(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	// The intro's five scenes that a new guest plays after the character screen's start: a tap on
	// each one's step, which goes with its scene.
	public static void Intro()
	{
		for (int i = 1; i <= 5; i++)
		{
			Tap("Direction/Step/Btn Next");
			RunUntil(() => Boot.Find("Direction/Step/Btn Next") == null, 10f);
		}
	}

	// From the town with a weapon equipped: the dungeon hub's chapter 1, its first stage's reward, the
	// start with the companion at row COMPANION, and the stage's first scene (or ZONE, where the run is on).
	public static void Stage(string companion, string zone = "Ch01_Q01_Z01")
	{
		Tap("NPC/Dungeon");
		Tap("dungeonList/01");
		Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// The map is up once its fade has cleared the last stage away (resetStage turns the screen's collider off).
		RunUntil(() => MissionUIManager.Instance != null && !MissionUIManager.Instance.GetComponent<UnityEngine.Collider>().enabled, 20f);
		Tap("Stage 01/Mission");
		// Stage 1's mission quest waits for its reward (QUEST_INFO): taken first.
		Tap("UI Start Popup/Mission/Btn Complete");
		Tap("Message Box UI(Clone)/Panel/Btn OK");
		Tap("UI Start Popup/Btn Start");
		Tap("Offset(Friend)/" + companion + "/Btn Select");
		Tap("UI Accompany Popup/Btn Enter");
		if (!RunUntil(() => LoadingManager.loadedLevelName == zone && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f))
		{
			throw new Exception("the stage did not start");
		}
	}
}

// The start: what the Unity player does before and around the game's scripts. It points the
// engine stand-in at a data root, starts the game-server stand-in and maps the server names to it,
// builds the root objects of each scene that the scripts expect and never create themselves (scenes
// are not written), and finds objects by path for the typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Boot
{
	// The root objects of each scene, by scene name (or "Town" for any scene whose name holds it),
	// and of the prefabs that hold managers: a blank object with these components (and the children
	// that the view files after them give), or the view file under Resources that gives a root's tree.
	static readonly Dictionary<string, object[]> Roots = new Dictionary<string, object[]>
	{
		{ "", new object[] {
			new Type[] { typeof(NetworkManager), typeof(LogoManager), typeof(LoginManager), typeof(SaveDataManager), typeof(OptionManager),
				typeof(ChattingManager), typeof(InAppPurchaseManager), typeof(ExitImageDownloader), typeof(SoundManager), typeof(NGUILocalization) },
			new Type[] { typeof(MultiTownManager), typeof(MultiDungeonManager), typeof(PvPTagManager), typeof(FriendManager), typeof(PetManager) } } },
		{ "Public/Etc/Managers", new object[] {
			new Type[] { typeof(CharacterManager), typeof(QuestManager), typeof(TutorialManager), typeof(FinalQuestData), typeof(ItemDataManager), typeof(SkillDataManager), typeof(StatusDataManager),
				typeof(LanguageDataManager), typeof(PetDataManager), typeof(AchievementDataManager), typeof(BasisDataManager),
				typeof(LoginBonusDataManager), typeof(WorldBossDataManager), typeof(LeagueDataManager), typeof(CharAttackInfoDataManager),
				typeof(ObjectInfoDataManager), typeof(EventItemDataManager), typeof(TagMatchRewardDataManager), typeof(QuestDataManager),
				typeof(StageDataManager), typeof(RecipeDataManager) }, "Public/Etc/ChainComboManager", "Public/Etc/AIDataManager" } },
		{ "ManagerLoading", new object[] { "Public/UI/Title/Title UI" } },
		{ "Char_Create", new object[] { new Type[] { typeof(CreateScene) }, "Char_Create/Main Camera", "Char_Create/PlayerPosition", "Char_Create/Char Card" } },
		{ "Town", new object[] { "Town/Main Camera", "Town/PlayerPosition", "Town/NPC" } },
		{ "Direction_Intro01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Direction/Direction" } },
		{ "Direction_Intro02", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Direction/Direction" } },
		{ "Direction_Intro03", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Direction/Direction" } },
		{ "Direction_Intro04", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Direction/Direction" } },
		{ "Direction_Intro05", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Direction/Direction" } },
		{ "LeagueStage01", new object[] { new Type[] { typeof(PvPScene) }, "LeagueStage/Main Camera", "LeagueStage/PlayerPosition" } },
		{ "PvPTag01", new object[] { new Type[] { typeof(PvPScene) }, "LeagueStage/Main Camera", "LeagueStage/PlayerPosition" } },
		{ "Ch01_Q01_Z01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Goblin", "Ch01/Portal" } },
		{ "Ch01_Q01_Z02", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/BlockManager", "Ch01/Result Box Far" } },
		{ "Ch01_Q03_Z01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Portal Ahead" } },
		{ "Ch01_Q03_Z02", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition" } },
		{ "Ch21_Q01_Z01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Goblin", "Ch01/Result Box" } },
		{ "Ch21_Q02_Z01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Goblin", "Ch01/Result Box" } },
		{ "Ch32_Q01_Z01", new object[] { new Type[] { typeof(InfinityTowerType) }, "Ch01/Main Camera", "Ch01/PlayerPosition" } },
		{ "Ch32_Q01_Z10", new object[] { new Type[] { typeof(InfinityTowerType) }, "Ch01/Main Camera", "Ch01/PlayerPosition" } },
		{ "Ch60_Q01_Z01", new object[] { new Type[] { typeof(InfinityTowerType) }, "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Goblin", "Ch60/Portal" } },
		{ "Ch60_Q01_Z02", new object[] { new Type[] { typeof(InfinityTowerType) }, "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Goblin", "Ch60/Last Portal" } },
		{ "Ch30_Q01_Z01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch01/Goblin", "Ch01/Result Box" } },
		{ "Ch31_Q01_Z01", new object[] { "Ch01/Main Camera", "Ch01/PlayerPosition", "Ch31/StageManager" } },
	};

	public static GameServer.Server Server;

	/// <summary>Sets up the engine and the server stand-in, then builds the boot scene.</summary>
	public static void Start(string dataRoot, string repliesFile, string account)
	{
		Engine.Reset();
		Engine.DataRoot = dataRoot;
		Engine.SceneLoading = BuildScene;
		Engine.PrefabViewLoader = BuildPrefab;
		Engine.WebHosts["game1.example"] = Path.Combine(Engine.ResourcesRoot, "Download");
		Facebook.Unity.FB.SignInAccount = account;
		GooglePlayGames.PlayGamesPlatform.SignInAccount = account;
		if (Server != null)
		{
			Server.Stop();
		}
		Server = new GameServer.Server(repliesFile);
		Server.Start(0);
		Sfs2X.SmartFox.HostMap["*"] = "127.0.0.1:" + Server.Port;
		BuildScene("");
		// As the boot scene sets them: the live servers (which HostMap sends to the stand-in), and the
		// town's multiplayer room on.
		UnityEngine.Object.FindObjectOfType<NetworkManager>().mServerType = NetworkManager.ServerType.RealServer;
		UnityEngine.Object.FindObjectOfType<MultiTownManager>().IsActive = true;
	}

	static void BuildScene(string scene)
	{
		object[] roots;
		if (Roots.TryGetValue(scene, out roots) || (scene.Contains("Town") && Roots.TryGetValue("Town", out roots)))
		{
			foreach (object root in roots)
			{
				Type[] components = root as Type[];
				if (components == null)
				{
					GameObject view = Resources.Load<GameObject>((string)root);
					UnityEngine.Object.Instantiate(view).name = view.name;
					continue;
				}
				GameObject go = (GameObject)UnityEngine.Object.Instantiate(Engine.CreateAsset(components[0].Name, null, true));
				go.name = components[0].Name;
				foreach (Type t in components)
				{
					go.AddComponent(t);
				}
			}
		}
	}

	static GameObject BuildPrefab(string path)
	{
		object[] roots;
		if (!Roots.TryGetValue(path, out roots))
		{
			return null;
		}
		GameObject asset = Engine.CreateAsset(Path.GetFileName(path), null, true);
		foreach (Type t in (Type[])roots[0])
		{
			asset.AddComponent(t);
		}
		// The view files after the types: children holding the field values that the prefab holds.
		for (int i = 1; i < roots.Length; i++)
		{
			Resources.Load<GameObject>((string)roots[i]).transform.parent = asset.transform;
		}
		return asset;
	}

	/// <summary>The active object at PATH (root/child/...), or the first whose path ends with it.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Trim('/').Split('/');
		foreach (GameObject root in Engine.Roots())
		{
			if (root.activeInHierarchy && root.name == names[0])
			{
				Transform t = names.Length == 1 ? root.transform : root.transform.Find(string.Join("/", names, 1, names.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
		}
		foreach (GameObject root in Engine.Roots())
		{
			GameObject found = findEnding(root.transform, "/" + path.Trim('/'));
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	static GameObject findEnding(Transform t, string path)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return null;
		}
		if (PathOf(t).EndsWith(path))
		{
			return t.gameObject;
		}
		foreach (Transform child in t)
		{
			GameObject found = findEnding(child, path);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>The active objects under PATH (all roots if null), with each label's text, each sprite's name and each body's position.</summary>
	public static string Tree(string path)
	{
		StringBuilder sb = new StringBuilder();
		if (string.IsNullOrEmpty(path))
		{
			foreach (GameObject root in Engine.Roots())
			{
				tree(root.transform, 0, sb);
			}
		}
		else
		{
			GameObject go = Find(path);
			if (go != null)
			{
				tree(go.transform, 0, sb);
			}
		}
		return sb.ToString();
	}

	static void tree(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return;
		}
		sb.Append(' ', depth * 2).Append(t.name);
		foreach (UILabel label in t.GetComponents<UILabel>())
		{
			sb.Append("  [").Append(label.text).Append(']');
		}
		foreach (UISprite sprite in t.GetComponents<UISprite>())
		{
			sb.Append("  <").Append(sprite.spriteName).Append('>');
		}
		foreach (CharacterController body in t.GetComponents<CharacterController>())
		{
			sb.Append("  ").Append(body.transform.position);
		}
		sb.Append('\n');
		foreach (Transform child in t)
		{
			tree(child, depth + 1, sb);
		}
	}
}

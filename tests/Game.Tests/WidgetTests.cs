using System;
using System.Linq;
using GameServer;
using Sfs2X;
using UnityEngine;
using Xunit;

// The game's own list and tab widgets as a window of src joins them: the friend screen's
// management window fills its bars (DraggableBarHelper) from the server's friend list and changes
// list when one of its tabs (UICheckboxAdvanced in one radio group) is clicked; the guild screen's
// tabs (TabHelper) switch its panels.
public class WidgetTests
{
	// Three friends (FRIEND_LIST "33", key "1") and one request (FRIEND_REQUEST_LIST "29": the
	// friend count in key "1", the requests in key "2"); each DFriendInfo by field order: fuid,
	// fcid, name, job, level, fcount, login, imgUrl, connect.
	static readonly string Replies = "{ \"commands\": {"
		+ " \"29\": { \"params\": { \"0\": { \"byte\": 1 }, \"1\": { \"byte\": 3 }, \"2\": [ " + Friend(40, 41, "Dana", 7) + " ] } },"
		+ " \"33\": { \"params\": { \"0\": { \"byte\": 1 }, \"1\": [ " + Friend(10, 11, "Ari", 12) + ", " + Friend(20, 21, "Bo", 25) + ", " + Friend(30, 31, "Cy", 3) + " ] } } } }";

	static string Friend(int fuid, int fcid, string name, int level)
	{
		return "{ \"0\": " + fuid + ", \"1\": " + fcid + ", \"2\": \"" + name + "\", \"3\": { \"byte\": 1 }, \"4\": { \"byte\": " + level + " },"
			+ " \"5\": { \"byte\": 2 }, \"6\": { \"long\": 1500000000000 }, \"7\": \"\", \"8\": { \"byte\": 0 } }";
	}

	/// <summary>
	/// The boot scene's managers, connected to the server stand-in and in the town (where the
	/// friend screen opens), then the friend screen's prefab with its management window built and
	/// shown as FriendUIManager and FriendTabWindow's Management tab do.
	/// </summary>
	static Server OpenFriendManagement(out GameObject management, out Transform list)
	{
		Server server = Connect(Replies);
		GameObject screen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(UIType.FRIEND.Value));
		management = Panel(screen, "UI Management");
		GameObject listPanel = Panel(screen, "UI Friend List");
		list = listPanel.transform;
		new Window.FriendManagementWindow(management, listPanel).ShowWindow(true);
		return server;
	}

	/// <summary>The boot scene's managers, connected to the server stand-in and in the town.</summary>
	static Server Connect(string replies)
	{
		World.Reset();
		Server server = new Server(replies);
		server.Start(0);
		SmartFox.HostMap["*"] = "127.0.0.1:" + server.Port;
		GameObject boot = new GameObject("Boot");
		NetworkManager network = boot.AddComponent<NetworkManager>();
		boot.AddComponent<LoginManager>();
		boot.AddComponent<LogoManager>().LogoTime = 3600f;
		boot.AddComponent<SaveDataManager>();
		boot.AddComponent<OptionManager>();
		boot.AddComponent<SoundManager>();
		boot.AddComponent<NGUILocalization>();
		Engine.Frame();
		network.mServerInfo.SetData("game1.example", 9933, 9933, 1, "game1", false, 0, "friend-account");
		network.mLoginState = NetworkManager.LoginState.InGameConnect;
		Assert.True(World.RunUntil(() => server.Received.Any(r => r.Name == Protocol.RESOURCE_VERSION.Key)));
		network.mLoginState = NetworkManager.LoginState.TownEnter;
		return server;
	}

	static GameObject Panel(GameObject screen, string name)
	{
		return screen.GetComponentsInChildren<UIPanel>().First(p => p.name == name).gameObject;
	}

	static GameObject Tab(GameObject management, string name)
	{
		return management.GetComponentsInChildren<UICheckboxAdvanced>().First(c => c.name == name).gameObject;
	}

	static string[] ShownNames(Transform list)
	{
		return list.GetComponentsInChildren<FriendBarInfo>()
			.Select(bar => bar.GetComponentsInChildren<UILabel>().First(l => l.name == "Label Name").text).ToArray();
	}

	static bool Shown(Transform bar, string button)
	{
		return bar.Find(button).gameObject.activeSelf;
	}

	[Fact]
	public void FriendManagementShowsABarForEachFriendAndTheRequestsOnTheirTabClick()
	{
		GameObject management;
		Transform list;
		using (Server server = OpenFriendManagement(out management, out list))
		{
			Assert.True(World.RunUntil(() => list.childCount == 3));
			Assert.Equal(new[] { "Ari", "Bo", "Cy" }, ShownNames(list));
			Transform first = list.GetChild(0);
			Assert.Equal("12", first.Find("Label Level").GetComponent<UILabel>().text);
			Assert.True(Shown(first, "Btn Add or Delete"));
			Assert.False(Shown(first, "Btn Accept"));
			Assert.Equal("3/30", management.GetComponentsInChildren<UILabel>().First(l => l.name == "Page Label").text);
			Assert.True(management.GetComponentsInChildren<UISprite>().Any(s => s.name == "Notice"));

			// The requests tab: its one request takes the first bar, with accept and refuse; the
			// other two bars are hidden, and the badge goes once the tab has been opened.
			Assert.True(UICamera.Click(Tab(management, "tab 03")));
			Assert.Equal(new[] { "Dana" }, ShownNames(list));
			Assert.Equal(3, list.childCount);
			Assert.True(Shown(first, "Btn Accept"));
			Assert.True(Shown(first, "Btn Refuse"));
			Assert.False(Shown(first, "Btn Add or Delete"));
			Assert.False(management.GetComponentsInChildren<UISprite>().Any(s => s.name == "Notice"));
			Assert.Equal(1, server.Received.Count(r => r.Name == Protocol.FRIEND_LIST.Key));
		}
	}

	[Fact]
	public void TheTabsKeepOneCheckedAndTheBarsAreReusedWhenTheListGrowsAgain()
	{
		GameObject management;
		Transform list;
		using (Server server = OpenFriendManagement(out management, out list))
		{
			Assert.True(World.RunUntil(() => list.childCount == 3));
			UICheckboxAdvanced friends = Tab(management, "tab 01").GetComponent<UICheckboxAdvanced>();
			UICheckboxAdvanced search = Tab(management, "tab 02").GetComponent<UICheckboxAdvanced>();
			UICheckboxAdvanced requests = Tab(management, "tab 03").GetComponent<UICheckboxAdvanced>();
			Assert.True(friends.isChecked);

			// Clicking the checked tab leaves it checked: one tab of the group is always on.
			Assert.True(UICamera.Click(friends.gameObject));
			Assert.True(friends.isChecked);
			Assert.False(search.isChecked || requests.isChecked);

			// The search tab has no list yet: every bar hidden, the search box shown.
			Assert.True(UICamera.Click(search.gameObject));
			Assert.True(search.isChecked);
			Assert.False(friends.isChecked);
			Assert.Empty(ShownNames(list));
			Assert.True(management.transform.Find("Friend Search").gameObject.activeSelf);

			// Back to the friends: the same three bars show them again, and the list is not asked for twice.
			Assert.True(UICamera.Click(friends.gameObject));
			Assert.False(search.isChecked);
			Assert.Equal(new[] { "Ari", "Bo", "Cy" }, ShownNames(list));
			Assert.Equal(3, list.childCount);
			Assert.False(management.transform.Find("Friend Search").gameObject.activeSelf);
			Assert.Equal(1, server.Received.Count(r => r.Name == Protocol.FRIEND_LIST.Key));
		}
	}

	/// <summary>
	/// The guild screen as UIManagerBase shows it (its prefab, FindObject, Init) over the town's
	/// battle HUD, for a player in no guild: its second tab (GuildTabWindow on TabHelper) swaps the
	/// guild ranking for the not-in-a-guild popup, which asks the server for the player's guild.
	/// </summary>
	[Fact]
	public void GuildScreenShowsTheNoGuildPopupOnTheMyGuildTabClick()
	{
		using (Server server = Connect("{ \"commands\": { } }"))
		{
			GameObject managers = new GameObject("Managers");
			managers.AddComponent<MultiDungeonManager>();
			managers.AddComponent<PetManager>();
			managers.AddComponent<CharacterManager>();
			Engine.Frame();
			SaveDataManager.Instance.SaveData.SaveDataList.Add(new SaveDataNamespace.PlayerData());
			SaveDataManager.Instance.SaveIndex = 0;
			SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class = Constants.ChainComboEnum.E_Class.Fighter;
			UIManagerBase<BattleUIManager>.ShowUI(true);
			UIManagerBase<GuildUIManager>.ShowUI(true);
			Assert.True(World.RunUntil(() => server.Received.Any(r => r.Name == Protocol.GUILD_MY.Key)));

			Transform guild = UIManagerBase<GuildUIManager>.Instance.transform;
			UICheckboxAdvanced[] tabs = guild.Find("UI Tab").GetComponentsInChildren<UICheckboxAdvanced>();
			Assert.True(guild.Find("Rank Panel").gameObject.activeSelf);
			Assert.False(guild.Find("Not Belong Guild Popup").gameObject.activeSelf);

			Assert.True(UICamera.Click(tabs[1].gameObject));
			Assert.Equal(new[] { false, true, false, false }, tabs.Select(t => t.isChecked).ToArray());
			Assert.True(guild.Find("Not Belong Guild Popup").gameObject.activeSelf);
			Assert.False(guild.Find("Rank Panel").gameObject.activeSelf);
			Assert.False(guild.Find("BG Panel").gameObject.activeSelf);
			Assert.True(World.RunUntil(() => server.Received.Count(r => r.Name == Protocol.GUILD_MY.Key) == 2));
		}
	}
}

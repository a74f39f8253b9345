/*
 * Works the town's social screens through taps and typed text, then checks the requests received
 * under each protocol's key. It also checks what the replies leave behind in the save data, in
 * MultiTownManager's room and in the UI labels. The sent and chatLines helpers read back the
 * requests and the chat rows. In the town tests, each other player is named by the number under
 * which MultiTownManager holds him, for example 2 for Friend1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// From the town: chat, friends, letters and mail, the guild (default replies).
public class SocialTests
{
	static GameServer.ServerRequest[] sent(Protocol protocol)
	{
		return Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == protocol.Key).ToArray();
	}

	// The chat list's lines as "name: text".
	static string[] chatLines()
	{
		GameObject list = Boot.Find("UI Chat Base/base/chatList/list");
		// Returns an empty array when the chat list is not open; otherwise each ChatBarInfo row
		// gives its user-name label, a colon and a space, and its text label, for example
		// "Friend5: hi".
		return list == null ? new string[0] : list.GetComponentsInChildren<ChatBarInfo>().Select(b => b.transform.FindChild("btnUserName").GetComponent<UILabel>().text + ": " + b.transform.FindChild("labelContext").GetComponent<UILabel>().text).ToArray();
	}

	[Fact]
	public void TheFriendNPCListsTheFriendsAndOpensAFriendsInfo()
	{
		World.Town();
		World.Tap("NPC/Friend");
		World.Tap("UI Tab/Tab/tab 03");
		Assert.True(World.RunUntil(() => World.Label("Char Popup 01/Label Char Name") == "Friend1", 10f));
		// Single: opening the friend tab asked for the costume list exactly once.
		Assert.Single(sent(Protocol.FRIEND_LIST_COSTUME));

		World.Tap("Char Popup 01/Btn Info");
		Assert.True(World.RunUntil(() => World.Label("Friend Info UI(Clone)/Camera/Anchor/UI Challenge/Label/Label Name") == "Friend1", 10f));
		// The info request carries 2, the same number under which the town room holds Friend1.
		Assert.Equal(2, sent(Protocol.FRIEND_INFO)[0].Params.GetInt("1"));
	}

	[Fact]
	public void TheLetterNPCListsTheMailAndAMailsBuddyPointsArrive()
	{
		World.Town();
		World.Tap("NPC/Letter");
		Assert.True(World.RunUntil(() => World.Label("UI List/Table/0000/Label Name") == "Friend1", 10f));
		World.Tap("UI List/Table/0000/Btn Get");
		// Taking the first mail raises BuddyPoint to 15 and sends MAIL_GET with 1 as its second
		// parameter; the taken mail leaves the list, so Friend2's mail moves up to row 0000.
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint == 15, 10f));
		Assert.Equal(1, sent(Protocol.MAIL_GET)[0].Params.GetInt("2"));
		Assert.True(World.RunUntil(() => World.Label("UI List/Table/0000/Label Name") == "Friend2", 5f));
	}

	[Fact]
	public void WithNoGuildThePlayerMakesOneAndSeesItAsTheirGuild()
	{
		World.Town();
		World.Tap("NPC/Guild");
		World.Tap("UI Tab/tab_02");
		World.Tap("Not Belong Guild Popup/base/Btn Make");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// The make popup opens after a confirmation box; the one-second run lets it appear before
		// its Yes is tapped.
		World.RunUntil(() => false, 1f);
		World.Tap("Make Guild Popup/Btn Yes");
		// No name: the code's own message, and nothing is sent.
		World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == "A1170", 5f);
		// Asserted after the wait, so a missing message fails here; RunUntil's own result is not
		// checked.
		Assert.Equal("A1170", World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.RunUntil(() => false, 1f);
		UICamera.Type(Boot.Find("Make Guild Popup/input"), "Guild8");
		World.Tap("Make Guild Popup/Btn Yes");
		// The reply makes the player's GuildID 8, and the create request carries the typed name.
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID == 8, 10f));
		Assert.Equal("Guild8", sent(Protocol.GUILD_CREATE).Single().Params.GetUtfString("1"));
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		Assert.True(World.RunUntil(() => World.Label("MyGuild Info Panel/Info/base/Label GuildName") == "Guild8", 10f));

		// A master can't leave while others remain: the master's part passed to Friend1 first, then the guild left.
		Assert.False(Boot.Find("Guild Info/Btn Out").GetComponent<UIButtonAdvanced>().isEnabled);
		World.Tap("Guild Info/Btn Manage");
		World.RunUntil(() => false, 1f);
		// In pass mode, the second member bar's button picks that member for the handover, and Yes
		// confirms it.
		World.Tap("Manage Panel/Manage/Btn Pass");
		World.Tap("Member Panel/base/list/Guild Member Bar 02/bar/Btn Out");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => sent(Protocol.GUILD_MASTER_CHANGE).Length == 1, 10f));
		// The position drops to Member only after the change is answered; the tab is then reopened
		// so the out button's state is read again.
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition == Constants.GuildEnum.E_GuildPosition.Member, 10f));
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.RunUntil(() => false, 1f);
		World.Tap("UI Tab/tab_02");
		Assert.True(World.RunUntil(() => Boot.Find("Guild Info/Btn Out").GetComponent<UIButtonAdvanced>().isEnabled, 10f));
		World.Tap("Guild Info/Btn Out");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// Leaving shows the A1204 message, sends a single GUILD_OUT and clears GuildID to 0.
		Assert.True(World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == "A1204", 10f));
		Assert.Single(sent(Protocol.GUILD_OUT));
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID == 0, 10f));
	}

	[Fact]
	public void AChatLineIsSentOnReturnAndAnotherPlayersLineShows()
	{
		World.Town();
		World.Tap("btnChatOpen");
		GameObject input = Boot.Find("inputChatNormal");
		// A bare return sends nothing, since the Single below finds only the hello request.
		UICamera.Type(input, "\n");
		UICamera.Type(input, "hello\n");
		Assert.True(World.RunUntil(() => chatLines().Contains("Friend5: hi"), 10f));
		// The player's own line shows under the name Guest1, next to Friend5's line that arrived
		// from the server.
		Assert.Contains("Guest1: hello", chatLines());
		Assert.Equal("hello", sent(Protocol.REQUEST_CHANNEL_CHAT_MSG).Single().Params.GetUtfString("1"));
	}

	[Fact]
	public void TheChatsFriendListListsFriend1()
	{
		World.Town();
		World.Tap("btnChatOpen");
		World.Tap("btnFriendList");
		Assert.True(World.RunUntil(() => World.Label("UI Popup FriendList/base/friendList/0000/labelName") == "Friend1", 10f));
		// The friend-list request's first parameter is 1.
		Assert.Equal(1, sent(Protocol.FRIEND_LIST).Single().Params.GetInt("1"));
	}

	[Fact]
	public void ATownByNameIsJoinedWithItsPlayers()
	{
		World.Town();
		MultiTownManager town = NonCreateSingleton<MultiTownManager>.Instance;
		// Friend1 (number 2) must be present first, so that his absence after the move proves the
		// room changed.
		Assert.True(World.RunUntil(() => town.GetMultiCharacterData(2) != null, 10f));
		World.Tap("btnChatOpen");
		World.Tap("btnChangeTown");
		// The newline submits the typed town name; the join request carries "2" as its second
		// parameter.
		UICamera.Type(Boot.Find("inputChangeTown"), "2\n");
		Assert.True(World.RunUntil(() => town.ChannelName == "2", 20f));
		Assert.Equal("2", sent(Protocol.REQUEST_JOIN_TOWN_ROOM_WITHNAME).Single().Params.GetUtfString("2"));
		// The town-name label begins with an NGUI color tag in front of the name.
		Assert.StartsWith("([F07700]2", World.Label("channelNameAnchor/ani/labelTownName"));
		Assert.Equal("Friend4", town.GetMultiCharacterData(5).CharBattleInfo.name);
		Assert.Null(town.GetMultiCharacterData(2));

		// From there Friend1's bar in the friend list follows him into his town.
		World.Tap("btnChatOpen");
		World.Tap("btnFriendList");
		World.Tap("friendList/0000/btnVisitTown");
		// Visiting takes the player back to channel 1, where number 2 stands again, through a join
		// request that names Friend1.
		Assert.True(World.RunUntil(() => town.ChannelName == "1" && town.GetMultiCharacterData(2) != null, 20f));
		Assert.Equal("Friend1", sent(Protocol.REQUEST_JOIN_TOWN_ROOM).Last().Params.GetUtfString("1"));
	}

	[Fact]
	public void AnotherPlayerStandsInTheTownRoomAndMovesOnTheServersPush()
	{
		World.Town();
		MultiTownManager town = NonCreateSingleton<MultiTownManager>.Instance;
		// FriendData is the character's object in the scene; its transform is what the push moves.
		Assert.True(World.RunUntil(() => town.GetMultiCharacterData(2) != null && town.GetMultiCharacterData(2).FriendData != null, 10f));
		Multi.Object.MultiCharacter friend = town.GetMultiCharacterData(2);
		Assert.Equal("Friend1", friend.CharBattleInfo.name);
		Assert.True(World.RunUntil(() => town.GetMultiCharacterData(3) != null, 10f));
		Assert.Equal("Friend2", town.GetMultiCharacterData(3).CharBattleInfo.name);
		// Waits for the pushed values to be applied: level 6 and enter type 3.
		Assert.True(World.RunUntil(() => friend.CharBattleInfo.level == 6 && friend.EnterType == 3, 10f));
		Vector3 start = friend.FriendData.transform.position;
		// The target uses the object's own height, so only x and z have to reach (2, 3); on
		// failure the message shows the start and end positions.
		Assert.True(World.RunUntil(() => Vector3.Distance(friend.FriendData.transform.position, new Vector3(2f, friend.FriendData.transform.position.y, 3f)) < 0.1f, 10f), start + " -> " + friend.FriendData.transform.position);
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

// The co-op mission from Friend1's invitation in the chat, past a cleared stage of its
// chapter: the match with Friend1 (REQUEST_MATCH_DUNGEON_MISSION, RESULT_DUNGEON_LOAD pushed), the
// zone loaded (REQUEST_DUNGEON_LOAD_COMPLETE) with Friend1's character, the zone's portal to the next
// zone (MISSION_NEWTWORK_NEXT_ZONE, its _READY) where Friend1 moves on a push, the server's end of the stage on the attack and the
// mission's end (MISSION_NEWTWORK_END) with its result.
public class CoopTests
{
	static GameServer.ServerRequest sent(Protocol protocol)
	{
		return Boot.Server.Received.LastOrDefault(r => r.Kind == "extension" && r.Name == protocol.Key);
	}

	static void swing()
	{
		UICamera.Press(Boot.Find("btn X"), true);
		UICamera.Press(Boot.Find("btn X"), false);
	}

	[Fact]
	public void FriendsCoopMissionMatchesLoadsGoesToTheNextZoneWhereFriend1MovesAndEndsInItsResult()
	{
		// Chapter 1's first stage cleared, back in the town.
		QuestTests.EnterStage();
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("btn X")), 20f);
		GameObject goblin = Boot.Find("Goblin/Goblin");
		swing();
		World.RunUntil(() => goblin == null || goblin.GetComponent<AI>().IsDie, 10f);
		World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q01_Z02" && Boot.Find("Boss/Boss") != null, 30f);
		GameObject boss = Boot.Find("Boss/Boss");
		World.RunUntil(() =>
		{
			swing();
			return World.RunUntil(() => boss == null || boss.GetComponent<AI>().IsDie, 0.5f);
		}, 60f);
		// through the opened wall to the box
		Program.Command("drag Joystick 35 -49 1");
		World.RunUntil(() =>
		{
			swing();
			return World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 0.5f);
		}, 60f);
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		World.RunUntil(() => MissionUIManager.IsVisible && UICamera.IsReachable(Boot.Find("UI Exit/Mission Exit")), 30f);
		World.Tap("UI Exit/Mission Exit");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null && UICamera.IsReachable(Boot.Find("Notice Panel/2_Chat")), 60f));

		// Friend1's invitation in the chat: the wait popup asks the server for the match.
		World.Tap("Notice Panel/2_Chat");
		World.Tap("chatList/list/0001/labelContext/00");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => sent(Protocol.REQUEST_MATCH_DUNGEON_MISSION) != null, 10f));
		Assert.Equal((short)1033, sent(Protocol.REQUEST_MATCH_DUNGEON_MISSION).Params.GetShort("1"));

		// Matched with Friend1: the mission's first zone loads with his character beside the player.
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q03_Z01" && NonCreateSingleton<MultiDungeonManager>.Instance.IsMissionDungeonPlaying, 60f));
		Assert.NotNull(sent(Protocol.REQUEST_DUNGEON_LOAD_COMPLETE));
		Assert.NotNull(Object.FindObjectsOfType<FriendData>().FirstOrDefault(f => f.CharacterName == "Friend1"));

		// The zone's portal, walked into, asks for the next zone, which loads.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("Joystick")), 10f);
		Program.Command("drag Joystick 60 0 1");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q03_Z02" && sent(Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY) != null, 30f));
		Assert.Equal(1, sent(Protocol.MISSION_NEWTWORK_NEXT_ZONE).Params.GetInt("3"));
		// There Friend1 walks to where the server's push says (REQUEST_DUNGEONROOM_MOVE_USER: x 1, z 3).
		FriendData friend = Object.FindObjectsOfType<FriendData>().Single(f => f.CharacterName == "Friend1");
		Assert.True(World.RunUntil(() => Mathf.Abs(friend.transform.position.x - 1f) < 0.1f && Mathf.Abs(friend.transform.position.z - 3f) < 0.1f, 10f));

		// The attack there: the server ends the stage, the mission's end goes and its result shows.
		World.RunUntil(() => StageManager.Instance != null && StageManager.Instance.IsPlaye && UICamera.IsReachable(Boot.Find("btn X")), 20f);
		swing();
		Assert.True(World.RunUntil(() => sent(Protocol.MISSION_NEWTWORK_END) != null && Boot.Find("UI Result Clear/BtnGet") != null, 30f));
		Assert.Equal(1020, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

		// The result's button leads to chapter 1's map (the mission's stage 3 on its path).
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => MissionUIManager.IsVisible && Boot.Find("UI Exit/Mission Exit") != null, 30f));
		Assert.True(World.RunUntil(() => MissionUIPlayerManager.Instance.transform.Find("Player").position == new Vector3(5f, 0f, 0f), 5f));
	}
}

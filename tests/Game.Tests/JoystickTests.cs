using System.Linq;
using UnityEngine;
using Xunit;

// The HUD's joystick held by the host's typed drag (`drag Joystick DX DY SECONDS`): in the town the
// player walks, the camera follows and the town room gets the moves; in a stage the player walks and the camera
// follows.
public class JoystickTests
{
	[Fact]
	public void TheJoystickHeldInTheTownWalksThePlayerAndSendsTheMovesToTheTownRoom()
	{
		World.Town();
		World.RunUntil(() => false, 3f);
		Transform player = CharacterManager.Instance.Player.transform;
		Transform camera = GameObject.FindWithTag("MainCamera").transform;
		Vector3 start = player.localPosition;
		Vector3 offset = camera.position - player.position;
		Program.Command("drag Joystick 60 0 3");
		Assert.True(Vector3.Distance(start, player.localPosition) > 5f);
		World.RunUntil(() => false, 2f);
		Assert.True(Vector3.Distance(camera.position - player.position, offset) < 0.5f);
		// x and z times 1000, ten points a request: the last sent is less than a request's walk behind the player
		GameServer.ServerRequest move = Boot.Server.Received.Last(r => r.Name == Protocol.REQUEST_TOWN_ROOM_MOVE_USER.Key);
		Assert.Equal(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, move.Params.GetInt("1"));
		short[] points = move.Params.GetShortArray("2");
		Vector3 sent = new Vector3(points[points.Length - 2] / 1000f, player.localPosition.y, points[points.Length - 1] / 1000f);
		Assert.True(Vector3.Distance(start, sent) > 5f);
		Assert.True(Vector3.Distance(player.localPosition, sent) < 3f);
	}

	[Fact]
	public void TheJoystickHeldInTheStageWalksThePlayerAndTheCameraFollows()
	{
		BattleStageTests.Enter("0000");
		// the HUD takes touches once the zone has faded in
		Assert.True(World.RunUntil(() => UICamera.IsReachable(Boot.Find("Joystick")), 10f));
		Transform player = CharacterManager.Instance.Player.transform;
		Transform camera = GameObject.FindWithTag("MainCamera").transform;
		Vector3 start = player.position;
		Vector3 offset = camera.position - player.position;
		Program.Command("drag Joystick 60 0 2");
		Assert.True(Vector3.Distance(start, player.position) > 4f);
		World.RunUntil(() => false, 2f);
		Assert.True(Vector3.Distance(camera.position - player.position, offset) < 0.5f);
	}
}

using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start as the host joins it: the boot scene, the game-server stand-in with the new guest's
// replies (stubs/GameServer/guest.json), and the taps that the typed commands give.
public class StartTests
{
	static void Boot()
	{
		World.Reset();
		string data = Path.Combine(Path.GetTempPath(), "start-test-" + System.Guid.NewGuid().ToString("N"));
		global::Boot.Start(data, Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), null);
	}

	static void Tap(string path)
	{
		Assert.True(World.RunUntil(() => global::Boot.Find(path) != null, 10f), "no " + path);
		Assert.True(UICamera.Click(global::Boot.Find(path)));
	}

	[Fact]
	public void NewGuestLogsInCreatesACharacterThatTheListShowsAndEntersTheTown()
	{
		Boot();
		Tap("Btn Guest");
		Tap("Message Box UI(Clone)/Panel/Btn Yes");

		// the guest login: the auth zone, then the game zone, the resource check and the data files
		Assert.True(World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad, 30f));
		Assert.Equal(2, global::Boot.Server.Received.Count(r => r.Kind == "login"));
		Assert.Contains(global::Boot.Server.Received, r => r.Name == Protocol.RESOURCE_VERSION.Key);
		Assert.Equal(LoginManager.E_LoginType.Guest, NonCreateSingleton<LoginManager>.Instance.LoginType);

		// touch to start: the character screen with an empty list; a character made with the name typed in
		Tap("Btn Touch Screen");
		Assert.True(World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.Enter, 30f));
		Tap("JobSelectPanel/1");
		Assert.Null(global::Boot.Find("JobSelectPanel/1/Select"));

		Tap("Start Panel/Btn Start");
		Tap("JobSelectPanel/1");
		GameObject input = global::Boot.Find("Create Panel/Input");
		Assert.True(UICamera.Type(input, "Guest1"));
		Tap("Create Panel/Btn Create");

		Assert.True(World.RunUntil(() => global::Boot.Find("JobSelectPanel/1/Select/Name Label") != null, 10f));
		Assert.Equal("Guest1", global::Boot.Find("JobSelectPanel/1/Select/Name Label").GetComponent<UILabel>().text);
		Assert.Equal(Protocol.CREATE_CHARACTER.Key, global::Boot.Server.Received.Last(r => r.Kind == "extension" && r.Name != Protocol.CHARACTER_LIST.Key).Name);

		Tap("JobSelectPanel/1");
		Tap("Start Panel/Btn Start");
		World.Intro();
		Assert.True(World.RunUntil(() => global::Boot.Server.Received.Any(r => r.Name == Protocol.REQUEST_JOIN_TOWN_ROOM.Key), 30f));
		Assert.Equal(NetworkManager.LoginState.TownEnter, NonCreateSingleton<NetworkManager>.Instance.mLoginState);
		Assert.Equal("KeyTalk", global::Boot.Find("Battle UI(Clone)/BattleCamera/UI Battle/btn X/btn X Sprite").GetComponent<UISprite>().spriteName);
	}
}

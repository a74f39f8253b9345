/*
 * Drives the character screen through taps on the stub server's guest login, checking each step by
 * the labels and sprites it leaves and by the requests the server recorded. The order matters: the
 * first character must exist before the slot is bought, and the second must be made main before
 * the first can be deleted.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The character screen on the default replies: a slot bought, a second character made the main one,
// the first one's delete refused while it is main, then deleted and the delete undone.
public class CharacterTests
{
	/// <summary>
	/// Latest request of the protocol the stub server recorded, or null when none went out; a null
	/// is how the refused delete is shown never to reach the server.
	/// </summary>
	static GameServer.ServerRequest last(Protocol protocol)
	{
		return Boot.Server.Received.LastOrDefault(r => r.Name == protocol.Key);
	}

	[Fact]
	public void ASlotBoughtTakesASecondCharacterThatBecomesMainAndTheFirstIsDeletedAndUndone()
	{
		World.Reset();
		// A fresh temporary save folder for each run, named by a new GUID, so nothing saved by an
		// earlier run carries over; the replies come from the stub's guest file.
		Boot.Start(Path.Combine(Path.GetTempPath(), "char-test-" + System.Guid.NewGuid().ToString("N")), Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), null);
		World.Tap("Btn Guest");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// The screen tap only leads on once the data files are loaded, so the login is waited out
		// to that state first.
		World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad, 30f);
		World.Tap("Btn Touch Screen");
		Assert.True(World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.Enter, 30f));
		// Slot 1 is filled: after Start its card is tapped again, the name typed and created, and
		// the slot's label then reads Guest1.
		World.Tap("JobSelectPanel/1");
		World.Tap("Start Panel/Btn Start");
		World.Tap("JobSelectPanel/1");
		UICamera.Type(Boot.Find("Create Panel/Input"), "Guest1");
		World.Tap("Create Panel/Btn Create");
		Assert.True(World.RunUntil(() => World.Label("JobSelectPanel/1/Select/Name Label") == "Guest1", 10f));

		// the one slot is full: the second is offered for the cash the guest has
		World.Tap("JobSelectPanel/2");
		World.Tap("UI Create Popup/Btn Yes Use");
		// The buy request went out and the cash label reads 0, while slot 2's card is still the
		// blank image.
		Assert.True(World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == "A166", 10f));
		Assert.NotNull(last(Protocol.BUY_CHARACTER_SLOT));
		Assert.Equal("0", World.Label("CharSelectBgTopPanel/Cash Label"));
		Assert.Equal("Card Image Blank", Boot.Find("JobSelectPanel/2/Card Image").GetComponent<UISprite>().spriteName);
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.RunUntil(() => Boot.Find("Message Box UI(Clone)") == null, 5f);

		// the main character's delete is refused by the code's own check
		World.Tap("JobSelectPanel/1");
		World.Tap("Delete Panel/Btn Delete");
		World.Tap("UI Create Popup/Btn Yes Use");
		Assert.True(World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == "[FF0000]ERROR: 115[-]", 10f));
		Assert.Null(last(Protocol.DELETE_CHARACTER));
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.RunUntil(() => Boot.Find("Message Box UI(Clone)") == null, 5f);

		World.Tap("JobSelectPanel/2");
		World.Tap("Start Panel/Btn Start");
		World.Tap("JobSelectPanel/1");
		UICamera.Type(Boot.Find("Create Panel/Input"), "Guest2");
		World.Tap("Create Panel/Btn Create");
		Assert.True(World.RunUntil(() => World.Label("JobSelectPanel/2/Select/Name Label") == "Guest2", 10f));

		World.Tap("JobSelectPanel/2");
		World.Tap("Btn Main Character");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => Boot.Find("JobSelectPanel/2/Main Character") != null && Boot.Find("JobSelectPanel/1/Main Character") == null, 10f));
		// The main change names the second character by the value 2 under key 1.
		Assert.Equal(2, last(Protocol.USER_CHANGE_MAIN_CHAR).Params.GetInt("1"));

		World.Tap("JobSelectPanel/1");
		World.Tap("Delete Panel/Btn Delete");
		World.Tap("UI Create Popup/Btn Yes Use");
		Assert.True(World.RunUntil(() => World.Label("JobSelectPanel/1/Delete/labelTime") != null, 10f));
		// A pending delete shows a countdown whose first field reads 23, and its request carries 1
		// under key 2.
		Assert.StartsWith("( 23 : ", World.Label("JobSelectPanel/1/Delete/labelTime"));
		Assert.Equal(1, last(Protocol.DELETE_CHARACTER).Params.GetInt("2"));

		World.Tap("JobSelectPanel/1");
		World.Tap("UI Create Popup/Btn Yes Use");
		// Confirming on the pending slot sends a second DELETE_CHARACTER, with byte 1 under key 1,
		// and the delete overlay goes away.
		Assert.True(World.RunUntil(() => Boot.Find("JobSelectPanel/1/Delete") == null, 10f));
		Assert.Equal(2, Boot.Server.Received.Count(r => r.Name == Protocol.DELETE_CHARACTER.Key));
		Assert.Equal(1, last(Protocol.DELETE_CHARACTER).Params.GetByte("1"));
		Assert.Equal("Card Image Add", Boot.Find("JobSelectPanel/3/Card Image").GetComponent<UISprite>().spriteName);
	}
}

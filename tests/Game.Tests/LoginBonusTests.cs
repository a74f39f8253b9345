using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The 7-day attendance board on the character screen (USER_INFO "13") and the login bonus
// roulette in the town (JOIN_GAME_MAP "1"), with the default replies' first day.
public class LoginBonusTests
{
	[Fact]
	public void TheAttendanceBoardStampsTheFirstDayAndTheTownsRouletteGivesTheBonus()
	{
		World.Reset();
		string data = Path.Combine(Path.GetTempPath(), "bonus-test-" + System.Guid.NewGuid().ToString("N"));
		Boot.Start(data, Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), null);
		World.Tap("Btn Guest");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad, 30f);
		World.Tap("Btn Touch Screen");

		// the board: day 1's reward stamped, then named in its popup; the count is used up
		// (the popup is hidden in its Start, and shown again when the stamp's animation ends)
		Assert.True(World.RunUntil(() => Boot.Find("Login Check Popup/Item Label") != null && Boot.Find("Login Check Popup/Item Label").GetComponent<UILabel>().text != "", 30f));
		Assert.Equal("A142 1000", Boot.Find("Login Check Popup/Item Label").GetComponent<UILabel>().text);
		Assert.Equal("+1000", Boot.Find("Login Check/Items/1/Amount Label").GetComponent<UILabel>().text);
		Assert.NotNull(Boot.Find("Login Check/Items/1/Check"));
		Assert.Equal(0, SaveDataManager.Instance.SaveData.LoginBonusCount);
		World.Tap("Login Check Popup/Btn Exit");
		World.Tap("Login Check/Btn Close");
		Assert.True(World.RunUntil(() => Boot.Find("Login Check UI(Clone)") == null, 5f));

		World.Tap("JobSelectPanel/1");
		World.Tap("Start Panel/Btn Start");
		World.Tap("JobSelectPanel/1");
		UICamera.Type(Boot.Find("Create Panel/Input"), "Guest1");
		World.Tap("Create Panel/Btn Create");
		World.RunUntil(() => Boot.Find("JobSelectPanel/1/Select/Name Label") != null, 10f);
		World.Tap("JobSelectPanel/1");
		World.Tap("Start Panel/Btn Start");
		World.Intro();

		// the town: the roulette stops on day 1 of the grade's table and its popup names the bonus
		World.Tap("Login Bonus UI(Clone)/UI Login Bonus Popup/Btn Box");
		Assert.True(World.RunUntil(() => Boot.Find("UI Item Popup/Item Label") != null, 10f));
		Assert.Equal("A142 500", Boot.Find("UI Item Popup/Item Label").GetComponent<UILabel>().text);
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.JOIN_GAME_MAP.Key);
		World.Tap("UI Item Popup/Btn Exit");
		Assert.True(World.RunUntil(() => Boot.Find("Login Bonus UI(Clone)") == null, 5f));
		Assert.False(SaveDataManager.Instance.m_PlayerData.m_LoginBonus.IsLoginBonus);
	}
}

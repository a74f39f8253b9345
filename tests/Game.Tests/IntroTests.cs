using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 6: the intro, for a guest whose Intro tutorial is unsaved (a replies file of this test's own:
// the default one's character has it saved). CharacterManager.IntroView takes the player through
// Direction_Intro01..05, each scene's DirectionSetting hands on to the next, and after the fifth
// the intro is saved (TUTORIAL_FINISH) and the player goes to the town.
public class IntroTests
{
	[Fact]
	public void AGuestWithTheIntroUnsavedPlaysTheIntroScenesIntoTheTownAndTheIntroIsSaved()
	{
		World.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "intro-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// The default replies but the character's tutorial_finish: ALL but Intro and FirstTown.
		string replies = Path.Combine(dir, "intro.json");
		File.WriteAllText(replies, File.ReadAllText(Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json")).Replace("\"2\": 16381,", "\"2\": 16380,"));
		Boot.Start(Path.Combine(dir, "data"), replies, null);
		World.Tap("Btn Guest");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad, 30f);
		World.Tap("Btn Touch Screen");
		World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.Enter, 30f);
		World.Tap("JobSelectPanel/1");
		World.Tap("Start Panel/Btn Start");
		World.Tap("JobSelectPanel/1");
		UICamera.Type(Boot.Find("Create Panel/Input"), "Guest1");
		World.Tap("Create Panel/Btn Create");
		World.RunUntil(() => Boot.Find("JobSelectPanel/1/Select/Name Label") != null, 10f);
		World.Tap("JobSelectPanel/1");
		World.Tap("Start Panel/Btn Start");

		for (int i = 1; i <= 5; i++)
		{
			string scene = "Direction_Intro0" + i;
			Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == scene && Boot.Find("Direction/Step/Btn Next") != null, 30f));
			Assert.False(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.Intro));
			World.Tap("Direction/Step/Btn Next");
			// the tapped step goes with its scene
			World.RunUntil(() => Boot.Find("Direction/Step/Btn Next") == null, 10f);
		}
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
		Assert.True(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.Intro));
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.TUTORIAL_FINISH.Key && r.Params.GetInt("1") == (int)Constants.TutorialEnum.Intro), 10f));
	}
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 6: the intro, for the new guest (the default replies leave its Intro tutorial unsaved).
// CharacterManager.IntroView takes the player through Direction_Intro01..05, each scene's
// DirectionSetting hands on to the next, and after the fifth the intro is saved (TUTORIAL_FINISH)
// and the player goes to the town.
public class IntroTests
{
	[Fact]
	public void AGuestWithTheIntroUnsavedPlaysTheIntroScenesIntoTheTownAndTheIntroIsSaved()
	{
		World.Reset();
		Boot.Start(Path.Combine(Path.GetTempPath(), "intro-test-" + Guid.NewGuid().ToString("N")), Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), null);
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

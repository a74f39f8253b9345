using System.Linq;
using UnityEngine;
using Xunit;

// The intro, for the new guest (the default replies leave its Intro tutorial unsaved).
// CharacterManager.IntroView takes the player through Direction_Intro01..05, each scene's
// DirectionSetting hands on to the next, and after the fifth the intro is saved (TUTORIAL_FINISH)
// and the player goes to the town.
public class IntroTests
{
	[Fact]
	public void AGuestWithTheIntroUnsavedPlaysTheIntroScenesIntoTheTownAndTheIntroIsSaved()
	{
		World.StartCharacter();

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

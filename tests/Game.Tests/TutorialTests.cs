using System.Linq;
using UnityEngine;
using Xunit;

// Job 6: the first town tutorial that TutorialManager.ShowTutorial plays when the login bonus
// closes (the default replies leave FirstTown unsaved): its dialog, then the guide to the bag.
public class TutorialTests
{
	[Fact]
	public void TheFirstTownTutorialPlaysItsDialogThenPointsAtTheBag()
	{
		World.Arrive();
		World.Tap("UI Login Bonus Popup/Btn Box");
		World.Tap("UI Item Popup/Btn Exit");

		Assert.True(World.RunUntil(() => Boot.Find("Dialog UI/Label Text") != null, 5f));
		Assert.Equal("Direction_Intro05_Scene#02", DialogManager.Instance.CurrentDialogName);
		Assert.True(TutorialManager.Instance.IsTutorial);
		Assert.False(UIManagerBase<BattleUIManager>.Instance.BattleCamera);

		World.Tap("Dialog UI/Btn Next");
		Assert.True(World.RunUntil(() => Boot.Find("Tutorial Weapon Equip UI 01(Clone)/TutorialCamera/Page 01") != null, 5f));
		Assert.True(DialogManager.Instance.IsEndDialog);
		Assert.True(UIManagerBase<BattleUIManager>.Instance.BattleCamera);
		Assert.False(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.FirstTown));
		Assert.DoesNotContain(Boot.Server.Received, r => r.Name == Protocol.TUTORIAL_FINISH.Key);
	}
}

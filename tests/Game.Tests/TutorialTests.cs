using System.Linq;
using UnityEngine;
using Xunit;

// The first town tutorial that TutorialManager.ShowTutorial plays when the login bonus
// closes (the default replies leave FirstTown unsaved): its dialog, the guide to the bag, the
// sword's equip button, whose tap saves it (TUTORIAL_FINISH), and its last dialog on leaving the bag.
public class TutorialTests
{
	[Fact]
	public void TheFirstTownTutorialPlaysItsDialogGuidesToTheBagAndIsSavedByTheEquipButton()
	{
		World.Arrive();
		World.Tap("UI Login Bonus Popup/Btn Box");
		World.Tap("UI Item Popup/Btn Exit");

		Assert.True(World.RunUntil(() => Boot.Find("Dialog UI/Label Text") != null, 5f));
		Assert.Equal("Direction_Intro05_Scene#02", DialogManager.Instance.CurrentDialogName);
		Assert.True(TutorialManager.Instance.IsTutorial);

		World.Tap("Dialog UI/Btn Next");
		Assert.True(World.RunUntil(() => Boot.Find("Tutorial Weapon Equip UI 01(Clone)/TutorialCamera/Page 01") != null, 5f));
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("BtnBag")), 30f);
		World.Tap("BtnBag");
		Assert.True(World.RunUntil(() => Boot.Find("Tutorial Weapon Equip UI 02(Clone)/TutorialCamera/Page 01") != null, 10f));
		Assert.DoesNotContain(Boot.Server.Received, r => r.Name == Protocol.TUTORIAL_FINISH.Key && r.Params.GetInt("1") == (int)Constants.TutorialEnum.FirstTown);

		World.Tap("Inventory UI(Clone)/UI Item/Item_01");
		World.Tap("UI Item Info/Btn Equip");
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.TUTORIAL_FINISH.Key && r.Params.GetInt("1") == (int)Constants.TutorialEnum.FirstTown), 10f));
		Assert.True(SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.FirstTown));

		World.Tap("Inventory UI(Clone)/UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => DialogManager.Instance.CurrentDialogName == "Direction_Intro05_Scene#03" && !DialogManager.Instance.IsEndDialog, 20f));
		World.Tap("Dialog UI/Btn Next");
		Assert.True(World.RunUntil(() => !TutorialManager.Instance.IsTutorial, 10f));
	}
}

using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The skill screen from the HUD's skill button: learn a skill, drag it into a slot and
// leave the screen, as the typed commands do it.
public class SkillTests
{
	static ServerRequest[] received(Protocol protocol)
	{
		return Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == protocol.Key).ToArray();
	}

	// A touch once the object takes one (a screen takes none in its first half second).
	static void touch(string path)
	{
		Assert.True(World.RunUntil(() => UICamera.IsReachable(Boot.Find(path)), 20f), path);
		World.Tap(path);
	}

	[Fact]
	public void ASkillLearnedAndDraggedIntoASlotIsSentOnLeavingAndShowsOnTheHUD()
	{
		World.Town();
		touch("BtnSkill");
		Assert.True(World.RunUntil(() => UIManagerBase<SkillUIManager>.IsVisible, 10f));
		// the combo page: the one-handed combo's stage from the combo table, the rows past it locked
		touch("UI Tab/tab_02");
		Assert.Equal("1", World.Label("UI Combo/Combo 01/Label/Level"));
		Assert.True(Boot.Find("UI Combo/Combo 02/Lock").activeInHierarchy);
		touch("UI Tab/tab_01");

		touch("Skill Active/01");
		touch("UI Skill Info/Btn Learn");
		touch("UI Skill Confirm/Btn Okay");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Contains(11010101), 10f));
		Assert.Equal(11010101, Assert.Single(received(Protocol.SKILL_LEARN)).Params.GetInt("1"));
		Assert.Equal("0", Boot.Find("UI Tab Bar/SkillPoint Label").GetComponent<UILabel>().text);

		// No points left for the second skill: its info says so and its learn button is off.
		touch("Skill Active/02");
		Assert.Equal("( " + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A121) + " )", Boot.Find("UI Skill Info/Label/Notice Label").GetComponent<UILabel>().text);
		Assert.False(Boot.Find("UI Skill Info/Btn Learn").GetComponent<UIDisableImageButton>().isEnabled);
		touch("UI Skill Info/Btn Cancel");

		Assert.True(UICamera.Drag(Boot.Find("Skill Active/01"), new Vector2(10f, 10f), Boot.Find("Skill Equip/01")));
		touch("UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => !UIManagerBase<SkillUIManager>.IsVisible, 10f));
		Assert.Equal(11010101, Assert.Single(received(Protocol.SKILL_SLOT_CHANGE)).Params.GetIntArray("1")[0]);
		Assert.Equal("Fig_Acv_01", Boot.Find("UI Skill/SkillBox/Skill 01/Skill").GetComponent<tk2dSprite>().spriteName);
	}
}

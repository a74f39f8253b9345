/*
 * Fills one row of the guild skill list from a GuildSkill and starts the donation flow for that
 * skill. The constructor caches the row's widgets once. SetData redraws them and keeps the skill
 * for the click handler, which passes it to the skill window and opens the give-select popup in
 * gold mode. Progress and the button state are judged against the guild level read from
 * GuildUIManager.
 */
using UnityEngine;

public class GuildSkillBarHelper
{
	GameObject myGameObject;
	UILabel labelName;
	UILabel labelPoint;
	UILabel labelLevel;
	UILabel labelEXP;
	UISlider sliderEXP;

	UISprite skillIcon;

	ButtonAdvancedHelper btnGive;

	GuildSkill skilldata;

	/// <summary>
	/// The outer object is kept for SetActive before tfBar is rebased to its "bar" child, under
	/// which every widget path is looked up.
	/// </summary>
	public GuildSkillBarHelper (Transform tfBar)
	{
		myGameObject = tfBar.gameObject;

		tfBar = tfBar.FindChild ("bar");

		skillIcon = tfBar.FindChild ("Icon").GetComponent <UISprite> ();

		btnGive = new ButtonAdvancedHelper (tfBar.FindChild ("Btn Give").gameObject);
		btnGive.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1165);
		btnGive.onClick += onClickedGive;

		labelLevel = tfBar.FindChild ("Level").FindChild ("Label (Level)").GetComponent <UILabel> ();
		Transform tempT = tfBar.FindChild ("decription");
		labelName = tempT.FindChild ("Label (Name)").GetComponent <UILabel> ();
		labelPoint = tempT.FindChild ("Label (Point)").GetComponent <UILabel> ();
		tempT = tfBar.FindChild ("Exp");
		sliderEXP = tempT.GetComponent <UISlider>();
		labelEXP = tempT.FindChild ("Exp Label").GetComponent <UILabel> ();
	}

	public void SetData(GuildSkill skillData)
	{
		skilldata = skillData;

		skillIcon.spriteName = skilldata.GetIconName ();
		labelName.text = skilldata.GetSkillName ();
		labelPoint.text = skillData.GetNeedExp().ToString("0G");
		// There are three cases, comparing skill level to guild level. Below it, the row shows exp
		// over need, so 30 of 120 gives a slider of 0.25. Equal and non-zero shows MAX and a 0G
		// cost. Equal at zero shows 0/0. The "0G" format appends a literal G, so 1500 reads 1500G.
		labelLevel.text = "Lv." + skilldata.SkillLevel + "/" + 
			UIManagerBase<GuildUIManager>.Instance.GuildInfo.level;

		if (skilldata.SkillLevel != UIManagerBase<GuildUIManager>.Instance.GuildInfo.level)
		{
			labelEXP.text = skillData.GetExp () + " / " + skilldata.GetNeedExp ();
			sliderEXP.sliderValue = (float)skillData.GetExp() / (float)skilldata.GetNeedExp();
		}
		else if (skilldata.SkillLevel != 0)
		{
			labelEXP.text = "MAX";
			sliderEXP.sliderValue = 1f;
			labelPoint.text = "0G";
		}
		else
		{
			labelEXP.text = "0/0";
			sliderEXP.sliderValue = 0f;
		}

		// Donating stays possible only while the skill level differs from the guild level.
		btnGive.SetButtonEnable (skilldata.SkillLevel != UIManagerBase<GuildUIManager>.Instance.GuildInfo.level);
	}

	public void SetActive(bool active)
	{
		myGameObject.SetActive (active);
	}

	#region EventFunc
	/// <summary>
	/// SelectedSkill receives whatever the last SetData call stored.
	/// </summary>
	private void onClickedGive(GameObject go)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/guild_skillup", 0);
		UIManagerBase<GuildUIManager>.Instance.m_GuildSkillWindow.SelectedSkill = skilldata;
		UIManagerBase<GuildUIManager>.Instance.m_GiveSelectPopupWindow.SetGiveType(Window.GiveSelectPopupWindow.GiveType.Gold);
		UIManagerBase<GuildUIManager>.Instance.m_GiveSelectPopupWindow.ShowWindow (true);
	}
	#endregion
}

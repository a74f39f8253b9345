/*
 * Shows the guild's skills in three bars, fetching them from the server each time UpdateData runs.
 * The reply refreshes the bars and also replaces the player's saved guild skill list. It then
 * re-reads the character status. Showing the window sets the skill background and subscribes to
 * page changes; hiding it unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using static Constants.Localize;
using static Constants;
using static Protocol;
using static Constants.GuildEnum;

namespace Window
{
	public class GuildSkillWindow : WindowObject
	{
		public GuildSkill SelectedSkill
		{
			get;
			set;
		}

		private GameObject uiSkill = null;

		private List<GuildSkillBarHelper> skillBarList = new List<GuildSkillBarHelper>(3);

		private int curSkillPage = 1;

		public GuildSkillWindow(GameObject uiSkill)
		{
			this.uiSkill = uiSkill;

			Transform scrollTr = uiSkill.transform.FindChild("base").FindChild("list");
			for (int i = 1; i <= 3; ++i)
			{
				skillBarList.Add(new GuildSkillBarHelper(scrollTr.FindChild("Guild Skill Bar " + i.ToString("00"))));
			}
		}

		public override void Destroy()
		{

		}

		public override void ShowWindow(bool show)
		{
			this.uiSkill.SetActive(show);

			if (show)
			{
				// The page is reset and onChangePage subscribed only when the window goes from
				// hidden to shown, which avoids subscribing twice.
				if (show != IsShow)
				{
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.BGMode = GuildBackgroundWindow.E_BGMode.Skill;

					curSkillPage = 1;

					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.SetMaxPage(1, true);
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.OnChangePage += onChangePage;
				}
			}
			else
			{
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.OnChangePage -= onChangePage;
			}

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			UpdateSkillList();
		}

		#region UI Event
		private void onChangePage(int page)
		{
			if (IsShow)
			{
				// Records the page, then sends a new skill-list request through UpdateData.
				curSkillPage = page;
				this.UpdateData();
			}
		}
		#endregion

		private void UpdateSkillList()
		{
			var sfsData = SFSObject.NewInstance();
			GUILD_SKILL_LIST.Send(reqGuildSkillList, sfsData);
		}

		#region Net
		private void reqGuildSkillList(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				if (sfsObject.ContainsKey("1"))
				{
					List<DGuildSkill> guildSkillList = new List<DGuildSkill>();

					ISFSArray skillArray = sfsObject.GetSFSArray("1");
					for (int index = 0; index < skillArray.Count; ++index)
					{
						DGuildSkill guildSkillData = new DGuildSkill();
						SFSObjectUtil.setSFSObjectToObjectData(skillArray.GetSFSObject(index), guildSkillData);
						DSLog.AddDebug(guildSkillData);
						guildSkillList.Add(guildSkillData);
					}

					SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList.Clear();
					// Only the first three skills are kept, one per bar. The saved list and each
					// bar get their own GuildSkill built from the same data.
					for (int i = 0; i < skillBarList.Count; ++i)
					{
						if (i < guildSkillList.Count)
						{
							SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList.Add(new GuildSkill(guildSkillList[i]));
							skillBarList[i].SetData(new GuildSkill(guildSkillList[i]));
							skillBarList[i].SetActive(true);
						}
					}

					// The status is re-read after the saved skill list changes, so that the new
					// guild skills are reflected.
					CharacterManager.Instance.m_CharacterStatus.ReadStatus(true, false);
				}
			}
			else if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
			{
				GlobalMessageBox.Show(_getText(E_LocalizeKey.A1199), _getText(E_LocalizeKey.A23), ok => {
					UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
				});
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message);
			}
		}
		#endregion
	}
}

/*
 * Shows the player's own guild in a panel with two alternative sub-views: a summary (name, master,
 * rank, level, members, points, intro) and a level view for contributing guild points toward
 * experience. ShowWindow(E_InfoMode) picks which sub-view and buttons are visible and sets the
 * shared background mode. UpdateData then fills both sub-views from the guild info held by
 * GuildUIManager. Button handlers hand off to other guild windows and popups, or send guild-out
 * and intro-change requests whose reply callbacks refresh the data or switch tabs. InfoMode must
 * be set before UpdateData runs, because it decides whether the manage button appears.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using static Constants;
using static Constants.Localize;
using static Protocol;
using static Constants.GuildEnum;

namespace Window
{
	public class GuildMyInfoWindow : WindowObject
	{
		/// <summary>
		/// Selects the layout used by ShowWindow(E_InfoMode). Info and Skill show the read-only
		/// summary, ManageInfo adds the level, manage and leave buttons, and LevelInfo swaps to the
		/// contribution view.
		/// </summary>
		public enum E_InfoMode
		{
			Info,
			Skill,
			ManageInfo,
			LevelInfo,
		}

		private GameObject uiMyGuildInfo = null;

		// info
		private GameObject guildInfoGO = null;
		/// <summary>
		/// Root of the level sub-view. In every mode it and guildInfoGO are toggled so that exactly
		/// one of them is active.
		/// </summary>
		private GameObject guildLevelInfoGO = null;

		private UILabel labelGuildName = null;
		private UILabel labelMasterName = null;
		private UILabel labelRank = null;
		private UILabel labelLevel = null;
		private UILabel labelMember = null;
		private UILabel labelGuildPoint = null;
		private UILabel labelIntro = null;

		private ButtonAdvancedHelper btnIntro = null;
		private ButtonAdvancedHelper btnOut = null;
		private ButtonAdvancedHelper btnLevel = null;
		private ButtonAdvancedHelper btnManage = null;

		// level
		private UILabel labelCharName = null;
		private UILabel labelHavePoint = null;
		private UILabel labelGivePoint = null;
		private UILabel labelGuildExp = null;
		private UILabel labelNeedPoint = null;
		private UILabel labelguildLevel = null;
		private ButtonAdvancedHelper btnGive = null;
		private ButtonAdvancedHelper btnClose = null;
		private UISlider expGage = null;

		/// <summary>
		/// Last mode passed to ShowWindow(E_InfoMode); UpdateData reads it to decide whether the
		/// manage button may appear.
		/// </summary>
		public E_InfoMode InfoMode
		{
			get;
			private set;
		}

		/// <summary>
		/// Looks up every child by its scene name and wires the button handlers. If a child is
		/// missing, FindChild returns null and the next member access on it throws.
		/// </summary>
		public GuildMyInfoWindow(GameObject uiMyGuildInfo)
		{
			this.uiMyGuildInfo = uiMyGuildInfo;

			Transform containerInfoTr = uiMyGuildInfo.transform.FindChild("Info");

			Transform baseTr = containerInfoTr.FindChild("base");
			this.labelGuildName = baseTr.FindChild("Label GuildName").GetComponent<UILabel>();

			Transform myGuildInfoTr = containerInfoTr.FindChild("Guild Info");
			this.guildInfoGO = myGuildInfoTr.gameObject;

			this.btnLevel = new ButtonAdvancedHelper(myGuildInfoTr.FindChild("Btn Level").gameObject);
			this.btnLevel.ButtonText = _getText(E_LocalizeKey.A1162);
			this.btnLevel.onClick += onClickedLevel;

			this.btnManage = new ButtonAdvancedHelper(myGuildInfoTr.FindChild("Btn Manage").gameObject);
			this.btnManage.ButtonText = _getText(E_LocalizeKey.A1163);
			this.btnManage.onClick += onClickedManage;

			this.btnOut = new ButtonAdvancedHelper(myGuildInfoTr.FindChild("Btn Out").gameObject);
			this.btnOut.ButtonText = _getText(E_LocalizeKey.A1161);
			this.btnOut.onClick += onClickedOut;

			this.btnIntro = new ButtonAdvancedHelper(myGuildInfoTr.FindChild("Btn Intro").gameObject);
			this.btnIntro.ButtonText = _getText(E_LocalizeKey.A1149);
			this.btnIntro.onClick += onClickedIntro;

			Transform descriptionLabelsTr = myGuildInfoTr.FindChild("description Labels");
			labelMasterName = descriptionLabelsTr.FindChild("Label MasterName").GetComponent<UILabel>();
			labelRank = descriptionLabelsTr.FindChild("Label Rank").GetComponent<UILabel>();
			labelLevel = descriptionLabelsTr.FindChild("Label Level").GetComponent<UILabel>();
			labelMember = descriptionLabelsTr.FindChild("Label Member").GetComponent<UILabel>();
			labelGuildPoint = descriptionLabelsTr.FindChild("Label GuildPoint").GetComponent<UILabel>();
			labelIntro = descriptionLabelsTr.FindChild("Label Intro").GetComponent<UILabel>();

			Transform titleLabelsTr = myGuildInfoTr.FindChild("title Labels");
			titleLabelsTr.FindChild("Title Label Master").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1144);
			titleLabelsTr.FindChild("Title Label Rank").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1145);
			titleLabelsTr.FindChild("Title Label Level").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1146);
			titleLabelsTr.FindChild("Title Label Member").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1147);
			titleLabelsTr.FindChild("Title Label GuildPoint").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1148);
			titleLabelsTr.FindChild("Title Label Intro").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1149);

			// 길드 레벨
			Transform guildLv = containerInfoTr.FindChild("Guild Level Info");
			this.guildLevelInfoGO = guildLv.gameObject;

			descriptionLabelsTr = guildLv.FindChild("description Labels");
			this.labelCharName = descriptionLabelsTr.FindChild("Label CharName").GetComponent<UILabel>();
			this.labelHavePoint = descriptionLabelsTr.FindChild("Label HavePoint").GetComponent<UILabel>();
			this.labelGivePoint = descriptionLabelsTr.FindChild("Label GivePoint").GetComponent<UILabel>();
			this.labelguildLevel = descriptionLabelsTr.FindChild("Label (Level)").GetComponent<UILabel>();
			this.labelNeedPoint = descriptionLabelsTr.FindChild("Label (NeedPoint)").GetComponent<UILabel>();

			titleLabelsTr = guildLv.FindChild("title Labels");
			titleLabelsTr.FindChild("Title Label HavePoint").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1167);
			titleLabelsTr.FindChild("Title Label GivePoint").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1168);
			titleLabelsTr.FindChild("Title Label (Level)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1146);
			titleLabelsTr.FindChild("Title Label (NeedPoint)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1200);

			Transform expGageTr = guildLv.FindChild("Exp");
			this.expGage = expGageTr.GetComponent<UISlider>();
			this.labelGuildExp = expGageTr.FindChild("Exp Label").GetComponent<UILabel>();

			this.btnGive = new ButtonAdvancedHelper(guildLv.FindChild("Btn Give").gameObject);
			this.btnClose = new ButtonAdvancedHelper(guildLv.FindChild("Btn Close").gameObject);

			this.btnGive.ButtonText = Constants.Localize.GetText(E_LocalizeKey.A1165);
			this.btnGive.onClick += onClickGive;
			this.btnClose.onClick += onClickedCloseLevel;

			// Leave stays disabled until UpdateData has checked the player's guild position and
			// member count.
			this.btnOut.SetButtonEnable(false);
		}

		/// <summary>
		/// Read through GuildUIManager on every access rather than stored, so each UpdateData sees
		/// the latest guild data. It is null when no guild info has been loaded.
		/// </summary>
		private DGuildInfo guildInfo
		{
			get
			{
				return UIManagerBase<GuildUIManager>.Instance.GuildInfo;
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			this.uiMyGuildInfo.SetActive(show);

			base.ShowWindow(show);
		}

		/// <summary>
		/// Applies the layout for the given mode. If the window is already showing it refreshes the
		/// data; otherwise it activates the window through ShowWindow(bool).
		/// </summary>
		public void ShowWindow(GuildMyInfoWindow.E_InfoMode mode)
		{
			this.InfoMode = mode;
			switch (mode)
			{
			case GuildMyInfoWindow.E_InfoMode.Info:
			case GuildMyInfoWindow.E_InfoMode.Skill:
				this.guildInfoGO.SetActive(true);
				this.guildLevelInfoGO.SetActive(false);
				this.btnLevel.SetActive(false);
				this.btnManage.SetActive(false);
				this.btnOut.SetActive(false);

				// Info and Skill share the same layout and differ only in background: Skill gets
				// Skill, Info gets MyGuild.
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.BGMode = (mode != E_InfoMode.Info ? GuildBackgroundWindow.E_BGMode.Skill : GuildBackgroundWindow.E_BGMode.MyGuild);
				break;
			case GuildMyInfoWindow.E_InfoMode.ManageInfo:
				this.guildInfoGO.SetActive(true);
				this.guildLevelInfoGO.SetActive(false);
				this.btnLevel.SetActive(true);
				this.btnManage.SetActive(true);
				this.btnOut.SetActive(true);

				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.BGMode = GuildBackgroundWindow.E_BGMode.MyGuild;
				break;
			// LevelInfo leaves the three info buttons in whatever state they had, because their
			// container guildInfoGO is hidden in this mode.
			case GuildMyInfoWindow.E_InfoMode.LevelInfo:
				this.guildInfoGO.SetActive(false);
				this.guildLevelInfoGO.SetActive(true);

				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.BGMode = GuildBackgroundWindow.E_BGMode.MyGuildLevel;
				break;
			}
			if (this.IsShow)
			{
				this.UpdateData();
			}
			else
			{
				this.ShowWindow(true);
			}
		}

		/// <summary>
		/// Fills both sub-views at once, whichever is visible, so switching between them needs no
		/// extra fetch. Nothing is updated when no guild info is loaded.
		/// </summary>
		public override void UpdateData()
		{
			if (guildInfo != null)
			{
				labelGuildName.text = guildInfo.name;
				labelMasterName.text = guildInfo.master_name;
				labelRank.text = guildInfo.RankText;
				labelLevel.text = guildInfo.level.ToString();
				labelMember.text = guildInfo.member_count + "/" + guildInfo.GetMaxMemberCount();
				labelGuildPoint.text = guildInfo.rank_score.ToString();
				labelIntro.text = guildInfo.introduction;

				E_GuildPosition userPosition = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition;
				// A master may leave only as the sole member. For example, a master with
				// member_count 3 gets a disabled button, while a master with 1 member, or any
				// other position, gets it enabled.
				if (userPosition == E_GuildPosition.Master && guildInfo.member_count > 1)
				{
					btnOut.SetButtonEnable(false);
				}
				else
				{
					btnOut.SetButtonEnable(true);
				}
				// Manage is shown to a master or part-master, and only in ManageInfo mode. Intro
				// editing is shown to the master in every mode.
				btnManage.SetActive((userPosition == E_GuildPosition.Master || userPosition == E_GuildPosition.PartMaster)
									&& InfoMode == E_InfoMode.ManageInfo);
				btnIntro.SetActive(userPosition == E_GuildPosition.Master);

				labelCharName.text = SaveDataManager.Instance.m_PlayerName;
				labelHavePoint.text = UIManagerBase<GuildUIManager>.Instance.HaveGuildPoint.ToString();
				labelGivePoint.text = UIManagerBase<GuildUIManager>.Instance.GiveGuildPoint.ToString();
				labelguildLevel.text = guildInfo.level.ToString();
				// Shows the points still needed for the next level. With GetNeedExp 500 and GetExp
				// 320 this shows 180, and the gauge below is set to 0.64.
				labelNeedPoint.text = (guildInfo.GetNeedExp() - guildInfo.GetExp()).ToString();
				labelGuildExp.text = guildInfo.GetExp() + " / " + guildInfo.GetNeedExp();
				// A need of zero would divide by zero, so in that case the gauge is filled and the
				// label is replaced with MAX.
				if (guildInfo.GetNeedExp() != 0)
				{
					expGage.sliderValue = (float)guildInfo.GetExp() / (float)guildInfo.GetNeedExp();
				}
				else
				{
					expGage.sliderValue = 1;
					labelGuildExp.text = "MAX";
				}
				// Giving is disabled and the button greyed when the level equals 10; otherwise the
				// button uses the green sprite.
				bool isMaxLevel = guildInfo.level == 10;

				this.btnGive.SetButtonEnable(!isMaxLevel, isMaxLevel ? "BtnGray" : "BtnGreen");
			}
		}

		#region UI Event
		/// <summary>
		/// Opens the shared write popup in Intro mode; the entered text comes back through
		/// onRegisterIntro.
		/// </summary>
		private void onClickedIntro(GameObject go)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildWritePopupWindow.ShowWindow(GuildWritePopupWindow.WriteType.Intro, onRegisterIntro);
			SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0);
		}

		private void onClickedOut(GameObject go)
		{
			// Asks for confirmation with the guild name in the message. Only the yes callback
			// sends GUILD_OUT, and its result arrives in reqGuildOut.
			GlobalMessageBox.Show(
				string.Format(_getText(E_LocalizeKey.A1201), labelGuildName.text),
				Constants.Localize.YES,
				Constants.Localize.NO, (GameObject yes) => {
					GUILD_OUT.Send(reqGuildOut);
				}, null, _getText(E_LocalizeKey.A1202));
			SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0);
		}

		/// <summary>
		/// Hides the skill window and switches the member bars to point-giving mode before
		/// switching this window to the level view.
		/// </summary>
		private void onClickedLevel(GameObject go)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildSkillWindow.ShowWindow(false);
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(GuildMemberBarHelper.BarMode.GivePoint);
			this.ShowWindow(E_InfoMode.LevelInfo);

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
		}

		/// <summary>
		/// Hands the screen over to the manage window, sets the member bars to Out mode and hides
		/// this window.
		/// </summary>
		private void onClickedManage(GameObject go)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.ShowWindow(true);
			UIManagerBase<GuildUIManager>.Instance.m_GuildSkillWindow.ShowWindow(false);
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(GuildMemberBarHelper.BarMode.Out);
			this.ShowWindow(false);

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
		}

		/// <summary>
		/// Opens the give-select popup configured for guild points; the contribution itself is
		/// handled by that popup.
		/// </summary>
		private void onClickGive(GameObject go)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GiveSelectPopupWindow.SetGiveType(GiveSelectPopupWindow.GiveType.GuildPoint);
			UIManagerBase<GuildUIManager>.Instance.m_GiveSelectPopupWindow.ShowWindow(true);

			SoundManager.Instance.PlayEffect("Effect/UI/guild_levelup", 0);
        }

		/// <summary>
		/// Leaves the level view by hiding this window entirely. It then returns the member bars to
		/// guild-point display and refreshes the tab window.
		/// </summary>
		private void onClickedCloseLevel(GameObject go)
		{
			this.ShowWindow(false);
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(GuildMemberBarHelper.BarMode.GuildPoint);
			UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.UpdateData();
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
		}

		/// <summary>
		/// Packs the intro under key 1 and sends GUILD_CHANGE_INTRO. Any other write type shows an
		/// error box instead.
		/// </summary>
		private void onRegisterIntro(GuildWritePopupWindow.WriteType writeType, string text)
		{

			if (writeType == GuildWritePopupWindow.WriteType.Intro)
			{
				SFSObject sfsObject = SFSObject.NewInstance();
				sfsObject.PutUtfString("1", text);
				GUILD_CHANGE_INTRO.Send(reqGuildIntro, sfsObject);
			}
			else
			{
				GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A60, Constants.Localize.E_LocalizeKey.A23);
			}
		}

		/// <summary>
		/// On success, shows a confirmation and refetches the player's guild info. This window is
		/// refreshed only when that reply arrives, so the displayed intro comes from the server. On
		/// a permission failure, the player is sent back to the my-guild tab once the box is
		/// dismissed.
		/// </summary>
		private void reqGuildIntro(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				GlobalMessageBox.Show(_getText(E_LocalizeKey.A1203));
				UIManagerBase<GuildUIManager>.Instance.SendGuildMyInfo((list, b) => {
					this.UpdateData();
				});
			}
			else if (rCode == ResultCode.PERMISSION_FAIL)
			{
				GlobalMessageBox.Show(_getText(E_LocalizeKey.A1241), _getText(E_LocalizeKey.A23), ok => {
					UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
				});
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message);
			}
		}

		/// <summary>
		/// The success message reads labelGuildName before the refetch replaces it. The view then
		/// moves to the rank tab and the player's guild info is requested again.
		/// </summary>
		private void reqGuildOut(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				GlobalMessageBox.Show(string.Format(_getText(E_LocalizeKey.A1204), labelGuildName.text), Constants.Localize.OK);
				UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
				UIManagerBase<GuildUIManager>.Instance.SendGuildMyInfo();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message);
			}
		}
		#endregion
	}
}

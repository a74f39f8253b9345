/*
 * Shows a read-only info popup for one guild and lets the player send a request to join it. The
 * constructor looks up the UI children under "base" once, localizes the fixed titles and wires the
 * two buttons. ShowWindow(DGuildInfo) must run before Join is pressed, because it stores the guild
 * that onClickedJoin and its confirmation callback read later. Join asks for confirmation, checks
 * the stored member count locally, then sends GUILD_JOIN_REQUEST; the reply goes to reqGuildJoin,
 * which turns the result code into a message box.
 */
using static Constants.GuildEnum;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using Localize = Constants.Localize;
using static Protocol;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Window
{
	public class GuildInfoPopupWindow : WindowObject
	{
		GameObject uiGuildInfo;

		UILabel labelGuildName;
		UILabel labelMasterName;
		UILabel labelRank;
		UILabel labelLevel;
		UILabel labelMember;
		UILabel labelGuildPoint;
		UILabel labelIntro;

		ButtonAdvancedHelper btnJoin;
		ButtonAdvancedHelper btnClose;

		DGuildInfo guildInfo;

		public GuildInfoPopupWindow(GameObject uiGuildInfo)
		{
			this.uiGuildInfo = uiGuildInfo;

			Transform trBase = uiGuildInfo.transform.FindChild("base");

			// The title is localized once here and is not refreshed when a different guild is
			// shown.
			trBase.FindChild("Label Title").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1132);

			btnJoin = new ButtonAdvancedHelper(trBase.FindChild("Btn Join").gameObject);
			btnJoin.ButtonText = _getText(E_LocalizeKey.A1150);
			// onClickedJoin reads the guildInfo field, which stays null until
			// ShowWindow(DGuildInfo) has been called at least once.
			btnJoin.onClick += onClickedJoin;

			btnClose = new ButtonAdvancedHelper(trBase.FindChild("Btn Close").gameObject);
			btnClose.onClick += onClickedClose;

			Transform trInfo = trBase.FindChild("Info");

			Transform trDescriptionLabels = trInfo.FindChild("description Labels");
			labelGuildName = trDescriptionLabels.FindChild("Label GuildName").GetComponent<UILabel>();
			labelMasterName = trDescriptionLabels.FindChild("Label MasterName").GetComponent<UILabel>();
			labelRank = trDescriptionLabels.FindChild("Label Rank").GetComponent<UILabel>();
			labelLevel = trDescriptionLabels.FindChild("Label Level").GetComponent<UILabel>();
			labelMember = trDescriptionLabels.FindChild("Label Member").GetComponent<UILabel>();
			labelGuildPoint = trDescriptionLabels.FindChild("Label GuildPoint").GetComponent<UILabel>();
			labelIntro = trDescriptionLabels.FindChild("Label Intro").GetComponent<UILabel>();

			Transform trTitleLabels = trInfo.FindChild("title Labels");

			trTitleLabels.FindChild("Title Label Master").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1144);
			trTitleLabels.FindChild("Title Label Rank").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1145);
			trTitleLabels.FindChild("Title Label Level").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1146);
			trTitleLabels.FindChild("Title Label Member").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1147);
			trTitleLabels.FindChild("Title Label GuildPoint").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1148);
			trTitleLabels.FindChild("Title Label Intro").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1149);
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiGuildInfo.SetActive(show);
			base.ShowWindow(show);
		}

		public void ShowWindow(DGuildInfo guildInfo)
		{
			// Every label is overwritten on each call, so no value from a previously shown guild
			// survives.
			ShowWindow(true);

			this.guildInfo = guildInfo;

			labelGuildName.text = guildInfo.name;
			labelMasterName.text = guildInfo.master_name;
			labelRank.text = guildInfo.RankText;
			labelLevel.text = guildInfo.level.ToString();
			// Renders as current over maximum; for example, member_count 18 with a maximum of 20
			// gives "18/20".
			labelMember.text = guildInfo.member_count + "/" + guildInfo.GetMaxMemberCount();
			labelGuildPoint.text = guildInfo.rank_score.ToString();
			labelIntro.text = guildInfo.introduction;

			// Join is enabled only when the saved character's GuildID is 0; any nonzero id
			// disables it.
			if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID == 0)
			{
				btnJoin.SetButtonEnable(true);
			}
			else
			{
				btnJoin.SetButtonEnable(false);
			}
		}

		public override void UpdateData()
		{
		}

		void onClickedJoin(GameObject go)
		{
			// The displayed guild name is formatted into the localized prompt, and nothing is sent
			// unless the yes callback runs.
			GlobalMessageBox.Show(string.Format(_getText(E_LocalizeKey.A1224), labelGuildName.text), Localize.YES, Localize.NO,
				yes =>
				{
					// This local check uses the data passed to ShowWindow, which can be out of
					// date. The server's GUILD_MEMBER_IS_FULL reply shows the same message in
					// reqGuildJoin.
					if (guildInfo.IsMemberFull())
					{
						GlobalMessageBox.Show(_getText(E_LocalizeKey.A1225), string.Empty, null, null, null);
					}
					else
					{
						SFSObject so = SFSObject.NewInstance();
						// Key "1" carries the id of the guild to join.
						so.PutInt("1", guildInfo.guild_id);
						GUILD_JOIN_REQUEST.Send(reqGuildJoin, so);
					}
				});
			SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown");
		}

		void onClickedClose(GameObject go)
		{
			ShowWindow(false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		}

		void reqGuildJoin(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				GlobalMessageBox.Show(_getText(E_LocalizeKey.A1226), Localize.OK, null, null, null);
			}
			else
			{
				// Two known failure codes get localized texts, and any other code shows its own
				// Message. The early returns make sure only one box opens per reply.
				if (rCode == ResultCode.ALREADY_EXISTS)
				{
					GlobalMessageBox.Show(_getText(E_LocalizeKey.A1227), string.Empty, null, null, null);
					return;
				}

				if (rCode == ResultCode.GUILD_MEMBER_IS_FULL)
				{
					GlobalMessageBox.Show(_getText(E_LocalizeKey.A1225), string.Empty, null, null, null);
					return;
				}

				GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
			}
		}
	}
}

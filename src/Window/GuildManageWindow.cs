/*
 * Lists the pending join requests for the player's guild, page by page. It also holds two toggles
 * that switch the bar mode of the member window. Each page is fetched with GUILD_REQUEST_LIST and
 * appended to guildRequestList. cachingPage records the highest page already requested, so going
 * back to a lower page redraws from the cache instead of sending again. Every page change goes
 * through setPage, which updates the arrows and the label and then calls sendJoinList to choose
 * between fetching and redrawing. Opening the window or calling ReloadRequestList clears the cache
 * and restarts at page 1.
 */
using System.Collections.Generic;
using static Constants.GuildEnum;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using static Protocol;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Window
{
	public class GuildManageWindow : WindowObject
	{
		/// <summary>
		/// Holds one helper per child of "list", so the page size equals trList.childCount.
		/// </summary>
		readonly List<GuildJoinBarHelper> requestList = new List<GuildJoinBarHelper>();

		GameObject uiManage;

		UICheckboxAdvanced btnManage;
		UICheckboxAdvanced btnPass;

		ButtonAdvancedHelper btnLeft;
		ButtonAdvancedHelper btnRight;
		ButtonAdvancedHelper btnClose;
		UILabel joinPage;

		/// <summary>
		/// Highest page already requested; 0 means nothing is cached.
		/// </summary>
		int cachingPage;

		/// <summary>
		/// Requests from all fetched pages sit in one flat list in arrival order, and page p starts
		/// at index (p-1) times the page size. The arrow buttons move only one page at a time, so
		/// pages are requested in ascending order.
		/// </summary>
		readonly List<DGuildRequest> guildRequestList = new List<DGuildRequest>(5);

		int currentJoinPage = 1;
		int maxJoinPage = 1;

		public GuildManageWindow(GameObject uiManage)
		{
			this.uiManage = uiManage;

			Transform trManage = uiManage.transform.FindChild("Manage");

			btnManage = trManage.FindChild("Btn Manage").GetComponent<UICheckboxAdvanced>();
			btnPass = trManage.FindChild("Btn Pass").GetComponent<UICheckboxAdvanced>();

			Transform trBtnManage = btnManage.transform;
			trBtnManage.FindChild("Label (Normal)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1154);
			trBtnManage.FindChild("Label (Check)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1154);

			Transform trBtnPass = btnPass.transform;
			trBtnPass.FindChild("Label (Normal)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1153);
			trBtnPass.FindChild("Label (Check)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1153);

			btnManage.onStateChange = onClickManage;
			btnPass.onStateChange = onClickPass;

			Transform trJoin = uiManage.transform.FindChild("Join");

			btnLeft = new ButtonAdvancedHelper(trJoin.FindChild("btn Left").gameObject);
			btnRight = new ButtonAdvancedHelper(trJoin.FindChild("btn Right").gameObject);

			btnClose = new ButtonAdvancedHelper(trJoin.FindChild("Btn Close").gameObject);
			joinPage = trJoin.FindChild("Label (Page)").GetComponent<UILabel>();

			btnLeft.onClick += onClickedBtnLeft;
			btnRight.onClick += onClickedBtnRight;
			btnClose.onClick += onClickedBtnClose;

			Transform trList = trJoin.FindChild("list");

			for (int i = 1; i <= trList.childCount; i++)
			{
				// Children are expected to be named "Guild Join Bar 01", "Guild Join Bar 02" and
				// so on, since ToString("00") pads to two digits.
				requestList.Add(new GuildJoinBarHelper(trList.FindChild("Guild Join Bar " + i.ToString("00")).gameObject));
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiManage.SetActive(show);

			// IsShow still holds the old state here because base.ShowWindow runs afterwards. The
			// reset therefore happens only on a hidden-to-shown change, and a repeated show keeps
			// the current page.
			if (show && show != IsShow)
			{
				currentJoinPage = 1;
				cachingPage = 0;
				guildRequestList.Clear();

				sendJoinList();
				// SetMaxPage reaches sendJoinList again through setPage. cachingPage is already 1
				// by then, so that second call only redraws instead of sending a duplicate
				// request.
				SetMaxPage(1);

				btnManage.isChecked = false;
				btnPass.isChecked = false;

				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.BGMode = GuildBackgroundWindow.E_BGMode.MyGuildManage;
			}

			base.ShowWindow(show);
		}

		public void ReloadRequestList()
		{
			currentJoinPage = 1;
			cachingPage = 0;
			guildRequestList.Clear();

			sendJoinList();
		}

		public override void UpdateData()
		{
			for (int i = 0; i < requestList.Count; i++)
			{
				// For example, with 5 bars on page 3 the bars map to indices 10 to 14. Each bar is
				// shown only if the list is longer than its index.
				if (guildRequestList.Count > i + requestList.Count * (currentJoinPage - 1))
				{
					requestList[i].SetActive(true);
					requestList[i].SetData(guildRequestList[i + requestList.Count * (currentJoinPage - 1)]);
				}
				else
				{
					requestList[i].SetActive(false);
				}
			}
		}

		void onClickManage(bool check)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(check ? GuildMemberBarHelper.BarMode.Manage : GuildMemberBarHelper.BarMode.GuildPoint);
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
		}

		void onClickPass(bool check)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(check ? GuildMemberBarHelper.BarMode.Pass : GuildMemberBarHelper.BarMode.GuildPoint);
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
		}

		public void SetMaxPage(int maxPage, bool resetCurPage = true)
		{
			// The server reply passes false so that the page the user is on is kept.
			if (resetCurPage) currentJoinPage = 1;
			// A reported total of 0 is treated as 1, so the label still reads "01/01".
			maxJoinPage = maxPage == 0 ? 1 : maxPage;

			setPage();
		}

		void onClickedBtnLeft(GameObject go)
		{
			if (currentJoinPage > 1)
			{
				currentJoinPage--;
				setPage();
				SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
			}
		}

		void onClickedBtnRight(GameObject go)
		{
			if (currentJoinPage < maxJoinPage)
			{
				currentJoinPage++;
				setPage();
				SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
			}
		}

		void onClickedBtnClose(GameObject go)
		{
			// Closing also puts the member bars back into GuildPoint mode and refreshes the tab
			// window.
			ShowWindow(false);
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.SetBarMode(GuildMemberBarHelper.BarMode.GuildPoint);
			UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.UpdateData();
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		}

		void setPage()
		{
			// For example, with a maximum of 3 on page 2 both arrows are enabled; on page 3 only
			// the left arrow is enabled.
			if (maxJoinPage == 1)
			{
				btnLeft.SetButtonEnable(false);
				btnRight.SetButtonEnable(false);
			}
			else if (currentJoinPage == 1)
			{
				btnLeft.SetButtonEnable(false);
				btnRight.SetButtonEnable(true);
			}
			else if (currentJoinPage == maxJoinPage)
			{
				btnLeft.SetButtonEnable(true);
				btnRight.SetButtonEnable(false);
			}
			else
			{
				btnLeft.SetButtonEnable(true);
				btnRight.SetButtonEnable(true);
			}

			// Both numbers are padded to two digits, for example "02/05".
			joinPage.text = currentJoinPage.ToString("00") + "/" + maxJoinPage.ToString("00");

			sendJoinList();
		}

		void sendJoinList()
		{
			// A request is sent only for a page beyond the highest one cached. cachingPage is
			// updated at send time, so a second call before the reply arrives does not send again.
			if (cachingPage < currentJoinPage)
			{
				SFSObject so = SFSObject.NewInstance();
				so.PutInt("1", currentJoinPage);
				GUILD_REQUEST_LIST.Send(reqGuildJoinList, so);
				cachingPage = currentJoinPage;
			}
			else
			{
				UpdateData();
			}
		}

		void reqGuildJoinList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// Key "1" is the total page count. This call redraws once through setPage before
				// the new rows are appended, and UpdateData below redraws again afterwards.
				SetMaxPage(sfsObject.GetInt("1"), false);

				// Key "2" holds the request array and may be absent; in that case no rows are
				// added, but the bars are still redrawn.
				if (sfsObject.ContainsKey("2"))
				{
					ISFSArray requestList = sfsObject.GetSFSArray("2");

					for (int i = 0; i < requestList.Count; i++)
					{
						DGuildRequest request = new DGuildRequest();
						SFSObjectUtil.setSFSObjectToObjectData(requestList.GetSFSObject(i), request);
						Constants.DSLog.AddDebug(request);
						guildRequestList.Add(request);
					}
				}

				UpdateData();
			}
			else
			{
				// When the character's guild is not found, the saved guild id and position are
				// cleared locally. Pressing OK on the message box then switches to the rank tab.
				if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
				{
					GlobalMessageBox.Show(_getText(E_LocalizeKey.A1199), _getText(E_LocalizeKey.A23),
						ok =>
						{
							UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
						});

					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = 0;
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = E_GuildPosition.None;
				}
				else
				{
					GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
				}
			}
		}
	}
}

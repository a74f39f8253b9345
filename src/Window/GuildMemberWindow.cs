/*
 * Shows guild members five bars per page, with paging driven by the OnChangePage event of the
 * shared background window. Members are fetched through GuildUIManager.SendGuildMyInfo and
 * appended to guildCharList. cachingPage keeps a page from being requested twice. barMode is set
 * by the manage window through SetBarMode, decides how each bar renders, and is reset to
 * GuildPoint on every ShowWindow call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
	public class GuildMemberWindow : WindowObject
	{
		readonly List<GuildMemberBarHelper> memberBarList = new List<GuildMemberBarHelper>(5);

		GameObject uiMember;

		int curMemberPage = 1;
		int cachingPage;

		GuildMemberBarHelper.BarMode barMode;

		readonly List<DGuildChar> guildCharList = new List<DGuildChar>(5);

		public GuildMemberWindow(GameObject uiMember)
		{
			this.uiMember = uiMember;

			Transform trList = uiMember.transform.FindChild("base").FindChild("list");

			// Five bars, "Guild Member Bar 01" to "05", are expected under base/list, and the page
			// size is memberBarList.Count.
			for (int i = 1; i <= 5; i++)
			{
				memberBarList.Add(new GuildMemberBarHelper(trList.FindChild("Guild Member Bar " + i.ToString("00"))));
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiMember.SetActive(show);

			if (show)
			{
				if (show != IsShow)
				{
					curMemberPage = 1;
					cachingPage = 0;
					guildCharList.Clear();

					sendMemberList(true);

					// The maximum starts at 5 until the reply supplies the real count through
					// SetMaxPage with false.
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.SetMaxPage(5);
					// The handler is added only on a hidden-to-shown change and removed on every
					// hide, so repeated shows do not stack duplicate handlers.
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.OnChangePage += onChangePage;
				}
			}
			else
			{
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.OnChangePage -= onChangePage;
			}

			// This runs on both show and hide, so toggle state from the manage window does not
			// carry over.
			barMode = GuildMemberBarHelper.BarMode.GuildPoint;

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			for (int i = 0; i < memberBarList.Count; i++)
			{
				if (guildCharList.Count > i + memberBarList.Count * (curMemberPage - 1))
				{
					memberBarList[i].SetActive(true);
					memberBarList[i].SetData(guildCharList[i + memberBarList.Count * (curMemberPage - 1)], barMode);
				}
				else
				{
					memberBarList[i].SetActive(false);
				}
			}
		}

		public void SetBarMode(GuildMemberBarHelper.BarMode barMode)
		{
			this.barMode = barMode;

			UpdateData();
		}

		public void ReloadMemberList()
		{
			curMemberPage = 1;
			cachingPage = 0;
			guildCharList.Clear();

			sendMemberList(true);
		}

		void onChangePage(int page)
		{
			if (IsShow)
			{
				// Events are ignored while hidden, and selecting the page already shown does
				// nothing.
				if (curMemberPage != page)
				{
					curMemberPage = page;
					sendMemberList(false);
				}
			}
		}

		void sendMemberList(bool needGuildInfo)
		{
			if (cachingPage < curMemberPage)
			{
				// needGuildInfo is true only for the first load and reloads; page changes pass
				// false.
				UIManagerBase<GuildUIManager>.Instance.SendGuildMyInfo(reqGuildMemeberList, curMemberPage, needGuildInfo);

				if (needGuildInfo)
				{
					UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.UpdateData();
				}
				cachingPage = curMemberPage;
			}
			else
			{
				UpdateData();
			}
		}

		/// <summary>
		/// Each reply appends one page of members, so the cache stays in page order only while
		/// pages are requested in ascending order.
		/// </summary>
		void reqGuildMemeberList(List<DGuildChar> list, int maxMemberPage)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.SetMaxPage(maxMemberPage, false);
			UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.UpdateData();
			guildCharList.AddRange(list);
			UpdateData();
		}
	}
}

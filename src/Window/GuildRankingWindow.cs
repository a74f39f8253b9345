/*
 * Lists guilds by ranking in pages of five and shows up to four results of a name or random
 * search. Showing the window resets the ranking cache, requests page 1 and subscribes to the
 * background window's page changes; hiding it unsubscribes. A page is fetched from the server only
 * when it is beyond the highest page already requested; otherwise it is drawn from the accumulated
 * rankGuildInfoList. Search results replace searchGuildInfoList on each reply, and UpdateData
 * draws both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using static Constants.Localize;
using static Constants;
using static Protocol;
using static Constants.GuildEnum;

namespace Window
{
	public class GuildRankingWindow : WindowObject
	{
		private GameObject uiRank = null;

		private UIInputAdvanced input = null;
		private ButtonAdvancedHelper btnSearch = null;
		private ButtonAdvancedHelper btnRandom = null;

		/// <summary>
		/// Five bars per ranking page and four search bars; the ranking bar count sets the page
		/// stride in UpdateData.
		/// </summary>
		private List<GuildRankingBarHelper> rankingBarList = new List<GuildRankingBarHelper>(5);
		private List<GuildRankingBarHelper> searchBarList = new List<GuildRankingBarHelper>(4);

		private int curRankingPage = 1;
		/// <summary>
		/// Highest ranking page already requested; 0 means nothing has been requested yet.
		/// </summary>
		private int cachingPage = 0;
		/// <summary>
		/// Accumulates guild entries across fetched pages, so page p occupies indices 5*(p-1) to
		/// 5*p-1.
		/// </summary>
		private List<DGuildInfo> rankGuildInfoList = new List<DGuildInfo>(5);
		private List<DGuildInfo> searchGuildInfoList = new List<DGuildInfo>(4);

		public GuildRankingWindow(GameObject uiRank)
		{
			this.uiRank = uiRank;

			Transform containerTr = uiRank.transform;
			Transform baseTr = null;

			// 랭킹 리스트
			baseTr = containerTr.FindChild("Rank");
			baseTr = baseTr.FindChild("list");
			for (int i = 1; i <= 5; ++i)
			{
				rankingBarList.Add(new GuildRankingBarHelper(baseTr.FindChild("Guild Ranking Bar " + i.ToString("00"))));
			}

			// 길드 검색 리스트
			baseTr = containerTr.FindChild("Search");
			this.input = baseTr.FindChild("input").GetComponent<UIInputAdvanced>();
			this.input.DefaultText = LanguageUtil.ToText(E_LocalizeKey.A1889);
			this.input.onSubmit += this.onSubmitSearchInput;

			this.btnSearch = new ButtonAdvancedHelper(baseTr.FindChild("Btn Search").gameObject);
			this.btnSearch.ButtonText = _getText(E_LocalizeKey.A1151);
			this.btnSearch.onClick += onClickedSearch;
			this.btnRandom = new ButtonAdvancedHelper(baseTr.FindChild("Btn Random").gameObject);
			this.btnRandom.ButtonText = _getText(E_LocalizeKey.A1152);
			this.btnRandom.onClick += onClickedRandom;

			baseTr = baseTr.FindChild("list");
			for (int i = 1; i <= 4; ++i)
			{
				searchBarList.Add(new GuildRankingBarHelper(baseTr.FindChild("Guild Ranking Bar " + i.ToString("00"))));
			}
		}

		public override void Destroy()
		{
			
		}

		public override void ShowWindow(bool show)
		{
			this.uiRank.SetActive(show);

			if (show)
			{
				// The reset and the subscription run only when the window was not already showing,
				// so repeated show calls don't add onChangePage twice. SetMaxPage(1, true) is a
				// starting value; the GUILD_LIST reply sets the real page count.
				if (show != IsShow)
				{
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.BGMode = GuildBackgroundWindow.E_BGMode.Rank;

					rankGuildInfoList.Clear();
					curRankingPage = 1;
					cachingPage = 0;
					sendGuildList();
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.SetMaxPage(1, true);
					UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.OnChangePage += onChangePage;
				}
				TutorialManager.Instance.ShowTutorial(Constants.TutorialEnum.TutorialGuild);
			}
			else
			{
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.OnChangePage -= onChangePage;
			}

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			for (int i = 0; i < rankingBarList.Count; ++i)
			{
				// Maps bar i on the current page to an index in the accumulated list. For example,
				// on page 3, bar 2 reads index 2 + 5*2 = 12. Bars past the end of the list are
				// hidden.
				if (rankGuildInfoList.Count > i + (rankingBarList.Count * (curRankingPage - 1)))
				{
					rankingBarList[i].SetActive(true);
					rankingBarList[i].SetData(rankGuildInfoList[i + (rankingBarList.Count * (curRankingPage - 1))]);
				}
				else
				{
					rankingBarList[i].SetActive(false);
				}
			}

			for (int i = 0; i < searchBarList.Count; ++i)
			{
				if (searchGuildInfoList.Count > i)
				{
					searchBarList[i].SetActive(true);
					searchBarList[i].SetData(searchGuildInfoList[i]);
				}
				else
				{
					searchBarList[i].SetActive(false);
				}
			}
		}

		#region UI Event

		private void sendProtocol_GuildSearch(bool isRandom)
		{
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutByte("1", (byte)(isRandom ? 1 : 0));
			// Key 1 is the random flag (1 or 0) and key 2 is the search text, which is empty for a
			// random search.
			sfsObject.PutUtfString("2", isRandom ? string.Empty : input.text);
			GUILD_SEARCH.Send(reqGuildSearch, sfsObject);
			
			// The button that triggered the request is disabled for two seconds by waitForRandmom.
			UIManagerBase<GuildUIManager>.Instance.StartCoroutine(waitForRandmom(isRandom ? this.btnRandom : this.btnSearch));
		}

		private void onClickedSearch(GameObject go)
		{
			if (string.IsNullOrEmpty(input.text))
			{
				GlobalMessageBox.Show(_getText(E_LocalizeKey.A1205));
				return;
			}

			// Only names of two or more characters are sent: "a" is rejected, while "ab" is
			// searched.
			if (input.text.Length < 2)
			{
				GlobalMessageBox.Show(_getText(E_LocalizeKey.A1206));
				return;
			}
			sendProtocol_GuildSearch(false);

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
		}

		private void onClickedRandom(GameObject go)
		{
			sendProtocol_GuildSearch(true);

			SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0);
		}

		private void onSubmitSearchInput(string inputString)
		{
			// A submit is ignored while the search button is in its cooldown, just as a click
			// would be.
			if(btnSearch.IsEnable)
				onClickedSearch(null);
		}

		private void onChangePage(int page)
		{
			if (IsShow)
			{
				if (curRankingPage != page)
				{
					curRankingPage = page;
					sendGuildList();
				}
			}
		}

		private System.Collections.IEnumerator waitForRandmom(ButtonAdvancedHelper btn)
		{
			btn.SetButtonEnable(false);
			yield return new WaitForSeconds(2);
			btn.SetButtonEnable(true);
		}

		private void sendGuildList()
		{
			// Going from page 2 back to page 1 draws from the cache without a request. Going to
			// page 3 after page 2 sends GUILD_LIST and records 3 as cached.
			if (cachingPage < curRankingPage)
			{
				var sendData = SFSObject.NewInstance();
				sendData.PutInt("1", curRankingPage);
				GUILD_LIST.Send(reqGuildList, sendData);

				cachingPage = curRankingPage;
			}
			else
			{
				this.UpdateData();
			}
		}

		private void reqGuildList(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// Key 1 carries the page count. New entries from key 2 are appended to the list
				// rather than replacing earlier pages.
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.SetMaxPage(sfsObject.GetInt("1"), false);
				if (sfsObject.ContainsKey("2"))
				{
					ISFSArray array = sfsObject.GetSFSArray("2");
					for (int i = 0; i < array.Count; ++i)
					{
						DGuildInfo guildInfo = new DGuildInfo();
						SFSObjectUtil.setSFSObjectToObjectData(array.GetSFSObject(i), guildInfo);
						DSLog.AddDebug(guildInfo);
						guildInfo.UpdateRankText(false);
						rankGuildInfoList.Add(guildInfo);
					}
				}

				this.UpdateData();
			}
		}

		private void reqGuildSearch(bool isSuccess, ISFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// Each search reply replaces the previous results; a reply without key 1 leaves
				// the list empty.
				searchGuildInfoList.Clear();
				if (sfsObject.ContainsKey("1"))
				{
					ISFSArray array = sfsObject.GetSFSArray("1");
					for (int i = 0; i < array.Count; ++i)
					{
						DGuildInfo guildInfo = new DGuildInfo();
						SFSObjectUtil.setSFSObjectToObjectData(array.GetSFSObject(i), guildInfo);
						guildInfo.UpdateRankText(true);
						DSLog.AddDebug(guildInfo);
						searchGuildInfoList.Add(guildInfo);
					}
				}
				this.UpdateData();
			}
		}
		#endregion
	}
}

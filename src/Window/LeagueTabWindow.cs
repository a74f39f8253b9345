/*
 * Runs the four-tab league screen: League, Rank, Match and Rule. A click on a tab records the
 * previous mode, works out the new mode from the tab's name, and then turns the rule window,
 * character info, league info and ranking line on or off on LeagueUIManager. The first Rank click,
 * and the first Match click if the info window has no battle history yet, ask the server for data.
 * Later clicks just switch the info list mode. The responses turn SFS arrays into data lists and
 * hand them to the league info window. OnLocalize writes localized names onto each tab's labels.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Window
{
	public class LeagueTabWindow : WindowObject
	{
		public enum E_TabMode
		{
			/// <summary>
			/// Values start at 1 so that they line up with the tab_01 to tab_04 child names.
			/// </summary>
			League = 1,
			Rank,
			Match,
			Rule,
		}

		private GameObject uiTab;
		/// <summary>
		/// Stays true until a ranking request succeeds, so a failed request is tried again on the
		/// next Rank click. Init resets it.
		/// </summary>
		private bool isFirstRank = true;

		private E_TabMode mode = E_TabMode.League;
		public E_TabMode Mode { get { return mode; } }
		private E_TabMode preMode = E_TabMode.League;
		public E_TabMode PreMode { get { return preMode; } }

		/// <summary>
		/// Consumed once after the next ranking response: its rank graph is drawn and the field is
		/// cleared.
		/// </summary>
		public LeagueListData SelectLeague = null;

		UICheckboxAdvanced uiTabCheck;

		private Dictionary<E_TabMode, List<UILabel>> labelDic;

		public LeagueTabWindow(GameObject uiTab)
		{
			this.uiTab = uiTab;

			Transform tfTab = uiTab.transform.FindChild("Tab");

			foreach (Transform child in tfTab)
			{
				UIEventListener.Get(child.gameObject).onClick = onClickedTab;
			}

			labelDic = new Dictionary<E_TabMode, List<UILabel>>();
			// Every mode gets a list up front, so OnLocalize can index any mode even when no label
			// matched it.
			foreach (var mode in Enum.GetValues(typeof(E_TabMode)))
			{
				labelDic.Add((E_TabMode)mode, new List<UILabel>());
			}

			var labelList = uiTab.GetComponentsInChildren<UILabel>();
			for (int i = 0; i < labelList.Length; i++)
			{
				var label = labelList[i];
				// Labels are grouped by their parent's name. A tab can hold several labels, and
				// labels under any other parent are ignored.
				switch (label.transform.parent.name)
				{
				case "tab_01":
					labelDic[E_TabMode.League].Add(label);
					break;
				case "tab_02":
					labelDic[E_TabMode.Rank].Add(label);
					break;
				case "tab_03":
					labelDic[E_TabMode.Match].Add(label);
					break;
				case "tab_04":
					labelDic[E_TabMode.Rule].Add(label);
					break;
				}
			}

			uiTabCheck = tfTab.FindChild("tab_01").GetComponent<UICheckboxAdvanced>();
		}

		public override void Destroy()
		{

		}

		public void Init()
		{
			// Checks the first tab, the League tab.
			uiTabCheck.isChecked = true;
			isFirstRank = true;
		}

		public override void ShowWindow(bool show)
		{
			uiTab.SetActive(show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{

		}

		#region Event

		private void onClickedTab(GameObject go)
		{
			preMode = mode;
			// Drops the first four characters, so "tab_02" gives "02", and converts that with
			// Constants.ToEnum.
			mode = Constants.ToEnum<E_TabMode>(go.name.Substring(4));

			if (mode == E_TabMode.Rule)
			{
				LeagueUIManager.Instance.m_LeagueRuleWindow.ShowWindow(false);
			}
			else
			{
				LeagueUIManager.Instance.m_LeagueRuleWindow.ShowWindow(true);
			}

			if (mode == E_TabMode.League ||
				mode == E_TabMode.Match ||
				mode == E_TabMode.Rank)
			{
				LeagueUIManager.Instance.m_CharacterInfoWindow.SetActive(true);
				LeagueUIManager.Instance.m_LeagueInfoWindow.SetActive(true);

				// On Rank the character info window is left as it is here. It is hidden later,
				// once the rank list is shown.
				if (mode == E_TabMode.League || mode == E_TabMode.Match)
				{
					if (!LeagueUIManager.Instance.m_CharacterInfoWindow.IsShow)
					{
						LeagueUIManager.Instance.m_CharacterInfoWindow.ShowWindow(true);
					}
				}
				// 랭킹
				else
				{
					if (LeagueUIManager.Instance.Line != null)
					{
						LeagueUIManager.Instance.Line.active = true;
					}
				}
			}
			else
			{
				LeagueUIManager.Instance.m_CharacterInfoWindow.SetActive(false);
				LeagueUIManager.Instance.m_LeagueInfoWindow.SetActive(false);
				if (LeagueUIManager.Instance.Line != null)
				{
					LeagueUIManager.Instance.Line.active = false;
				}
			}

			switch (mode)
			{
			case E_TabMode.Rule:
				LeagueUIManager.Instance.m_LeagueRuleWindow.ShowWindow(true);
				break;
			case E_TabMode.League:
				LeagueUIManager.Instance.m_LeagueRuleWindow.ShowWindow(false);
				LeagueUIManager.Instance.m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.League;
				break;
			case E_TabMode.Rank:
				LeagueUIManager.Instance.m_LeagueRuleWindow.ShowWindow(false);
				// The ranking is fetched from the server only once per Init. Later visits reuse
				// the data the info window already holds.
				if (isFirstRank)
				{
					Protocol.LEAGUE_RANKING.Send(onResponseLeagueRanking);
				}
				else
				{
					LeagueUIManager.Instance.m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.League;
					if (LeagueUIManager.Instance.m_CharacterInfoWindow.IsShow)
					{
						LeagueUIManager.Instance.m_CharacterInfoWindow.ShowWindow(false);
					}
				}
				break;
			case E_TabMode.Match:
				LeagueUIManager.Instance.m_LeagueRuleWindow.ShowWindow(false);
				// The info window decides whether battle history still needs to be fetched.
				if (LeagueUIManager.Instance.m_LeagueInfoWindow.IsFirstBattleHistory())
				{
					Protocol.LEAGUE_BATTLE_HISTORY.Send (onResponseLeagueBattleHistory);
				}
				else
				{
					LeagueUIManager.Instance.m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.Match;
				}
				break;			
			}

			SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
		}

		#endregion

		#region UI Set

		#endregion

		#region Response

		private void onResponseLeagueRanking(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				isFirstRank = false;

				List<DLeagueRanking> rankList = null;
				// If key "1" is missing, rankList stays null and null is passed on to
				// SetRankNetworkData.
				if (sfsObject.ContainsKey("1"))
				{
					var dataArray = sfsObject.GetSFSArray("1");
					rankList = new List<DLeagueRanking>(dataArray.Count);

					for (int i = 0; i < dataArray.Count; i++)
					{
						DLeagueRanking data = new DLeagueRanking();
						SFSObjectUtil.setSFSObjectToObjectData(dataArray.GetSFSObject(i), data);
						// Each rank is clamped to between 0 and the number of entries before being
						// stored as a byte. With 10 entries a value of 15 becomes 10.
						data.d1_ranking = (byte)Mathf.Clamp(data.d1_ranking, 0, dataArray.Count);
						data.d2_ranking = (byte)Mathf.Clamp(data.d2_ranking, 0, dataArray.Count);
						data.d3_ranking = (byte)Mathf.Clamp(data.d3_ranking, 0, dataArray.Count);
						data.d4_ranking = (byte)Mathf.Clamp(data.d4_ranking, 0, dataArray.Count);
						data.d5_ranking = (byte)Mathf.Clamp(data.d5_ranking, 0, dataArray.Count);
						data.d6_ranking = (byte)Mathf.Clamp(data.d6_ranking, 0, dataArray.Count);
						data.d7_ranking = (byte)Mathf.Clamp(data.d7_ranking, 0, dataArray.Count);
						Constants.DSLog.AddDebug(data);
						rankList.Add(data);
					}
				}

				LeagueUIManager.Instance.m_LeagueInfoWindow.SetRankNetworkData(rankList);
				LeagueUIManager.Instance.m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.League;
				if (LeagueUIManager.Instance.m_CharacterInfoWindow.IsShow)
				{
					LeagueUIManager.Instance.m_CharacterInfoWindow.ShowWindow(false);
				}



				if (SelectLeague != null)
				{
					LeagueUIManager.Instance.m_LeagueInfoWindow.SetLeagueRankGraph(SelectLeague.RankData);
					SelectLeague = null;
				}
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
		}

		private void onResponseLeagueBattleHistory(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				List<DLeagueHistory> historyList = null;
				// If key "1" is missing, historyList stays null and null is passed to
				// SetLeagueBattleHistory.
				if (sfsObject.ContainsKey("1"))
				{
					var dataArray = sfsObject.GetSFSArray("1");
					if (historyList == null)
					{
						historyList = new List<DLeagueHistory>(dataArray.Count);
					}

					for (int i = 0; i < dataArray.Count; i++)
					{
						DLeagueHistory data = new DLeagueHistory();
						SFSObjectUtil.setSFSObjectToObjectData(dataArray.GetSFSObject(i), data);
						Constants.DSLog.AddDebug(data);
						historyList.Add(data);
					}
				}

				LeagueUIManager.Instance.m_LeagueInfoWindow.SetLeagueBattleHistory(historyList);
				// The list is rebuilt before switching to Match mode so the new history shows.
				LeagueUIManager.Instance.m_LeagueInfoWindow.SetList();
				LeagueUIManager.Instance.m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.Match;

			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
		}

		#endregion

		#region Override Method

		public override void OnLocalize()
		{
			foreach (var tabMode in Enum.GetValues(typeof(E_TabMode)))
			{
				// Each label in a tab's group gets that tab's name. Any mode outside the switch in
				// getTabName would get an empty string.
				for (int i = 0; i < labelDic[(E_TabMode)tabMode].Count; i++)
				{
					labelDic[(E_TabMode)tabMode][i].text = getTabName((E_TabMode)tabMode);
				}
			}
		}

		private string getTabName(E_TabMode tab)
		{
			switch (tab)
			{
			case E_TabMode.League:				return LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A299);
			case E_TabMode.Rank:				return LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A596);
			case E_TabMode.Match:				return LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A597);
			case E_TabMode.Rule:				return LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A884);
			default:							return string.Empty;
			}
		}

		#endregion
	}
}

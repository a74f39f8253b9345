/*
 * Drives the guild screen. It locates its panels by name, wraps each in a window object and
 * reaches the other guild windows through UIManagerBase<GuildUIManager>.Instance. FindObject
 * builds and registers the windows. Init shows the base set, turns off the battle cameras and
 * requests the player's guild data, and Destroy undoes the hooks and cameras. The GUILD_MY reply
 * is written into save data and into the point and GuildInfo properties that other windows read.
 * An optional callback then receives the member page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Constants;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Requests;
using static Constants.Localize;
using Window;

// 길드 UI 매니져
public class GuildUIManager : UIManagerBase<GuildUIManager>
{
	// 골드,보석창
	Window.MoneyInfoWindow	m_moneyInfoWindow;
	public Window.MoneyInfoWindow	m_MoneyInfoWindow
	{
		get{return m_moneyInfoWindow;}
		set{m_moneyInfoWindow = value;}
	}

	// tab 바 윈도우
	Window.TabBarWindow		m_tabBarWindow;
	public Window.TabBarWindow		m_TabBarWindow
	{
		get{return m_tabBarWindow;}
	}

	// 길드 탭 윈도우
	Window.GuildTabWindow	m_guildTabWindow;
	public Window.GuildTabWindow	m_GuildTabWindow
	{
		get{return m_guildTabWindow;}
	}
	// 길드에 속해 있지 않음 팝업
	Window.NotBelongGuildWindow	m_notBelongGuildPopup;
	public Window.NotBelongGuildWindow	m_NotBelongGuildPopup
	{
		get{return m_notBelongGuildPopup;}
	}

	// 길드 랭킹 윈도우
	Window.GuildRankingWindow	m_guildRankingWindow;
	public Window.GuildRankingWindow	m_GuildRankingWindow
	{
		get{return m_guildRankingWindow;}
	}

	// 길드 정보 팝업
	Window.GuildInfoPopupWindow	m_guildInfoPopupWindow;
	public Window.GuildInfoPopupWindow	m_GuildInfoPopupWindow
	{
		get{return m_guildInfoPopupWindow;}
	}

	// 길드 배경 윈도우
	Window.GuildBackgroundWindow	m_guildBackgroundWindow;
	public Window.GuildBackgroundWindow	m_GuildBackgroundWindow
	{
		get{return m_guildBackgroundWindow;}
	}

	// 길드 포럼 윈도우
	Window.GuildForumWindow	m_guildForumWindow;
	public Window.GuildForumWindow	m_GuildForumWindow
	{
		get{return m_guildForumWindow;}
	}

	// 길드 관리
	Window.GuildManageWindow	m_guildManageWindow;
	public Window.GuildManageWindow	m_GuildManageWindow
	{
		get{return m_guildManageWindow;}
	}

	// 길드 멤버 윈도우
	Window.GuildMemberWindow	m_guildMemberWindow;
	public Window.GuildMemberWindow	m_GuildMemberWindow
	{
		get{return m_guildMemberWindow;}
	}

	// 나의 길드 정보 윈도우
	Window.GuildMyInfoWindow	m_guildMyInfoWindow;
	public Window.GuildMyInfoWindow	m_GuildMyInfoWindow
	{
		get{return m_guildMyInfoWindow;}
	}

	// 길드 스킬 윈도우
	Window.GuildSkillWindow	m_guildSkillWindow;
	public Window.GuildSkillWindow m_GuildSkillWindow
	{
		get{return m_guildSkillWindow;}
	}

	// 길드 생성 팝업 윈도우
	Window.MakeGuildPopupWindow	m_makeGuildPopupWindow;
	public Window.MakeGuildPopupWindow	m_MakeGuildPopupWindow
	{
		get{return m_makeGuildPopupWindow;}
	}

	// 스킬, 길드 레벨 선택창
	Window.GiveSelectPopupWindow	m_giveSelectPopupWindow;
	public Window.GiveSelectPopupWindow	m_GiveSelectPopupWindow
	{
		get{return m_giveSelectPopupWindow;}
	}

	// 스킬, 길드 레벨 선택시 띄울 기부창
	Window.GuildGivePopupWindow	m_guildGivePopupWindow;
	public Window.GuildGivePopupWindow	m_GuildGivePopupWindow
	{
		get{return m_guildGivePopupWindow;}
	}

	// 길드 글쓰기 팝업
	Window.GuildWritePopupWindow	m_guildWritePopupWindow;
	public Window.GuildWritePopupWindow m_GuildWritePopupWindow
	{
		get{return m_guildWritePopupWindow;}
	}

	// 총 기부한 길드포인트
	public int TotalGiveGuildPoint { get; private set; }
	// 보유한 길드포인트
	public int HaveGuildPoint { get; private set; }
	// 한번에 기부할 수 있는 길드포인트
	public int GiveGuildPoint { get { return TotalGiveGuildPoint - HaveGuildPoint; } }

	// 우리길드 정보.
	public DGuildInfo GuildInfo { get; private set; }

	#region UI Manager Func
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	
	/// <summary>
	/// Init uses the windows FindObject created. The battle cameras are switched off only when a
	/// BattleUIManager exists. The closing request passes no callback, so its reply only updates
	/// save data and properties.
	/// </summary>
	protected override void Init()
	{
		base.Init ();

		m_MoneyInfoWindow.ShowWindow (true);
		m_TabBarWindow.ShowWindow (true);
		m_GuildTabWindow.ShowWindow (true);
		m_GuildBackgroundWindow.ShowWindow (true);
		m_GuildRankingWindow.ShowWindow (true);
		if (UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}

		m_MoneyInfoWindow.SetEvent (true);

		SendGuildMyInfo ();
	}
	
	/// <summary>
	/// Reverses Init. It unhooks the money window events, and turns the battle cameras back on only
	/// if a battle UI manager exists and IsDestory is not set.
	/// </summary>
	protected override void Destroy ()
	{
		base.Destroy ();
		m_MoneyInfoWindow.SetEvent (false);

		if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}
	}

	// 보유 오브젝트 윈도우 구성자에 초기화
	protected override void FindObject ()
	{
		GameObject objTabBar		= null;
		GameObject objTab			= null;
		GameObject objNotBelong		= null;
		GameObject objRanking		= null;
		GameObject objGuildInfoP	= null;
		GameObject objGuildBG		= null;
		GameObject objGuildForum	= null;
		GameObject objGuildManage	= null;
		GameObject objGuildMember	= null;
		GameObject objGuildMyInfo	= null;
		GameObject objGuildSkill	= null;
		GameObject objGuildLvUp		= null;
		GameObject objGuildMake 	= null;
		GameObject objSkillLvSelect = null;
		GameObject objGivePopup		= null;
		GameObject objGuildWrite	= null;
		// The true argument includes inactive panels, so hidden popups are found too. A panel name
		// that never appears leaves its slot null when the window is built from it.
		var tempPanels = this.gameObject.GetComponentsInChildren<UIPanel>(true);
		foreach(var tempPanel in tempPanels)
		{
			switch(tempPanel.name)
			{
			case "UI Tab":				objTab = tempPanel.gameObject;			break;
			case "UI Tab Bar":			objTabBar = tempPanel.gameObject;		break;
			case "Not Belong Guild Popup":	objNotBelong = tempPanel.gameObject; break;
			case "Rank Panel":			objRanking = tempPanel.gameObject;		break;
			case "Guild Info Popup":	objGuildInfoP = tempPanel.gameObject;	break;
			case "BG Panel":			objGuildBG = tempPanel.gameObject;		break;
			case "Forum Panel":			objGuildForum = tempPanel.gameObject;	break;
			case "Manage Panel":		objGuildManage = tempPanel.gameObject;	break;
			case "Member Panel":		objGuildMember = tempPanel.gameObject;	break;
			case "MyGuild Info Panel":	objGuildMyInfo = tempPanel.gameObject;	break;
			case "Skill Panel":			objGuildSkill = tempPanel.gameObject;	break;
			case "Level Panel":			objGuildLvUp = tempPanel.gameObject;	break;
			case "Make Guild Popup":	objGuildMake = tempPanel.gameObject;	break;
			case "GiveSelect Popup":	objSkillLvSelect = tempPanel.gameObject;	break;
			case "Give Popup":			objGivePopup = tempPanel.gameObject;		break;
			case "Write Popup":			objGuildWrite = tempPanel.gameObject;		break;
			}
		}

		// The money info and tab bar windows are both built on the same "UI Tab Bar" panel.
		m_moneyInfoWindow		= new Window.MoneyInfoWindow(objTabBar);
		m_tabBarWindow			= new Window.TabBarWindow(objTabBar);
		m_guildTabWindow		= new Window.GuildTabWindow (objTab);
		m_notBelongGuildPopup	= new Window.NotBelongGuildWindow (objNotBelong);
		m_guildRankingWindow	= new Window.GuildRankingWindow (objRanking);
		m_guildInfoPopupWindow	= new Window.GuildInfoPopupWindow(objGuildInfoP);
		m_guildBackgroundWindow	= new Window.GuildBackgroundWindow (objGuildBG);
		m_guildForumWindow		= new Window.GuildForumWindow (objGuildForum);
		m_guildManageWindow		= new Window.GuildManageWindow (objGuildManage);
		m_guildMemberWindow 	= new Window.GuildMemberWindow(objGuildMember);
		m_guildMyInfoWindow		= new Window.GuildMyInfoWindow (objGuildMyInfo);
		m_guildSkillWindow		= new Window.GuildSkillWindow (objGuildSkill);
		m_makeGuildPopupWindow	= new Window.MakeGuildPopupWindow(objGuildMake);
		m_giveSelectPopupWindow = new Window.GiveSelectPopupWindow (objSkillLvSelect);
		m_guildGivePopupWindow	= new Window.GuildGivePopupWindow (objGivePopup);
		m_guildWritePopupWindow = new Window.GuildWritePopupWindow (objGuildWrite);

		m_tabBarWindow.onClickedExit = onClickedInvExit;

		// Cleared first so that running FindObject again does not register the windows twice.
		windowList.Clear ();
		windowList.Add (m_moneyInfoWindow);
		windowList.Add (m_tabBarWindow);
		windowList.Add (m_guildTabWindow);
		windowList.Add (m_notBelongGuildPopup);
		windowList.Add (m_guildRankingWindow);
		windowList.Add (m_guildInfoPopupWindow);
		windowList.Add (m_guildBackgroundWindow);
		windowList.Add (m_guildForumWindow);
		windowList.Add (m_guildManageWindow);
		windowList.Add (m_guildMemberWindow);
		windowList.Add (m_guildMyInfoWindow);
		windowList.Add (m_guildSkillWindow);
		windowList.Add (m_makeGuildPopupWindow);
		windowList.Add (m_giveSelectPopupWindow);
		windowList.Add (m_guildGivePopupWindow);
		windowList.Add (m_guildWritePopupWindow);
	}

	public override void UpdateData ()
	{
		base.UpdateData ();
	}
	#endregion

	#region Server Send
	// 길드정보 보냄 (멤버 현재 페이지, 길드 정보 필요 여부, 수신 함수)
	public void SendGuildMyInfo(Action<List<DGuildChar>, int> onReq, int memberPage = 0, bool needGuildInfo = true)
	{
		SFSObject sfsobj	= SFSObject.NewInstance();
		sfsobj.PutByte ("1", (byte)(needGuildInfo ? 1 : 0));
		sfsobj.PutInt ("2", memberPage);
		Protocol.GUILD_MY.Send (reqGuildMyInfo, sfsobj);
		this.onReq = onReq;
	}

	/// <summary>
	/// Passes a null callback, which also clears any callback left by an earlier send.
	/// </summary>
	public void SendGuildMyInfo()
	{
		SendGuildMyInfo (null, 0, true);
	}
	#endregion



	#region Event
	// UI 나가기 (기존 UI 그대로 띄우기)
	private void onClickedInvExit(GameObject go)
	{
		// Closes the whole guild UI.
		UIManagerBase<GuildUIManager>.ShowUI (false, null);
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
	}
	#endregion

	#region Server Receive
	/// <summary>
	/// Holds one callback at a time. Each send overwrites it, including with null.
	/// </summary>
	Action<List<DGuildChar>, int> onReq = null;
	/// <summary>
	/// On success, keys "1" to "5" are optional and update only what they carry. A reply without
	/// "5", for example, keeps the earlier GuildInfo.
	/// </summary>
	private void reqGuildMyInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			if (sfsObject.ContainsKey ("1"))
			{
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = sfsObject.GetInt("1");
			}
			if (sfsObject.ContainsKey ("2"))
			{
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = Constants.ToEnum<Constants.GuildEnum.E_GuildPosition>(sfsObject.GetByte("2"));
			}
			if (sfsObject.ContainsKey ("3"))
			{
				TotalGiveGuildPoint = sfsObject.GetInt("3");
			}
			if (sfsObject.ContainsKey ("4"))
			{
				HaveGuildPoint = sfsObject.GetInt("4");
			}
			if (sfsObject.ContainsKey ("5"))
			{
				// The info is filled and its rank text prepared before it replaces GuildInfo.
				DGuildInfo guildInfo = new DGuildInfo ();
				SFSObjectUtil.setSFSObjectToObjectData (sfsObject.GetSFSObject ("5"), guildInfo);
				guildInfo.UpdateRankText(false);
				GuildInfo = guildInfo;
			}

			// Key "6" is always read as the total member count, while "7" holds only the requested
			// page of members. Without "7" the callback receives an empty list.
			int totalMemberCount = sfsObject.GetInt("6");
			List<DGuildChar> members = new List<DGuildChar>(5);
			if (sfsObject.ContainsKey ("7"))
			{
				var receiveMembers = sfsObject.GetSFSArray ("7");
				for (int i = 0; i < receiveMembers.Count; i++)
				{
					DGuildChar guildMenbers = new DGuildChar();
					SFSObjectUtil.setSFSObjectToObjectData(receiveMembers.GetSFSObject(i), guildMenbers);
					Constants.DSLog.AddDebug (guildMenbers);
					members.Add (guildMenbers);
				}
			}

			// Runs only on success, so a failed request never reaches the callback.
			if (onReq != null)
			{
				onReq (members, totalMemberCount);
			}
		}
		else
		{
			// error
			if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
			{
				// A missing guild resets the save data to guild ID 0 and no position, clears
				// GuildInfo and redraws the guild tab. Any other result code just shows the server
				// message.
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = 0;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = Constants.GuildEnum.E_GuildPosition.None;
				GuildInfo = null;
				UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.UpdateData();
			}
			else
				GlobalMessageBox.Show (rCode.Message);
		}
	}

	#endregion
}

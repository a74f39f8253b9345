/*
 * Drives the four guild tabs and decides which GuildUIManager sub-windows are shown. Clicking a
 * tab checkbox sets mMode, whose setter plays a click sound, stores the mode and calls UpdateData
 * only when the mode actually changes. UpdateData shows or hides each sub-window from the mode and
 * from whether the saved guild position is anything other than None. ShowRankTab and
 * ShowMyGuildTab switch tabs from code and also move the checkbox state.
 */
using UnityEngine;

namespace Window
{
	/// <summary>
	///  길드 탭 창
	/// </summary>
	public class GuildTabWindow : WindowObject
	{
		/// <summary>
		/// Values index tabList, so their order must match tab_01 to tab_04 (Rank 0 through Forum
		/// 3).
		/// </summary>
		public enum E_TabMode
		{
			Rank,	//길드 순위
			MyGuild,//내 길드
			Skill,  //길드 스킬
			Forum,  //길드 활동 기록
		}
		
		#region Fields
		
		UICheckboxAdvanced[]		tabList = new UICheckboxAdvanced[4];
		
		/// <summary>
		/// Starts as Rank, the enum's default value, so assigning Rank before any other tab does
		/// nothing in the setter.
		/// </summary>
		GuildTabWindow.E_TabMode	mode;
		
		GameObject	uiTabObj;
		
		#endregion
		
		#region Constructor
		
		public GuildTabWindow( GameObject uiTabObj )
		{
			this.uiTabObj = uiTabObj;
			
			// Checkboxes are matched by name, and any of tab_01 to tab_04 not found leaves its
			// tabList slot null.
			UICheckboxAdvanced[] cboxs = uiTabObj.GetComponentsInChildren<UICheckboxAdvanced>();
			
			foreach ( UICheckboxAdvanced t in cboxs )
			{
				switch ( t.name )
				{
					case "tab_01" :
						new TabHelperNamespace.TabHelper(t, Constants.Localize.E_LocalizeKey.A576,
							(GameObject go) =>
							{
								this.mMode = E_TabMode.Rank;
							});
						tabList[0] = t;
						break;
					case "tab_02" :
						new TabHelperNamespace.TabHelper(t, Constants.Localize.E_LocalizeKey.A1164,
							(GameObject go) =>
							{
								this.mMode = E_TabMode.MyGuild;
							});
						tabList[1] = t;
						break;
					case "tab_03" :
						new TabHelperNamespace.TabHelper(t, Constants.Localize.E_LocalizeKey.A1102,
							(GameObject go) =>
							{
								this.mMode = E_TabMode.Skill;
							});
						tabList[2] = t;
						break;
					case "tab_04" :
						new TabHelperNamespace.TabHelper(t, Constants.Localize.E_LocalizeKey.A1105,
							(GameObject go) =>
							{
								this.mMode = E_TabMode.Forum;
							});
						tabList[3] = t;
						break;
				}
			}
		}
		
		#endregion
		
		private E_TabMode mMode
		{
			set
			{
				if ( mode != value )
				{
					SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
					
					mode = value;
					
					UpdateData();
				}
			}
		}
		
		#region Methods
		
		public override void Destroy()
		{
		}
		
		public override void ShowWindow( bool show )
		{
			uiTabObj.SetActive(show);
			
			base.ShowWindow(show);
		}
		
		public void ShowRankTab()
		{
			// Unchecks the current mode's checkbox before checking the new one. When the mode
			// changes, the setter already calls UpdateData, so the call below runs it a second
			// time.
			tabList[(int)mode].isChecked = false;
			tabList[(int)E_TabMode.Rank].isChecked = true;
			
			mMode = E_TabMode.Rank;
			
			UpdateData();
		}
		
		public void ShowMyGuildTab()
		{
			tabList[(int)mode].isChecked = false;
			tabList[(int)E_TabMode.MyGuild].isChecked = true;
			
			mMode = E_TabMode.MyGuild;
			
			UpdateData();
		}
		
		public override void UpdateData()
		{	
			bool isBelongGuild = (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition != Constants.GuildEnum.E_GuildPosition.None);
			
			// Without a guild, the not-in-guild popup covers every tab except Rank, which shows
			// regardless of membership.
			UIManagerBase<GuildUIManager>.Instance.m_NotBelongGuildPopup.ShowWindow(( mode != E_TabMode.Rank && !isBelongGuild ));
			
			UIManagerBase<GuildUIManager>.Instance.m_GuildRankingWindow.ShowWindow(( mode == E_TabMode.Rank ));
			UIManagerBase<GuildUIManager>.Instance.m_GuildForumWindow.ShowWindow(( mode == E_TabMode.Forum && isBelongGuild ) );
			UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.ShowWindow(( mode == E_TabMode.MyGuild && isBelongGuild ) );
			UIManagerBase<GuildUIManager>.Instance.m_GuildSkillWindow.ShowWindow(( mode == E_TabMode.Skill && isBelongGuild ) );
			// Reads the member window's IsShow set just above, so it must stay after that line;
			// the check below in turn reads this window's IsShow.
			UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.ShowWindow(( mode == E_TabMode.MyGuild && !UIManagerBase<GuildUIManager>.Instance.m_GuildMemberWindow.IsShow && isBelongGuild ));
			
			if ( (mode == E_TabMode.Skill || mode == E_TabMode.MyGuild) && 
			     (UIManagerBase<GuildUIManager>.Instance.m_GuildManageWindow.IsShow == false && isBelongGuild ) )
			{
				if ( mode == E_TabMode.Skill )
					UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.ShowWindow(GuildMyInfoWindow.E_InfoMode.Skill);
				else
					UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.ShowWindow(GuildMyInfoWindow.E_InfoMode.ManageInfo);
			}
			else
				UIManagerBase<GuildUIManager>.Instance.m_GuildMyInfoWindow.ShowWindow(false);
			
			
			// Leaving the Rank tab closes the guild info popup; on Rank the popup keeps its
			// current state.
			if ( mode != E_TabMode.Rank )
				UIManagerBase<GuildUIManager>.Instance.m_GuildInfoPopupWindow.ShowWindow(false);
			
			
			// The background shows on Rank always and on MyGuild or Skill only with a guild; Forum
			// never shows it.
			if ( mode == E_TabMode.Rank ||
			     (mode == E_TabMode.MyGuild && isBelongGuild) ||
			     (mode == E_TabMode.Skill  && isBelongGuild) )
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.ShowWindow(true);
			else 
				UIManagerBase<GuildUIManager>.Instance.m_GuildBackgroundWindow.ShowWindow(false);
		}
		
		#endregion
	}
}

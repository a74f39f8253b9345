/*
 * Panel for players without a guild, offering to search for one or create one. The constructor
 * reads the creation cost once from BasisType. Showing the panel from a hidden state asks
 * GuildUIManager for the player's guild info and refreshes the tab window when it arrives. Search
 * switches to the Rank tab, and Make asks for confirmation before opening the creation popup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
	public class NotBelongGuildWindow : WindowObject
	{
		#region Fields
		
		GameObject uiNotBelong; //미가입 길드창
		
		ButtonAdvancedHelper BtnSearch;
		ButtonAdvancedHelper BtnMake;
		
		readonly int COST_OF_GUILD_CREATE;
		
		#endregion
		
		#region Constructor
		
		public NotBelongGuildWindow( GameObject uiNotBelong )
		{
			this.uiNotBelong = uiNotBelong;
			
			COST_OF_GUILD_CREATE = BasisType.COST_OF_GUILD_CREATE_GOLD.GetInt();
			
			Transform tr = uiNotBelong.transform.FindChild("base");
			
			tr.FindChild("Label (Description)").GetComponent<UILabel>().text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1127);
			
			BtnSearch = new ButtonAdvancedHelper( tr.FindChild("Btn Search").gameObject);
			BtnMake = new ButtonAdvancedHelper( tr.FindChild("Btn Make").gameObject);
			
			BtnSearch.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1128);	//길드 찾기
			BtnMake.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1129);		//길드 생성
			
			BtnSearch.onClick += onClickedSearch;
			BtnMake.onClick += onClickedMake;
		}
		
		
		#endregion
		
		#region Methods

		public override void Destroy ()
		{
		}

		public override void ShowWindow (bool show)
		{
			uiNotBelong.SetActive(show);
			
			// IsShow is read before base.ShowWindow runs, so the info request goes out only when
			// show is true and IsShow is still false.
			if ( show && IsShow != show )
			{
				UIManagerBase<GuildUIManager>.Instance.SendGuildMyInfo(
					(List<DGuildChar> _list, int _point ) =>
					{
						UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.UpdateData();
					}, 0, true);
			}
			
			base.ShowWindow(show);
		}

		public override void UpdateData ()
		{
		}
		
		//길드찾기		
		private void onClickedSearch( GameObject go )
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)",0);
		}
		
		//길드생성
		private void onClickedMake( GameObject go )
		{
			// The message shows COST_OF_GUILD_CREATE / 10000 by integer division, so 125000 shows
			// as 12; the gold check uses the full value.
			GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A1174), COST_OF_GUILD_CREATE / 10000), Constants.Localize.YES, Constants.Localize.NO,
		                      	(GameObject yes ) => 
			                    {
									// Gold is checked when Yes is pressed, not when Make is
									// clicked. Too little gold shows the not-enough-gold message,
									// whose OK opens the cash bar.
									if ( SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold >= COST_OF_GUILD_CREATE )
									{
										UIManagerBase<GuildUIManager>.Instance.m_MakeGuildPopupWindow.ShowWindow(true);
									}
									else
									{
										//골드가 부족합니다.
										GlobalMessageBox.Show(ResultCode.NOT_ENOUGHT_GOLD.Message, 
										                      Constants.Localize.OK,
											(GameObject ok) => {
												//상점으로 바로 이동합니다.
												UIManagerBase<GuildUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
											});
									}
			                    });
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)",0);
		}
		#endregion
	}
}

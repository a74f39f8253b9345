/*
 * Guild creation popup. The constructor loads a banned-word list from Data/Filtering/Filter and
 * wires the Yes and No buttons. Yes validates the typed name locally, then sends GUILD_CREATE with
 * the name and an achievement flag. reqGuildCreate stores the new guild ID and gold from the reply
 * and, once the player confirms, marks them Master and opens the MyGuild tab. No only closes the
 * popup.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Window
{
	/// <summary>
	/// 길드 생성 창에 대한 정의 입니다.
	/// </summary>
	public class MakeGuildPopupWindow : WindowObject
	{
		#region Fields
		
		string[] filterText;
		
		GameObject				uiMakeGuild;
		UIInputAdvanced 		input;
		
		ButtonAdvancedHelper	btnYes;			//예 버튼
		ButtonAdvancedHelper	btnNo;			//아니오 버튼
		
		#endregion
		
		#region Constructor
		
		public MakeGuildPopupWindow( GameObject uiMakeGuild )
		{
			this.uiMakeGuild = uiMakeGuild;
			
			TextAsset asset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/Filtering/Filter");
			
			// Splitting on both CR and LF with empty entries removed gives one word per line for
			// CRLF and LF files alike. The asset is released once the words are copied out.
			filterText = asset.text.Split(new []{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
			
			Resources.UnloadAsset(asset);
			asset = null;
			
			
			Transform tr = uiMakeGuild.transform;
			
			tr.FindChild("Label (Title)").GetComponent<UILabel>().text = _getText(Constants.Localize.E_LocalizeKey.A1169);
			
			btnYes = new ButtonAdvancedHelper(tr.FindChild("Btn Yes").gameObject);
			btnNo = new ButtonAdvancedHelper(tr.FindChild("Btn No").gameObject);
			input = tr.FindChild("input").GetComponent<UIInputAdvanced>();
			
			btnYes.ButtonText = Constants.Localize.YES;
			btnNo.ButtonText = Constants.Localize.NO;
			
			btnYes.onClick = onClickYes;
			btnNo.onClick = onClickNo;
			
		}
		
		#endregion
		
		#region Methods

		public override void Destroy ()
		{
		}

		public override void ShowWindow (bool show)
		{
			uiMakeGuild.SetActive(show);
			
			// Opening clears any earlier name and restores the placeholder.
			if ( show )
			{
				input.text = string.Empty;
				input.DefaultText = _getText(Constants.Localize.E_LocalizeKey.A1211);
			}
			
			base.ShowWindow(show);
		}

		public override void UpdateData ()
		{
		}
		
		
		void onClickYes( GameObject go )
		{
			// Checks run in order: empty, length 2 to 6 (so "abcdefg" fails), spaces and symbols,
			// then banned words. Each failure shows its own message and stops.
			string name = input.text;
			
			if ( string.IsNullOrEmpty(name) )
			{
				GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1170), string.Empty, null);
				return;
			}
			
			//2 ~ 6글자
			if ( name.Length < 2 || name.Length > 6 )
			{
				GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A154, Constants.Localize.E_LocalizeKey.A23, null);
				return;
			}
			
			//띄어쓰기, 특수문자 체크
			if ( isSpecialText(name) )
			{
				GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A845, Constants.Localize.E_LocalizeKey.A23, null);
				return;
			}
			
			// A banned word anywhere in the name rejects it, and the message names the first match
			// in file order.
			foreach ( string t in filterText )
			{
				if ( name.Contains(t) )
				{
					GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A155), t), string.Empty, null);
					return;
				}	
			}

			// 길드 생성 업적 갱신
			bool isAchieveUpdate = AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.GUILD, 0);
			
			//Send 설정
			SFSObject sfsObject = SFSObject.NewInstance();
			
			sfsObject.PutUtfString("1", this.input.text);
			// Key "1" carries the name and key "2" carries the achievement flag as byte 1 or 0.
			sfsObject.PutByte("2", isAchieveUpdate ? (byte) 1 : (byte) 0);
			
			Protocol.GUILD_CREATE.Send(reqGuildCreate, sfsObject);
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)",0);
		}
		
		void onClickNo( GameObject go )
		{
			ShowWindow(false);
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)",0);
		}
		
		void reqGuildCreate( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
		{
			if ( isSuccess )
			{
				// Reply key "1" is the new guild ID and key "2" is the player's gold after
				// creation.
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = sfsObject.GetInt("1");
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsObject.GetInt("2");
				
				UIManagerBase<GuildUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
				
				//생성하셨습니다.
				GlobalMessageBox.Show(string.Format(_getText(Constants.Localize.E_LocalizeKey.A1171), this.input.text), 
				                      _getText(Constants.Localize.E_LocalizeKey.A23),
					(GameObject ok) => {
						//길드관리창으로 이동합니다.
						SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = Constants.GuildEnum.E_GuildPosition.Master;
						// This runs only when the player confirms the message, after the popup has
						// already closed. Master must be set before the tab switch, or
						// GuildTabWindow.UpdateData would treat the player as having no guild.
						UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
					});
				
				ShowWindow(false);
			}
			else	//실패
			{
				// ALREADY_EXISTS and ALREADY_GUILD_MEMBER get their own texts; any other code
				// shows its own Message.
				if ( rCode == ResultCode.ALREADY_EXISTS )
					GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1172), _getText(Constants.Localize.E_LocalizeKey.A23), null);
				else if ( rCode == ResultCode.ALREADY_GUILD_MEMBER )
					GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1173), _getText(Constants.Localize.E_LocalizeKey.A23), null);
				else
					GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
		}
		
		/// <summary>
		/// Rejects spaces and ASCII symbols: every character below '0' and the ranges ':'–'@',
		/// '['–'`' and '{'–'~'. ASCII letters, digits and all characters above '~' pass, so "ab_c"
		/// fails on '_' while a name in non-Latin letters is accepted.
		/// </summary>
		private bool isSpecialText( string text )
		{
			if ( text.Contains(" ") )
				return true;
			
			for ( int i = 0; i < text.Length; i++ )
			{
				if ( text[i] < '0' )
					return true;
				
				if ( text[i] >= ':' && text[i] <= '@' )
					return true;
				
				if ( text[i] >= '[' && text[i] <= '`' )
					return true;
				
				if ( text[i] >= '{' && text[i] <= '~' )
					return true;
			}
			
			return false;
		}
		
		#endregion
	}
}

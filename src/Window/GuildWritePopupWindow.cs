/*
 * A shared text-entry popup for guild intro, notice and post text. ShowWindow(type, onRegister)
 * stores the caller's callback, clears the input and sets the title, placeholder and character
 * limit for the type. Register requires non-empty text that passes ChattingManager's filter, then
 * hands the type and text to the callback and closes. Cancel just closes.
 */
using System;
using UnityEngine;

namespace Window
{
	public class GuildWritePopupWindow : WindowObject
	{
		public enum WriteType
		{
			Intro,
			Notice,
			Post
		}
		
		private GameObject uiWrite;
		
		private UILabel   title;
		private UIInputAdvanced input;
		
		private ButtonAdvancedHelper btnRegister;
		private ButtonAdvancedHelper btnCancel;
		
		private WriteType	writeType;
		/// <summary>
		/// Set on each ShowWindow(type, …) call and kept after closing until the next call replaces
		/// it; when null, Register closes without reporting the text.
		/// </summary>
		private Action<WriteType, string>	onRegister = null;
		
		public GuildWritePopupWindow( GameObject uiWrite )
		{
			this.uiWrite = uiWrite;
			
			Transform tr = uiWrite.transform;
			
			title = tr.FindChild("Label (Title)").GetComponent<UILabel>();
			
			input = tr.FindChild("input").GetComponent<UIInputAdvanced>();
			
			btnRegister = new ButtonAdvancedHelper(tr.FindChild("Btn Register").gameObject);
			btnCancel = new ButtonAdvancedHelper(tr.FindChild("Btn Cancel").gameObject);
			
			btnRegister.ButtonText = _getText(Constants.Localize.E_LocalizeKey.A1216);
			btnCancel.ButtonText = _getText(Constants.Localize.E_LocalizeKey.A51);
			
			btnRegister.onClick = onClickRegister;
			btnCancel.onClick = onClickCancel;
		}
		
		#region implemented abstract members of WindowObject
		
		public override void Destroy()
		{
		}
		
		public override void ShowWindow( bool show )
		{
			uiWrite.SetActive(show);
			
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}
		
		#endregion
		
		public void ShowWindow( WriteType type, Action<WriteType, string> onRegister )
		{
			this.onRegister = onRegister;
			
			writeType = type;
			
			input.text = string.Empty;
			
			// Intro allows 80 characters, Notice and Post 36.
			switch ( writeType )
			{
				case WriteType.Intro :
					title.text = _getText(Constants.Localize.E_LocalizeKey.A1217);
					input.DefaultText = _getText(Constants.Localize.E_LocalizeKey.A1218);
					input.maxChars = 80;
					break;
				case WriteType.Notice :
					title.text = _getText(Constants.Localize.E_LocalizeKey.A1219);
					input.DefaultText = _getText(Constants.Localize.E_LocalizeKey.A1220);
					input.maxChars = 36;
					break;
				case WriteType.Post :
					title.text = _getText(Constants.Localize.E_LocalizeKey.A1221);
					input.DefaultText = _getText(Constants.Localize.E_LocalizeKey.A1222);
					input.maxChars = 36;
					break;
			}
			
			ShowWindow(true);
		}
		
		void onClickRegister( GameObject go )
		{
			// Empty text reuses the current type's placeholder string as the warning message and
			// keeps the popup open.
			if ( string.IsNullOrEmpty(input.text) )
			{
				switch ( writeType )
				{
					case WriteType.Intro :
						GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1218), string.Empty, null);
						break;
					case WriteType.Notice :
						GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1220), string.Empty, null);
						break;
					case WriteType.Post :
						GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1222), string.Empty, null);
						break;
				}
				
				return;
			}
			
			// Text caught by the chat filter is refused with a message, and the popup stays open.
			if ( NonCreateSingleton<ChattingManager>.Instance.IsContainFilter(input.text) )
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A870), string.Empty, null);
				return;
			}
			
			
			// The callback gets the type and text before the popup is hidden and the sound plays.
			if ( onRegister != null )
				onRegister(writeType, input.text);
			
			ShowWindow(false);
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
			
		}

		void onClickCancel( GameObject go )
		{
			ShowWindow(false);
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)",0);
		}
	}
}

/*
 * Runs a chat panel whose tabs choose the chat mode on a BarCreator, with one input for world,
 * town and party messages and a pair of inputs for whispers. Submitted text is cleaned by
 * convertInputString, sent through the manager for the current mode and echoed into the chat UI
 * through ChattingManager.SetChatUIMessage. The whisper recipient is the space-stripped name last
 * submitted in the name input, and it is checked before each whisper is sent. Showing and hiding
 * only play the open or close clip on the panel's Animation component.
 */
using UnityEngine;
using System;

namespace Window
{
	/// <summary>
	/// パーティー確認画面
	/// </summary>
	public class PartyChatWindow : WindowObject
	{
		//=====================================================================
		// field
		//=====================================================================
		
		private Animation ani;

		// dungeon
		private UILabel labelDungeonName;

		// chat
		private UIInput inputChatNormal;
		private UIInput inputChatWhisper;
		private UIInput inputChatWhisperName;
		private GameObject goNewWhisper;
		/// <summary>
		/// Whisper recipient set by onSubmitWhisperName; empty until a name is submitted.
		/// </summary>
		private string whisperName = String.Empty;
		private E_Mode mode;

		// chat back up
		private BarCreator mBarCreator;

		/// <summary>
		/// Exposed so other code can attach handlers; this class assigns none to these three
		/// buttons.
		/// </summary>
		public ButtonAdvancedHelper mBtnSelectLevel { get; private set; }
		public ButtonAdvancedHelper mBtnExit { get; private set; }
		public ButtonAdvancedHelper mBtnInvite { get; private set; }

		private enum E_Mode
		{
			World,
			Town,
			Party,
			Whisper,
		}

		// ==========================================================
		// set / get
		// ==========================================================

		private E_Mode mMode
		{
			// Setting the same mode again does nothing; a change stores it and calls UpdateData.
			set
			{
				if (this.mode != value)
				{
					this.mode = value;
					this.UpdateData();
				}
			}
		}

		// 閉じるアニメーションが終了したか
		public bool IsFinishedAniClosing
		{
			// True whenever the close clip is not playing, so it is also true before the window
			// was ever closed.
			get{ return !ani.IsPlaying("Party Base Close");}
		}

		// ==========================================================
		// cahtID
		// ==========================================================

		private System.Nullable<int> cid;

		// ==========================================================
		// event functions
		// ==========================================================
		private void onSubmitWhisperName(string inputString)
		{
			// Spaces are removed and written back to the field, so "ab c" is stored and shown as
			// "abc"; the id is cleared so the next whisper goes by name.
			this.whisperName = inputString.Replace(" ", String.Empty);
			this.inputChatWhisperName.text = this.whisperName;
			this.cid = null;
		}

		private void onSubmitChat(string inputString)
		{
			inputString = this.convertInputString(inputString);
			// Text that is empty after cleaning, such as ",:", is neither sent nor echoed.
			if (!string.IsNullOrEmpty(inputString))
			{
				// Whisper mode only sets the variety here: its own input sends the whisper.
				var sendVariety = ChattingManager.eChatVariety.World;
				switch (this.mBarCreator.mChatMode)
				{
					case BarCreator.E_ChatMode.WorldChat:
						sendVariety = ChattingManager.eChatVariety.World;
						NonCreateSingleton<ChattingManager>.Instance.SendChatMessage(inputString);
						break;
					case BarCreator.E_ChatMode.TownChat:
						sendVariety = ChattingManager.eChatVariety.Town;
						NonCreateSingleton<MultiTownManager>.Instance.SendChannelChatMessage(inputString);
						break;
					case BarCreator.E_ChatMode.PartyChat:
						sendVariety = ChattingManager.eChatVariety.Party;
						NonCreateSingleton<MultiDungeonManager>.Instance.SendChatMessage(inputString);
						break;
					case BarCreator.E_ChatMode.WhisperChat:
						sendVariety = ChattingManager.eChatVariety.Whisper;
						break;
				}

				// reset chat
				this.inputChatNormal.text = String.Empty;

				// chat UI
				var data = new ChattingManager.ItemLinkChatData(sendVariety, inputString, SaveDataManager.Instance.m_PlayerName);
				NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(data);
			}
		}

		private void onSubmitWhisperChat(string inputString)
		{
			inputString = this.convertInputString(inputString);
			if (!string.IsNullOrEmpty(inputString))
			{
				// Acts only while the bar is in whisper mode; in any other mode the submitted text
				// is dropped.
				if (this.mBarCreator.mChatMode == BarCreator.E_ChatMode.WhisperChat)
				{
					// Without a recipient a message box is shown and the typed text stays in the
					// input.
					if (string.IsNullOrEmpty(this.whisperName))
					{
						GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A873), String.Empty);
						return;
					}

					// Whispering to the player's own name is refused the same way; the comparison
					// is exact, against the name after its spaces were stripped.
					if (this.whisperName == SaveDataManager.Instance.m_PlayerName)
					{
						GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A874), String.Empty);
						return;
					}

					// With no id set the call passes 0 and relies on the name alone.
					NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(inputString, this.cid != null ? (int)this.cid : 0, this.whisperName);

					// reset chat
					this.inputChatWhisper.text = String.Empty;

					// chat UI
					var data = new ChattingManager.ItemLinkChatData(ChattingManager.eChatVariety.Whisper, inputString, "To." + (this.cid == null ? this.whisperName : this.inputChatWhisperName.text));
					NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(data);
				}
			}
		}

		private void showWhisperMark()
		{
			// Called by the BarCreator when a new whisper arrives, showing the new-whisper marker
			// on the tab.
			this._goSetActive(this.goNewWhisper, true);
		}

		private string convertInputString(string inputString)
		{
			// 特殊文字変換
			inputString = inputString.Replace(",", String.Empty);	// Sfs側で送信拒否されるので除去しておく
			inputString = inputString.Replace(":", String.Empty);	// Sfs側で送信拒否されるので除去しておく
			// After commas and colons are removed, the text goes through the chat manager's filter
			// with a heart character passed as the replacement.
			inputString = NonCreateSingleton<ChattingManager>.Instance.ReplaceFilterChat(inputString, "♥");

			return inputString;
		}

		public PartyChatWindow(GameObject uiObject)
		{
			this.ani = uiObject.GetComponent<Animation>();
			// All of the panel's widgets sit under its first child.
			GameObject uiroot = uiObject.transform.GetChild(0).gameObject;

			// チャット欄
			Transform chatList = uiroot.transform.FindChild("chatList");
			Transform chatInput = uiroot.transform.FindChild("inputChat");
			Transform chatScroll = uiroot.transform.FindChild("scrollBarAnchor").GetChild(0);
			Transform chatTab = uiroot.transform.FindChild("tab");

			// chat back up
			this.mBarCreator = chatList.GetComponent<BarCreator>();
			// A BarCreator already on the chat list is reused; one is added only when none is
			// attached.
			if (this.mBarCreator == null)
			{
				this.mBarCreator = chatList.gameObject.AddComponent<BarCreator>();
			}
			this.mBarCreator.onNewWishiperMessage = this.showWhisperMark;

			this.mBtnSelectLevel = new ButtonAdvancedHelper(uiroot.transform.FindChild("btnSelectLevel").gameObject);
			this.mBtnExit = new ButtonAdvancedHelper(chatScroll.FindChild("btnExit").gameObject);
			this.mBtnInvite = new ButtonAdvancedHelper(chatScroll.FindChild("btnInvite").gameObject);

			// dungeon
			this.labelDungeonName = uiroot.transform.FindChild("dungeonNameAnchor").GetComponentInChildren<UILabel>();

			// チャットインプットの初期化
			foreach (var it in chatInput.GetComponentsInChildren<UIInput>())
			{
				// Inputs are matched by name; each gets a localized placeholder and its own submit
				// handler, and both message inputs share one placeholder key.
				switch (it.name)
				{
					case "inputChatNormal":
						this.inputChatNormal = it;
						this.inputChatNormal.defaultText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A866);
						this.inputChatNormal.onSubmit = this.onSubmitChat;
						break;
					case "inputChatWhisper":
						this.inputChatWhisper = it;
						this.inputChatWhisper.defaultText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A866);
						this.inputChatWhisper.onSubmit = this.onSubmitWhisperChat;
						break;
					case "inputChatWhisperName":
						this.inputChatWhisperName = it;
						this.inputChatWhisperName.defaultText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A867);
						this.inputChatWhisperName.onSubmit = this.onSubmitWhisperName;
						break;
				}
			}

			// タブ
			this.goNewWhisper = chatTab.FindChild("newWhisper").gameObject;

			// These flags let the tab loop stop as soon as all four tab names have been seen.
			bool alreadyWordl = false;
			bool alreadyTown = false;
			bool alreadyParty = false;
			bool alreadyWhisper = false;
			foreach (var it in chatTab.GetComponentsInChildren<UICheckboxAdvanced>())
			{
				switch (it.name)
				{
					case "tab_01":
						alreadyWordl = true;
						// A tab click switches the bar's chat mode, which decides the send path in
						// onSubmitChat and whether onSubmitWhisperChat sends anything.
						UIEventListener.Get(it.gameObject).onClick = (go) =>
						{
							// モードの変更
							this.mBarCreator.mChatMode = BarCreator.E_ChatMode.WorldChat;
						};
						break;
					case "tab_02":
						alreadyTown = true;
						UIEventListener.Get(it.gameObject).onClick = (go) =>
						{
							// モードの変更
							this.mBarCreator.mChatMode = BarCreator.E_ChatMode.TownChat;
						};
						break;
					case "tab_03":
						alreadyParty = true;
						UIEventListener.Get(it.gameObject).onClick = (go) =>
						{
							// モードの変更
							this.mBarCreator.mChatMode = BarCreator.E_ChatMode.PartyChat;
						};
						break;
					case "tab_04":
						alreadyWhisper = true;
						UIEventListener.Get(it.gameObject).onClick = (go) =>
						{
							// モードの変更
							this.mBarCreator.mChatMode = BarCreator.E_ChatMode.WhisperChat;
						};
						break;
				}

				if (alreadyWordl && alreadyTown && alreadyParty && alreadyWhisper)
					break;
			}
		}

		// 開閉アニメの再生
		public override void ShowWindow(bool show)
		{
			// All clips are stopped before the chosen one plays; the panel object stays active
			// either way, so hiding relies on the close clip alone.
			ani.Stop();
			ani.Play(show ? "Party Base Open" : "Party Base Close");

			base.ShowWindow(show);
		}

		// ==========================================================
		// implements WindowObject
		// ==========================================================

		public override void UpdateData()
		{
		}
		public override void Destroy()
		{
		}
	}
}

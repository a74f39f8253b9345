/*
 * Drives the main chat window. The constructor wires the NGUI child widgets and subscribes to
 * chat, town, dungeon and save-data events. Incoming messages are routed into per-mode history
 * lists capped at 40 entries, and the selected mode's list is drawn into a pool of reused chat-bar
 * prefabs. Typed text goes to a different manager depending on the mode and is echoed back
 * locally. The mode, the latest line and the new-whisper marker are kept in step with the
 * ChatUIManager's chat bar window, and Destroy removes every handler the constructor added.
 */
using UnityEngine;
using static Constants;
using System.Collections;
using System.Collections.Generic;
using Multi;
using Multi.Object;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
/// <summary>
/// 井#井(채팅의 메인 창)
/// </summary>
namespace Window
{
	public class ChatBaseWindow : WindowObject
	{
		/// <summary>
		/// Declaration order matters: ChangeChatMode steps through these values with ++ and treats
		/// WhisperChat as the last one before wrapping to WorldChat.
		/// </summary>
		public enum E_ChatMode
		{
			WorldChat,
			TownChat,
			PartyChat,
			GuildChat,
			WhisperChat,
		}

		private const string chatBarPath		= "Public/UI/Chat/chatBar";

		private const string aniOpen			= "Chat Base Open";
		private const string aniClose			= "Chat Base Close";

		/// <summary>
		/// addChatData removes the oldest entry once a list holds this many, so each mode's history
		/// stays at 40 or fewer.
		/// </summary>
		private const int maxChatCount 			= 40;	// 최대 채팅 기록 수

		private GameObject	goNewWhisper;

		private Animation	ani;	
		private Animation	inputChatAni;
		private Animation	inputTownAni;
		
		private ButtonAdvancedHelper	btnChangeTown;
		private ButtonAdvancedHelper	btnChatExit;
		private ButtonAdvancedHelper	btnFriendList;
		private ButtonAdvancedHelper	btnGuildMemberList;

		private UICheckboxAdvanced		checkBoxChatWorld;
		private UICheckboxAdvanced		checkBoxChatTown;
		private UICheckboxAdvanced		checkBoxChatParty;
		private UICheckboxAdvanced		checkBoxChatGuild;
		private UICheckboxAdvanced		checkBoxChatWhisper;
		
		private UIDisableImageButton	btnChatParty;
		private UIDisableImageButton	btnChatGuild;

		private UILabel					labelChannelName;
		private UILabel					labelTownName;
		private UILabel					labelNotice;

		private UITableAdvanced			table;

		private GameObject				ChatBarGo;
		private Transform				tableTF;

		private UIInput					inputChangeTown;
		private UIInput					inputChatNormal;
		private UIInput					inputChatWhisper;
		private UIInput					inputChatWhisperName;

		private UIDraggablePanel		chatListDraggablePanel;

		/// <summary>
		/// Pool of row widgets reused by index in UpdateData. It only grows; rows beyond the
		/// current mode's message count are deactivated, not destroyed.
		/// </summary>
		private List<ChatBarInfo>							chatBarInfoList		= new List<ChatBarInfo>();
		/// <summary>
		/// One history list per mode, all five added in the constructor; every lookup indexes by
		/// mode and relies on each key being present.
		/// </summary>
		private Dictionary<E_ChatMode, List<ChattingManager.ChatData>>	chatDataListDic		= new Dictionary<E_ChatMode, List<ChattingManager.ChatData>>(2);
	
		/// <summary>
		/// Makes the first ShowWindow call skip the chat-bar toggle, the animation and the server
		/// enter-type notice, and only reach base.ShowWindow.
		/// </summary>
		private bool		isFirst			= true;

		/// <summary>
		/// Starts at WhisperChat so that the constructor's SetChatMode(WorldChat) is not dropped by
		/// SetChatMode's early return for an unchanged mode.
		/// </summary>
		private E_ChatMode	chatMode		= E_ChatMode.WhisperChat;

		/// <summary>
		/// Set by SetWhisper and cleared to null when a name is typed by hand; onSubmitChat sends 0
		/// when it is null.
		/// </summary>
		private int?		cid;		
		private string		whisperName		= string.Empty;

		private PlayerMulti	myPlayerMulti;

		private int			channel;
		private string		townName;

		/// <summary>
		/// Groups the tab labels by localization key so OnLocalize can give every label that shares
		/// a key the same text.
		/// </summary>
		private Dictionary<E_LocalizeKey, List<UILabel>>			labelDic;

		public ChatBaseWindow (GameObject uiChatBase)
		{
			ani			= uiChatBase.GetComponent<Animation>();

			Transform	baseTF	= uiChatBase.transform;

			// All further lookups are relative to the "base" child, not the root passed in.
			baseTF = baseTF.FindChild("base");
			
			btnChangeTown	= new ButtonAdvancedHelper (baseTF.FindChild("btnChangeTown").gameObject);
			btnChangeTown.onClick = onClickedChangeTown;

			// This variable is reused later for the channel-name anchor, after the three
			// scroll-bar buttons have been wired.
			Transform	aniTF	= baseTF.FindChild("scrollBarAnchor").FindChild("ani");

			btnChatExit			= new ButtonAdvancedHelper (aniTF.FindChild("btnExit").gameObject);
			btnChatExit.onClick = onClickedChatExit;

			btnFriendList		= new ButtonAdvancedHelper (aniTF.FindChild("btnFriendList").gameObject);
			btnFriendList.onClick = onClickedFriendList;

			btnGuildMemberList	= new ButtonAdvancedHelper (aniTF.FindChild("btnGuildMemberList").gameObject);
			btnGuildMemberList.onClick = onClickedBtnGuildMemberList;

			Transform	tabTF	= baseTF.FindChild("tab");

			goNewWhisper = tabTF.FindChild("newWhisper").gameObject;

			labelDic = new Dictionary<E_LocalizeKey, List<UILabel>>(5);
			
			// Every tab has one checked label and four normal labels. Each key collects one label
			// per tab, five in total, so a tab's own name appears on its checked label and on the
			// normal labels of the other tabs.
			labelDic.Add(E_LocalizeKey.A861, new List<UILabel>());
			labelDic.Add(E_LocalizeKey.A862, new List<UILabel>());
			labelDic.Add(E_LocalizeKey.A863, new List<UILabel>());
			labelDic.Add(E_LocalizeKey.A896, new List<UILabel>());
			labelDic.Add(E_LocalizeKey.A1190, new List<UILabel>());

			Transform worldTF		= tabTF.FindChild("tab_01");
			
			checkBoxChatWorld = worldTF.GetComponent<UICheckboxAdvanced>();
			
			UIEventListener.Get(checkBoxChatWorld.gameObject).onClick = onClickedChatWorld;
			
			labelDic[E_LocalizeKey.A861].Add(worldTF.FindChild("checked").FindChild("labelChecked").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A862].Add(worldTF.FindChild("normal").FindChild("labelNormal_01").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A896].Add(worldTF.FindChild("normal").FindChild("labelNormal_02").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A1190].Add(worldTF.FindChild("normal").FindChild("labelNormal_03").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A863].Add(worldTF.FindChild("normal").FindChild("labelNormal_04").GetComponent<UILabel>());

			Transform townTF		= tabTF.FindChild("tab_02");

			checkBoxChatTown = townTF.GetComponent<UICheckboxAdvanced>();
			UIEventListener.Get(checkBoxChatTown.gameObject).onClick = onClickedChatTown;

			labelDic[E_LocalizeKey.A862].Add(townTF.FindChild("checked").FindChild("labelChecked").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A861].Add(townTF.FindChild("normal").FindChild("labelNormal_01").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A896].Add(townTF.FindChild("normal").FindChild("labelNormal_02").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A1190].Add(townTF.FindChild("normal").FindChild("labelNormal_03").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A863].Add(townTF.FindChild("normal").FindChild("labelNormal_04").GetComponent<UILabel>());
			
			Transform partyTF		= tabTF.FindChild("tab_03");

			// The party tab carries both a disable-image button, used to gate the tab, and a
			// checkbox for selection; the guild tab below has the same pair.
			btnChatParty = partyTF.GetComponent<UIDisableImageButton>();

			checkBoxChatParty = tabTF.FindChild("tab_03").GetComponent<UICheckboxAdvanced>();
			UIEventListener.Get(checkBoxChatParty.gameObject).onClick = onClickedChatParty;

			labelDic[E_LocalizeKey.A896].Add(partyTF.FindChild("checked").FindChild("labelChecked").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A861].Add(partyTF.FindChild("normal").FindChild("labelNormal_01").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A862].Add(partyTF.FindChild("normal").FindChild("labelNormal_02").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A1190].Add(partyTF.FindChild("normal").FindChild("labelNormal_03").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A863].Add(partyTF.FindChild("normal").FindChild("labelNormal_04").GetComponent<UILabel>());
			
			Transform guildTF		= tabTF.FindChild("tab_04");

			btnChatGuild = guildTF.GetComponent<UIDisableImageButton>();

			checkBoxChatGuild = guildTF.GetComponent<UICheckboxAdvanced>();
			UIEventListener.Get(checkBoxChatGuild.gameObject).onClick = onClickedChatGuild;

			labelDic[E_LocalizeKey.A1190].Add(guildTF.FindChild("checked").FindChild("labelChecked").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A861].Add(guildTF.FindChild("normal").FindChild("labelNormal_01").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A862].Add(guildTF.FindChild("normal").FindChild("labelNormal_02").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A896].Add(guildTF.FindChild("normal").FindChild("labelNormal_03").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A863].Add(guildTF.FindChild("normal").FindChild("labelNormal_04").GetComponent<UILabel>());

			Transform whisperTF		= tabTF.FindChild("tab_05");

			checkBoxChatWhisper = whisperTF.GetComponent<UICheckboxAdvanced>();
			UIEventListener.Get(checkBoxChatWhisper.gameObject).onClick = onClickedChatWhisper;

			labelDic[E_LocalizeKey.A863].Add(whisperTF.FindChild("checked").FindChild("labelChecked").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A861].Add(whisperTF.FindChild("normal").FindChild("labelNormal_01").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A862].Add(whisperTF.FindChild("normal").FindChild("labelNormal_02").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A896].Add(whisperTF.FindChild("normal").FindChild("labelNormal_03").GetComponent<UILabel>());
			labelDic[E_LocalizeKey.A1190].Add(whisperTF.FindChild("normal").FindChild("labelNormal_04").GetComponent<UILabel>());
			
			aniTF				= baseTF.FindChild("channelNameAnchor").FindChild("ani");

			labelChannelName	= aniTF.FindChild("labelChannelName").GetComponent<UILabel>();
			labelTownName		= aniTF.FindChild("labelTownName").GetComponent<UILabel>();

			Transform chatListTF = baseTF.FindChild("chatList");

			chatListDraggablePanel = chatListTF.GetComponent<UIDraggablePanel>();

			table				= chatListTF.FindChild("list").GetComponent<UITableAdvanced>();
			tableTF				= table.transform;

			inputChangeTown		= baseTF.FindChild("inputChangeTown").GetComponent<UIInput>();
			inputChangeTown.onSubmit = onSubmitChannel;
			inputTownAni		= inputChangeTown.GetComponent<Animation>();

			Transform inputTF	= baseTF.FindChild("inputChat");

			inputChatAni		= inputTF.GetComponent<Animation>();

			inputChatNormal		= inputTF.FindChild("chatNormal").FindChild("inputChatNormal").GetComponent<UIInput>();
			inputChatNormal.onSubmit = onSubmitChat;

			inputChatWhisper		= inputTF.FindChild("chatWhisper").FindChild("inputChatWhisper").GetComponent<UIInput>();
			inputChatWhisper.onSubmit = onSubmitChat;

			inputChatWhisperName	= inputTF.FindChild("chatWhisper").FindChild("inputChatWhisperName").GetComponent<UIInput>();
			inputChatWhisperName.onSubmit = onSubmitWhisperName;
			
			labelNotice			= baseTF.FindChild("labelNotice").GetComponent<UILabel>();
			
			// The chat-bar prefab is loaded once here and cloned by UpdateData for each new row.
			ChatBarGo			= Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(chatBarPath);

			chatDataListDic.Add(E_ChatMode.WorldChat	, new List<ChattingManager.ChatData>());
			chatDataListDic.Add(E_ChatMode.TownChat		, new List<ChattingManager.ChatData>());
			chatDataListDic.Add(E_ChatMode.WhisperChat	, new List<ChattingManager.ChatData>());
			chatDataListDic.Add(E_ChatMode.PartyChat	, new List<ChattingManager.ChatData>());
			chatDataListDic.Add(E_ChatMode.GuildChat	, new List<ChattingManager.ChatData>());

			// Empty notice and town name plus channel 1 give the labels a defined state before any
			// server event arrives.
			SetNotice(string.Empty);
			SetTownName(string.Empty);

			onChannelChange(1);

			// Selecting WorldChat here syncs the chat bar window and renders the empty list, so
			// ChatUIManager and its chat bar window must already exist.
			SetChatMode(E_ChatMode.WorldChat);

			SetNewWhisper(false);
			
			// The town input starts in the "disappear" state; the first press of the change-town
			// button therefore switches it to the appear clip.
			inputTownAni.clip	= inputTownAni["Chat Change Channel Disappear"].clip;

			// Party and guild tabs stay disabled until onDGStateChange or onChangeGuildID turn
			// them on.
			btnChatParty.isEnabled = false;
			btnChatGuild.isEnabled = false;

			NonCreateSingleton<ChattingManager>.Instance.OnChannelMessage += onChannelMessage;
			NonCreateSingleton<ChattingManager>.Instance.OnChannelNotice += onChannelNotice;
			NonCreateSingleton<ChattingManager>.Instance.OnChannelChatChange += onChannelChange;

			NonCreateSingleton<MultiTownManager>.Instance.OnJoinChannelRoomEvent += onJoinChannelRoom;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDGStateChange += onDGStateChange;

			SaveDataManager.Instance.OnChangeGuildID += onChangeGuildID;
		}

		public E_ChatMode ChatMode { get { return chatMode; } }

		public override void ShowWindow(bool show)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else 
			{
				// The chat bar and this window are shown alternately: opening this one hides the
				// bar, and closing it shows the bar again.
				UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.ShowWindow(!show);
				
				if (show) 
				{
					// Opening the full window clears the new-whisper marker, scrolls to the newest
					// line and tells the town server the character is in chat; closing reports the
					// town enter type instead.
					UIManagerBase<ChatUIManager>.Instance.SetNewWhisper(false);

					ani.Play(aniOpen);

					AutoScroll (true);

					NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_CHATTING);
				}
				else 
				{
					ani.Play (aniClose);

					NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
				}
			}

			base.ShowWindow (show);
		}

		/// <summary>
		/// Redraws the selected mode's history by reusing pooled rows by index and instantiating
		/// only when the pool is too short. For example, with 12 pooled rows and 5 messages, rows
		/// 0–4 are filled and rows 5–11 are hidden.
		/// </summary>
		public override void UpdateData()
		{
			bool myChatIs = false;

			for (int i = 0; i < chatDataListDic[chatMode].Count; i++)
			{
				ChatBarInfo barInfo;

				if (chatBarInfoList.Count <= i)
				{
					// New rows are parented under the table with unit scale and zero position;
					// table.Reposition later lays them out.
					GameObject go = GameObject.Instantiate(ChatBarGo) as GameObject;
					go.transform.parent = tableTF;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;

					barInfo = go.GetComponent<ChatBarInfo>();

					chatBarInfoList.Add(barInfo);
				}
				else 
				{
					barInfo = chatBarInfoList[i];
					barInfo.SetActive(true);
				}

				barInfo.SetChatData(chatDataListDic[chatMode][i]);
				// A four-digit zero-padded name keeps alphabetical order equal to index order,
				// e.g. 9 becomes "0009" and sorts before "0010".
				barInfo.name = i.ToString("0000");

				if (SaveDataManager.Instance.m_PlayerData != null)
				{
					// This is overwritten on every pass, so after the loop it reflects only the
					// last, newest message. If player data is missing it stays false.
					myChatIs = chatDataListDic[chatMode][i].cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
				}
			}

			for (int i = chatDataListDic[chatMode].Count; i < chatBarInfoList.Count; i++)
			{
				chatBarInfoList[i].SetActive(false);
			}

			table.Reposition();

			// Forces a scroll to the bottom when the newest line is the player's own; otherwise
			// waitChatAutoScroll may keep the user's scroll position.
			AutoScroll(myChatIs);

			UpdateButton ();
		}

		/// <summary>
		/// Removes the handlers added in the constructor. Each removal is skipped when its manager
		/// instance is null.
		/// </summary>
		public override void Destroy()
		{
			if(NonCreateSingleton<ChattingManager>.Instance != null)
			{
				NonCreateSingleton<ChattingManager>.Instance.OnChannelMessage -= onChannelMessage;
				NonCreateSingleton<ChattingManager>.Instance.OnChannelNotice -= onChannelNotice;
				NonCreateSingleton<ChattingManager>.Instance.OnChannelChatChange -= onChannelChange;
			}
			if(NonCreateSingleton<MultiTownManager>.Instance != null)
			{
				NonCreateSingleton<MultiTownManager>.Instance.OnJoinChannelRoomEvent -= onJoinChannelRoom;
			}
			if(NonCreateSingleton<MultiDungeonManager>.Instance != null)
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.OnDGStateChange -= onDGStateChange;
			}

			if(SaveDataManager.Instance != null)
			{
				SaveDataManager.Instance.OnChangeGuildID -= onChangeGuildID;
			}
		}

		#region SET

		public void SetTownName(string townName)
		{
			this.townName = townName;
			updateTownNameLabel();
		}

		public void SetNotice(string notice)
		{
			labelNotice.text = notice;
		}

		public void AutoScroll(bool isMy)
		{
			// The scroll coroutine is started on the ChatUIManager instance, so it runs under that
			// object.
			UIManagerBase<ChatUIManager>.Instance.StartCoroutine(waitChatAutoScroll(isMy));
		}

		/// <summary>
		/// 채팅 모드 변경
		/// </summary>
		public void ChangeChatMode()
		{
			E_ChatMode mode = chatMode;

			mode++;

			if (mode > E_ChatMode.WhisperChat)
			{
				mode = E_ChatMode.WorldChat;
			}

			if (mode == E_ChatMode.PartyChat && !btnChatParty.isEnabled)
			{
				mode = mode + 1;
			}

			if (mode == E_ChatMode.GuildChat && !btnChatGuild.isEnabled)
			{
				mode = mode + 1;
			}

			SetChatMode(mode);
		}

		public void SetChatMode(E_ChatMode chatMode)
		{
			// Re-selecting the current mode does nothing, so the checkbox, chat bar and list are
			// left untouched.
			if (chatMode == this.chatMode)	
				return;

			// Requested before the redraw; the coroutine waits two frames, so the scroll applies
			// after UpdateData below has repositioned the rows.
			AutoScroll(true);

			this.chatMode = chatMode;

			// Whisper mode swaps in the input with a name field. Leaving whisper restores the
			// normal input, and moving between two non-whisper modes leaves the input animation
			// alone.
			if (chatMode == E_ChatMode.WhisperChat)
			{
				inputChatAni.clip = inputChatAni["Chat Input Whisper"].clip;
				inputChatAni.Play();
			}
			else if (inputChatAni.clip.name == "Chat Input Whisper")
			{
				inputChatAni.clip = inputChatAni["Chat Input Normal"].clip;
				inputChatAni.Play();
			}

			switch (chatMode)
			{
				case E_ChatMode.WorldChat:
					checkBoxChatWorld.isChecked = true;
					break;
				case E_ChatMode.TownChat:
					checkBoxChatTown.isChecked = true;
					break;
				case E_ChatMode.PartyChat:
					checkBoxChatParty.isChecked = true;
					break;
				case E_ChatMode.GuildChat:
					checkBoxChatGuild.isChecked = true;
					break;
				case E_ChatMode.WhisperChat:
					checkBoxChatWhisper.isChecked = true;
					UIManagerBase<ChatUIManager>.Instance.SetNewWhisper(false);
					break;
			}

			UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.SetChatMode(chatMode);

			// The chat bar shows the newest line of the newly selected mode, or blanks when that
			// history is empty.
			List<ChattingManager.ChatData>	datas = chatDataListDic[chatMode];

			if (datas.Count > 0)
			{
				ChattingManager.ChatData	data = datas[datas.Count - 1];

				UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.SetChat(data.title, data.message);
			}
			else
			{
				UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.SetChat(string.Empty, string.Empty);
			}
			
			UpdateData();
		}

		public void SetWhisper(int cid , string name)
		{
			// The mode is set first so the window opens on the whisper tab; the target name and
			// cid are assigned after any ShowWindow call.
			SetChatMode(E_ChatMode.WhisperChat);

			if (!IsShow)
			{
				ShowWindow(true);
			}

			whisperName			= name;
			inputChatWhisperName.text	= whisperName;
			this.cid				= cid;
		}

		/// <summary>
		/// The guild member list button is enabled only when the saved character has a non-zero
		/// GuildID; without save data it stays disabled.
		/// </summary>
		public void UpdateButton()
		{
			bool		isGuild = false;

			if (SaveDataManager.Instance != null && 
				SaveDataManager.Instance.m_PlayerData != null)
			{
				isGuild = (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID != 0);
			}

			btnGuildMemberList.SetButtonEnable (isGuild);
		}

		public void SetNewWhisper(bool isNew)
		{
			goNewWhisper.SetActive(isNew);
		}

		#endregion

		#region ButtonEvent

		void onClickedChatWorld(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

			SetChatMode(E_ChatMode.WorldChat);
		}

		void onClickedChatTown(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

			SetChatMode(E_ChatMode.TownChat);
		}

		void onClickedChatParty(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

			SetChatMode(E_ChatMode.PartyChat);
		}

		void onClickedChatGuild(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

			SetChatMode(E_ChatMode.GuildChat);
		}

		void onClickedChatWhisper(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

			SetChatMode(E_ChatMode.WhisperChat);
		}

		void onClickedChatExit(GameObject go)
		{
			// Ignored while hidden, so no close sound or hide runs twice.
			if (IsShow) 
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Close)");

				ShowWindow (false);
			}
		}

		void onClickedFriendList(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

			UIManagerBase<ChatUIManager>.Instance.m_ChatPopupFriendListWindow.mFriendListMode = ChatPopupFriendListWindow.E_FriendListMode.Friend;
			UIManagerBase<ChatUIManager>.Instance.m_ChatPopupFriendListWindow.ShowWindow(true);
		}

		void onClickedBtnGuildMemberList(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

			UIManagerBase<ChatUIManager>.Instance.m_ChatPopupFriendListWindow.mFriendListMode = ChatPopupFriendListWindow.E_FriendListMode.Guild;
			UIManagerBase<ChatUIManager>.Instance.m_ChatPopupFriendListWindow.ShowWindow(true); 
		}

		void onClickedChangeTown(GameObject go)
		{
			// The current clip name is the only record of whether the town input is open; each
			// press flips it, and opening also clears the old text.
			if (inputTownAni.clip.name == "Chat Change Channel Disappear")
			{
				inputTownAni.clip = inputTownAni["Chat Change Channel"].clip;
				inputChangeTown.text = string.Empty;
			}
			else
			{
				inputTownAni.clip = inputTownAni["Chat Change Channel Disappear"].clip;
			}

			SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

			inputTownAni.Play();
		}
		
		#endregion

		#region Submit

		void onSubmitChannel (string inputString)
		{
			// All spaces are stripped before validation, e.g. "my town" becomes "mytown".
			inputString = inputString.Replace(" ", string.Empty);

			// A filtered name shows a message and returns early, leaving the town input open.
			// Every other outcome falls through to the toggle at the end, which closes it.
			if (NonCreateSingleton<ChattingManager>.Instance.IsContainFilter(inputString))
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A870), string.Empty, null);
				return;
			}

			if (!string.IsNullOrEmpty(inputString))
			{
				// An existing town room name is rejected with a message formatted with that name;
				// only new names are sent as a change-channel request.
				if (!NonCreateSingleton<MultiTownManager>.Instance.isTownRoomForName(inputString))
				{
					NonCreateSingleton<NetworkManager>.Instance.ConnectChangeChannelRoomName(inputString);
				}
				else
				{
					GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A871), inputString), string.Empty, null);
				}
			}
			else
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A872), string.Empty, null);
			}

			onClickedChangeTown(null);
		}

		void onSubmitWhisperName (string inputString)
		{
			// A hand-typed name drops any cid from SetWhisper, so the whisper is addressed by name
			// with cid 0.
			whisperName						= inputString.Replace(" ", string.Empty);
			inputChatWhisperName.text	= whisperName;
			cid								= null;
		}

		/// <summary>
		/// Empty input is ignored. Otherwise filtered words are replaced with "♥" before sending,
		/// so the server and the local echo both receive the filtered text.
		/// </summary>
		void onSubmitChat (string inputString)
		{
			if (!string.IsNullOrEmpty(inputString))
			{
				inputString = NonCreateSingleton<ChattingManager>.Instance.ReplaceFilterChat(inputString, "♥");	// 금칙어 교체

				ChattingManager.eChatVariety chatVariety = ChattingManager.eChatVariety.World;

				switch (chatMode)
				{
					case E_ChatMode.WorldChat:
						NonCreateSingleton<ChattingManager>.Instance.SendChatMessage(inputString);

						inputChatNormal.text = string.Empty;

						chatVariety = ChattingManager.eChatVariety.World;
						break;
					case E_ChatMode.TownChat:
						NonCreateSingleton<MultiTownManager>.Instance.SendChannelChatMessage(inputString);

						inputChatNormal.text = string.Empty;

						chatVariety = ChattingManager.eChatVariety.Town;
						break;
					case E_ChatMode.PartyChat:
						NonCreateSingleton<MultiDungeonManager>.Instance.SendChatMessage(inputString);

						inputChatNormal.text = string.Empty;

						chatVariety = ChattingManager.eChatVariety.Party;
						break;
					case E_ChatMode.GuildChat:

						NonCreateSingleton<ChattingManager>.Instance.SendGuildChatMessagee(inputString);
						
						inputChatNormal.text = string.Empty;

						chatVariety = ChattingManager.eChatVariety.Guild;
						break;
					default:
						// Whisper mode refuses to send without a target name or to the player's
						// own name, returning before the input is cleared.
						if (string.IsNullOrEmpty(whisperName))
						{
							GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A873), string.Empty, null);
							return;
						}
						
						if (whisperName == SaveDataManager.Instance.m_PlayerName)
						{
							GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A874), string.Empty, null);
							return;
						}

						NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(inputString, cid ?? 0, whisperName);

						inputChatWhisper.text = string.Empty;
						break;
				}

				// The sent line is echoed into the local chat via ChattingManager. A whisper is
				// echoed as "To." plus the target, with character id 0. Inside this branch the
				// inner mode test is always true, so the target is the name field text when a cid
				// is set, otherwise whisperName.
				if (chatMode == E_ChatMode.WhisperChat)
				{
					NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ItemLinkChatData(ChattingManager.eChatVariety.Whisper,
						inputString,
						"To." + (chatMode == E_ChatMode.WhisperChat ? (cid.HasValue ? inputChatWhisperName.text : whisperName) : SaveDataManager.Instance.m_PlayerName), 0));
				}
				else
				{
					// Non-whisper modes echo under the player's own name and CharacterID, with the
					// variety picked in the switch above, so UpdateData can recognise the line as
					// the player's own.
					NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ItemLinkChatData(chatVariety,
						inputString,
						SaveDataManager.Instance.m_PlayerName,
						SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID));
				}
			}
		}

		#endregion

		IEnumerator waitChatAutoScroll (bool isMy)
		{
			// Stops without scrolling when the user has scrolled up (value under 0.95), the
			// scrollbar is visible (alpha not 0) and the line is not the player's own. For
			// example, value 0.5, alpha 1 and isMy false leaves the view alone; isMy true scrolls
			// anyway.
			if (chatListDraggablePanel.verticalScrollBar.scrollValue < 0.95f && 
				chatListDraggablePanel.verticalScrollBar.alpha != 0 &&
				!isMy)
			{
				yield break;
			}

			// Two end-of-frame waits come before snapping the vertical drag amount to 1, the
			// bottom, so it applies after the table has been repositioned.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			chatListDraggablePanel.SetDragAmount(0, 1, false);
		}

		/// <summary>
		/// Fans each message out to the mode lists that should show it, then redraws once. Most
		/// categories go to their own tab and to World; Notice, GM and ItemGetUpgrade go to all
		/// five.
		/// </summary>
		void onChannelMessage (ChattingManager.ChatData data)
		{
			switch (data.eChatVar)
			{
				case ChattingManager.eChatVariety.Friend:
				case ChattingManager.eChatVariety.Event:
				case ChattingManager.eChatVariety.WorldSystem:
				default: // 월드 채팅
					addChatData(E_ChatMode.WorldChat, data);
					break;
				case ChattingManager.eChatVariety.Notice:
				case ChattingManager.eChatVariety.GM:
				case ChattingManager.eChatVariety.ItemGetUpgrade:
					addChatData(E_ChatMode.WorldChat, data);
					addChatData(E_ChatMode.TownChat, data);
					addChatData(E_ChatMode.WhisperChat, data);
					addChatData(E_ChatMode.PartyChat, data);
					addChatData(E_ChatMode.GuildChat, data);

					// Notice and GM lines pop up the chat bar when neither chat window is visible;
					// item upgrade lines never do.
					if (data.eChatVar != ChattingManager.eChatVariety.ItemGetUpgrade &&
						!UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.IsShow && !IsShow)
					{
						UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.ShowWindow(true);
					}
					break;
				case ChattingManager.eChatVariety.TownSystem:
				case ChattingManager.eChatVariety.Town: // 마을 채팅
					addChatData(E_ChatMode.TownChat, data);
					addChatData(E_ChatMode.WorldChat, data);
					break;
				case ChattingManager.eChatVariety.WhisperSystem:
				case ChattingManager.eChatVariety.Whisper: // 귓속말
					addChatData(E_ChatMode.WhisperChat, data);
					addChatData(E_ChatMode.WorldChat, data);
					break;
				case ChattingManager.eChatVariety.PartySystem:
				case ChattingManager.eChatVariety.Party: // 파퇴 채팅
					addChatData(E_ChatMode.PartyChat, data);
					addChatData(E_ChatMode.WorldChat, data);
					break;
				case ChattingManager.eChatVariety.GuildSystem:
				case ChattingManager.eChatVariety.Guild: // 길드 채팅
					addChatData(E_ChatMode.GuildChat, data);
					addChatData(E_ChatMode.WorldChat, data);
					break;
				case ChattingManager.eChatVariety.MultiDungeonJoin: // 멀티 입장
					addChatData(E_ChatMode.WorldChat, data);
					addChatData(E_ChatMode.TownChat, data);
					break;
			}

			UpdateData();
		}

		/// <summary>
		/// Appends to one mode's history, dropping the oldest entry at the cap. For example, a
		/// 40-entry list loses index 0 and ends with 40 again.
		/// </summary>
		void addChatData (E_ChatMode mode, ChattingManager.ChatData data)
		{
			if (chatDataListDic[mode].Count >= maxChatCount)
			{
				chatDataListDic[mode].RemoveAt(0);
			}

			chatDataListDic[mode].Add(data);
				
			// The chat bar only previews lines for the mode it currently shows.
			if (mode == this.chatMode && UIManagerBase<ChatUIManager>.Instance != null)
			{
				UIManagerBase<ChatUIManager>.Instance.m_ChatBarWindow.SetChat(data.title, data.message);
			}

			// Only real incoming whispers, not WhisperSystem lines, set the new-whisper marker,
			// and only while the whisper tab is not on screen.
			if (mode == E_ChatMode.WhisperChat &&
				data.eChatVar == ChattingManager.eChatVariety.Whisper &&
				(this.chatMode != E_ChatMode.WhisperChat || !IsShow) &&
				UIManagerBase<ChatUIManager>.Instance != null)
			{
				UIManagerBase<ChatUIManager>.Instance.SetNewWhisper(true);
			}

			// Town lines while in a town level, and party lines for the party list, also appear as
			// a speech bubble above the speaker. The character is looked up in the dungeon manager
			// while a dungeon is playing, otherwise in the town manager.
			if ((data.eChatVar == ChattingManager.eChatVariety.Town && LoadingManager.LevelIsTown) || 
				(mode == E_ChatMode.PartyChat && data.eChatVar == ChattingManager.eChatVariety.Party))
			{									
				MultiCharacter chara;
				if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
				{
					chara = NonCreateSingleton<MultiDungeonManager>.Instance.GetMultiCharacterData(data.cid);
				}
				else
				{
					chara = NonCreateSingleton<MultiTownManager>.Instance.GetMultiCharacterData(data.cid);
				}
				
				if (chara != null)
				{
					if (chara.mMulti != null)
					{
						chara.mMulti.SetChatBox(data.message);
					}
				}
				else if (SaveDataManager.Instance.m_PlayerData != null && data.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
				{
					if (myPlayerMulti == null)
					{
						myPlayerMulti = GameObject.FindWithTag("Player").GetComponent<PlayerMulti>();
					}

					myPlayerMulti.SetChatBox(data.message);
				}
			}
		}

		/// <summary>
		/// Only the message text is used; sequence, sender, colour and time are ignored.
		/// </summary>
		void onChannelNotice (int seq, string who, int color, string message, long ltime)
		{
			SetNotice(message);
		}

		void onChannelChange(int channel)
		{
			this.channel = channel;
			updateChannelLabel();
		}

		void onJoinChannelRoom()
		{
			SetTownName(NonCreateSingleton<MultiTownManager>.Instance.ChannelName);
		}

		/// <summary>
		/// Leaving a dungeon disables the party tab and moves off it if it was selected. Entering
		/// an event or mission dungeon enables it, empties its history and selects it.
		/// </summary>
		void onDGStateChange (MultiDungeonManager.DungeonState dgState, MultiDungeonManager.DungeonType dgType)
		{
			if (dgState != MultiDungeonManager.DungeonState.DungeonPlaying)
			{
				if (chatMode == E_ChatMode.PartyChat)
				{
					SetChatMode(E_ChatMode.WorldChat);
				}

				btnChatParty.isEnabled = false;
			}
			else if (dgType == MultiDungeonManager.DungeonType.Event || 
				dgType == MultiDungeonManager.DungeonType.Mission)
			{
				btnChatParty.isEnabled = true;

				// The old party history is cleared before selecting the tab, so the new dungeon's
				// party chat starts empty.
				chatDataListDic[E_ChatMode.PartyChat].Clear();

				SetChatMode(E_ChatMode.PartyChat);
			}
		}

		void onChangeGuildID (int guildID)
		{
			// A guild ID of 0 means no guild: the guild tab is disabled, and the view leaves it
			// first if it was selected.
			if (guildID == 0)
			{
				if (chatMode == E_ChatMode.GuildChat)
				{
					SetChatMode (E_ChatMode.WorldChat);
				}

				btnChatGuild.isEnabled = false;
			}
			else
			{
				btnChatGuild.isEnabled = true;
			}
		}

		/// <summary>
		/// Reapplies every localized string. Writing text as well as defaultText resets the four
		/// inputs, discarding anything typed.
		/// </summary>
		public override void OnLocalize()
		{
			btnChangeTown.ButtonText = NGUILocalization.instance.Get(E_LocalizeKey.A864);

			inputChangeTown.text		= inputChangeTown.defaultText = NGUILocalization.instance.Get(E_LocalizeKey.A865);
			
			inputChatNormal.text = inputChatNormal.defaultText = NGUILocalization.instance.Get(E_LocalizeKey.A866);

			inputChatWhisper.text = inputChatWhisper.defaultText = NGUILocalization.instance.Get(E_LocalizeKey.A866);

			inputChatWhisperName.text = inputChatWhisperName.defaultText	= NGUILocalization.instance.Get(E_LocalizeKey.A867);

			btnFriendList.ButtonText = NGUILocalization.instance.Get(E_LocalizeKey.A869);

			btnGuildMemberList.ButtonText = Constants.Localize.GetText(E_LocalizeKey.A1191);

			// Gives every label grouped under a key that key's text.
			foreach (var KV in labelDic)
			{
				for (int i = 0; i < KV.Value.Count; i++)
				{
					KV.Value[i].text = LanguageUtil.ToText(KV.Key);
				}
			}

			// The channel and town labels include localized text, so they are rebuilt after a
			// language change.
			updateChannelLabel();

			updateTownNameLabel();
		}

		void updateChannelLabel()
		{
			// The localized format receives the channel number, e.g. channel 1 after construction.
			labelChannelName.text = string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A808), channel);
		}

		void updateTownNameLabel()
		{
			// An empty town name gives an empty label. Otherwise the name, a newline and localized
			// text are wrapped in parentheses inside an NGUI colour tag closed by [-].
			labelTownName.text = string.IsNullOrEmpty(townName) ?
				string.Empty :
				"([F07700]" + townName + "\n" + NGUILocalization.instance.Get(E_LocalizeKey.A862) + "[-])";
		}
	}
}

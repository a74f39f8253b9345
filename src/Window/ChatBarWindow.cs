/*
 * Drives a collapsible chat bar that shows the latest message, the current chat mode and a
 * new-whisper marker. The constructor finds buttons, labels and five mode indicator objects by
 * child name, wires the click handlers, and starts with empty text and the marker hidden. The
 * open/close button toggles the bar by playing an open or close clip before calling the base
 * ShowWindow. The chat-open and mode-change buttons pass control to the chat base window held by
 * ChatUIManager. Outside code updates the bar through SetChat, SetChatMode and SetNewWhisper, and
 * OnLocalize fills the mode labels.
 */
using static Constants;
using UnityEngine;

namespace Window
{
	public class ChatBarWindow : WindowObject
	{
		/// <summary>
		/// Clip names that ShowWindow plays on the Animation component of the object passed to the
		/// constructor.
		/// </summary>
		const string aniOpen = "Chat Bar Open";
		const string aniClose = "Chat Bar Close";

		GameObject goNewWhisper;
		Animation ani;
		Animation changeAni;
		
		ButtonAdvancedHelper btnBarOpenClose;
		ButtonAdvancedHelper btnChatOpen;
		ButtonAdvancedHelper btnModeChange;
		
		UILabel labelContext;
		UILabel labelUserName;
		
		GameObject goModeTown;
		GameObject goModeWhisper;
		GameObject goModeWorld;
		GameObject goModeParty;
		GameObject goModeGuild;

		UILabel labelWorld;
		UILabel labelWhisper;
		UILabel labelTown;
		UILabel labelParty;
		UILabel labelGuild;


		public ChatBarWindow(GameObject uiChatBar)
		{
			ani = uiChatBar.GetComponent<Animation>();

			Transform root = uiChatBar.transform;

			// This button sits under barOpenCloseAnchor, outside chatBar, so it must be found
			// before root is moved down to chatBar.
			btnBarOpenClose = new ButtonAdvancedHelper(root.FindChild("barOpenCloseAnchor").FindChild("btnBarOpenClose").gameObject);
			btnBarOpenClose.onClick = onClickedBarOpenClose;

			// From here on root is chatBar, so btnModeChange, labelContext and labelUserName are
			// looked up relative to it.
			root = root.FindChild("chatBar");
			Transform temp = root.FindChild("btnChatOpen");
			btnChatOpen = new ButtonAdvancedHelper(temp.gameObject);
			btnChatOpen.onClick = onClickedChatOpen;
			btnModeChange = new ButtonAdvancedHelper(root.FindChild("btnModeChange").gameObject);
			btnModeChange.onClick = onClickedModeChange;
			
			// temp walks from the chat-open button to its "root" child, which holds the
			// mode-change animation and the whisper marker, and then to "ani", which holds the
			// five mode objects.
			temp = temp.FindChild("root");
			changeAni = temp.GetComponent<Animation>();
			goNewWhisper = temp.FindChild("newWhisper").gameObject;
			
			temp = temp.FindChild("ani");
			goModeWorld = temp.FindChild("modeWorld").gameObject;
			goModeTown = temp.FindChild("modeTown").gameObject;
			goModeParty = temp.FindChild("modeParty").gameObject;
			goModeWhisper = temp.FindChild("modeWhisper").gameObject;
			goModeGuild = temp.FindChild("modeGuild").gameObject;

			// Each mode label is the first UILabel under its mode object, and OnLocalize writes
			// into it.
			labelWorld = goModeWorld.GetComponentInChildren<UILabel>();
			labelWhisper = goModeWhisper.GetComponentInChildren<UILabel>();
			labelTown = goModeTown.GetComponentInChildren<UILabel>();
			labelParty = goModeParty.GetComponentInChildren<UILabel>();
			labelGuild = goModeGuild.GetComponentInChildren<UILabel>();

			labelContext = root.Find("labelContext").GetComponent<UILabel>();
			labelUserName = root.Find("labelUserName").GetComponent<UILabel>();

			// This must come after every lookup above, because both calls use the cached objects;
			// SetNewWhisper(false) plays no sound.
			SetChat(string.Empty, string.Empty);
			SetNewWhisper(false);
		}

		public override void ShowWindow(bool show)
		{
			if (show)
			{
				ani.Play(aniOpen);
			}
			else
			{
				ani.Play(aniClose);
			}
			
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}
		
		public override void Destroy()
		{
		}

		/// <summary>
		/// Neither value is checked, so passing empty strings clears both labels, as the
		/// constructor does.
		/// </summary>
		public void SetChat(string userName, string context)
		{
			labelUserName.text = userName;
			labelContext.text = context;
		}

		/// <summary>
		/// For each of the five handled modes, only the matching indicator stays active; any other
		/// enum value leaves the indicators unchanged.
		/// </summary>
		public void SetChatMode(ChatBaseWindow.E_ChatMode chatMode)
		{
			switch (chatMode)
			{
				case ChatBaseWindow.E_ChatMode.WorldChat:		goModeWorld.SetActive(true);
																goModeTown.SetActive(false);
																goModeParty.SetActive(false);
																goModeGuild.SetActive(false);
																goModeWhisper.SetActive(false);																
																break;
														
				case ChatBaseWindow.E_ChatMode.TownChat:		goModeWorld.SetActive(false);
																goModeTown.SetActive(true);
																goModeParty.SetActive(false);
																goModeGuild.SetActive(false);
																goModeWhisper.SetActive(false);
																break;

				case ChatBaseWindow.E_ChatMode.PartyChat:		goModeWorld.SetActive(false);
																goModeTown.SetActive(false);
																goModeParty.SetActive(true);
																goModeGuild.SetActive(false);
																goModeWhisper.SetActive(false);
																                                                                break;

				case ChatBaseWindow.E_ChatMode.GuildChat:		goModeWorld.SetActive(false);
                                                                goModeTown.SetActive(false);
                                                                goModeParty.SetActive(false);
                                                                goModeGuild.SetActive(true);
                                                                goModeWhisper.SetActive(false);
																break;
														
				case ChatBaseWindow.E_ChatMode.WhisperChat:		goModeWorld.SetActive(false);
																goModeTown.SetActive(false);
																goModeParty.SetActive(false);
																goModeGuild.SetActive(false);
																goModeWhisper.SetActive(true);																                                                                
																break;
			}
		}
				
		public void SetNewWhisper(bool isNew)
		{
			// The sound plays only when the marker goes from hidden to shown, so repeated calls
			// with true while it is already visible stay silent.
			if (isNew == true && goNewWhisper.activeSelf == false)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/05.message");
			}
			
			goNewWhisper.SetActive(isNew);
		}

		void onClickedBarOpenClose(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(confirm)");	
			// The bar flips against the base IsShow state: when it is shown this plays the close
			// clip, and when it is hidden it plays the open clip.
			ShowWindow(!IsShow);
		}

		void onClickedChatOpen(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Open)");	
			UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.ShowWindow(true);
		}

		void onClickedModeChange(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(PVP)");	
			// PlayMode.StopAll plays the default clip of the mode-change animation and stops any
			// other clip on it.
			changeAni.Play(PlayMode.StopAll);
			// The mode itself is switched by the chat base window; this bar changes its indicators
			// only when SetChatMode is called.
			UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.ChangeChatMode();
		}

		public override void OnLocalize()
		{
			// Each label is overwritten on every call with the text for its fixed localize key.
			labelWorld.text		= _getText(Localize.E_LocalizeKey.A861); 	//월드
			labelWhisper.text	= _getText(Localize.E_LocalizeKey.A863); 	//귓속말
			labelTown.text      = _getText(Localize.E_LocalizeKey.A862);	//마을
			labelParty.text		= _getText(Localize.E_LocalizeKey.A896);		//파티		
			labelGuild.text 	= _getText(Localize.E_LocalizeKey.A1190);	//길드
		}
	}
}

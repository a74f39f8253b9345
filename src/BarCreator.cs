/*
 * Keeps the last twenty chat messages for each chat tab and shows the selected tab's messages as a
 * scrolling list of bar prefabs. Start loads the bar prefab, creates one list per chat mode and
 * subscribes OnChannelMessage to the chat manager, and OnDestroy unsubscribes it. OnChannelMessage
 * sorts each incoming message by its variety into one or more tab lists. It may then set a speech
 * box, raise a notice or fire the new-whisper callback, and finally calls update to rebuild the
 * visible bars from the current tab. Changing mChatMode also calls update, and update always ends
 * by starting autoScroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BarCreator : MonoBehaviour
{
	/// <summary>
	/// Cap on each tab's history, used by addChatData, and also the starting capacity of the bar
	/// pool.
	/// </summary>
	const int maxChatCount = 20;
	
	public System.Action<string, string> onRecieveMessage;
	public System.Action onNewWishiperMessage;
	public System.Action<string> onShowNoticeMessage;

	public bool IsShowMessageBox = false;
	
	GameObject goBar;
	UIDraggablePanel chatListDraggablePanel;
	UITableAdvanced table;
	Transform tf_Table;
	
	E_ChatMode chatMode = E_ChatMode.WorldChat;
	public E_ChatMode mChatMode
	{
		get { return chatMode; }
		set
		{
			// The sound and the rebuild happen only when the tab really changes; assigning the
			// mode that is already current does nothing.
			if(chatMode != value)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
				
				chatMode = value;
				update();
			}
		}
	}
	
	List<ChatBarInfo> chatBarInfoList;
	Dictionary<E_ChatMode, List<ChattingManager.ChatData>> chatDataListDic;
	
	PlayerMulti playerMulti;
	PlayerMulti myPlayerMulti
	{
		get
		{
			// Caches the player's PlayerMulti on first use. While no player object exists it
			// returns null and tries again on the next access.
			if (playerMulti == null)
			{
				GameObject player = CharacterManager.Instance.Player;
				if (player)
				{
					playerMulti = player.GetComponent<PlayerMulti>();
				}
			}
			
			return playerMulti;
		}
	}
	
	readonly string 	PATH_BAR 	= "Public/UI/Chat/chatBar";

	void Awake()
	{
		tf_Table = transform.GetChild(0);
		chatListDraggablePanel = GetComponent<UIDraggablePanel>();
		table = tf_Table.GetComponent<UITableAdvanced>();
	}
	
	void Start()
	{
		goBar = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(PATH_BAR);
		
		chatBarInfoList = new List<ChatBarInfo>(maxChatCount);
		// Every E_ChatMode value gets a list here, so addChatData and update can index
		// chatDataListDic by any mode and find an entry.
		chatDataListDic = new Dictionary<E_ChatMode, List<ChattingManager.ChatData>>(4);
		chatDataListDic.Add(E_ChatMode.WorldChat, new List<ChattingManager.ChatData>());
		chatDataListDic.Add(E_ChatMode.TownChat, new List<ChattingManager.ChatData>());
		chatDataListDic.Add(E_ChatMode.PartyChat, new List<ChattingManager.ChatData>());
		chatDataListDic.Add(E_ChatMode.WhisperChat, new List<ChattingManager.ChatData>());
		
		addEvent();
	}
	
	void OnDestroy()
	{
		removeEvent();
	}
	
	void addEvent()
	{
		if (NonCreateSingleton<ChattingManager>.Instance != null)
		{
			NonCreateSingleton<ChattingManager>.Instance.OnChannelMessage += OnChannelMessage;
		}
	}
	
	void removeEvent()
	{
		if (NonCreateSingleton<ChattingManager>.Instance != null)
		{
			NonCreateSingleton<ChattingManager>.Instance.OnChannelMessage -= OnChannelMessage;
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		// Checks scrolling again after a scene load. autoScroll moves the list only when it is
		// already near the end or shows no scrollbar.
		StartCoroutine("autoScroll");
	}
	
	public void OnChannelMessage(ChattingManager.ChatData data)
	{
		switch (data.eChatVar)
		{
		// Varieties not listed go to the world tab only. Notice, GM and item-upgrade messages are
		// copied into the world, town and whisper lists, but not into party.
		default:
			addChatData(E_ChatMode.WorldChat, data);
			break;
		case ChattingManager.eChatVariety.Notice:
		case ChattingManager.eChatVariety.GM:
		case ChattingManager.eChatVariety.ItemGetUpgrade:
			addChatData(E_ChatMode.WorldChat, data);
			addChatData(E_ChatMode.TownChat, data);
			addChatData(E_ChatMode.WhisperChat, data);
			break;
		case ChattingManager.eChatVariety.TownSystem:
		case ChattingManager.eChatVariety.Town:
			addChatData(E_ChatMode.TownChat, data);
			break;
		case ChattingManager.eChatVariety.WhisperSystem:
		case ChattingManager.eChatVariety.Whisper:
			addChatData(E_ChatMode.WhisperChat, data);
			break;
		}
		
		// This second switch runs after the message is stored and adds side effects by variety;
		// update then runs for every message.
		switch (data.eChatVar)
		{
		case ChattingManager.eChatVariety.Town:
			if (IsShowMessageBox)
			{
				Multi.Object.MultiCharacter utmcd = NonCreateSingleton<MultiTownManager>.Instance.GetMultiCharacterData(data.cid);
				// A town message from the local character goes to the player's own speech box. Any
				// other town message goes to the character found by cid, and is dropped if that
				// character or its PlayerMulti is missing.
				if (data.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
				{
					 if (myPlayerMulti != null)
					 {
						myPlayerMulti.SetChatBox(data.message);
					 }
				}
				else if (utmcd != null && utmcd.mMulti != null)
				{
					utmcd.mMulti.SetChatBox(data.message);
				}
			}
			break;
		case ChattingManager.eChatVariety.Notice:
			if (onShowNoticeMessage != null)
			{
				onShowNoticeMessage(data.message);
			}
			break;
		case ChattingManager.eChatVariety.Whisper:
			// The new-whisper callback fires only when the whisper tab is not the one on screen.
			if (mChatMode != E_ChatMode.WhisperChat)
			{
				if(onNewWishiperMessage != null)
				{
					onNewWishiperMessage();
				}
			}
			break;
		}
		
		update();
	}
	
	void addChatData(E_ChatMode mode, ChattingManager.ChatData data)
	{
		List<ChattingManager.ChatData> list = chatDataListDic[mode];
		
		// Drops the oldest entry before appending, so a full list of 20 stays at 20 and loses its
		// first message.
		if(list.Count >= maxChatCount)
		{
			list.RemoveAt(0);
		}
		
		list.Add(data);
	}
	
	void update()
	{
		List<ChattingManager.ChatData> list = chatDataListDic[chatMode];
		int i;
		// Reuses pooled bars by index and creates new ones only when the list is longer than the
		// pool. For example, a pool of 5 and a list of 8 creates 3 bars, while a pool of 8 and a
		// list of 5 makes the second loop hide the last 3.
		for(i = 0; i < list.Count; i++)
		{
			ChatBarInfo cbi;
			if(i < chatBarInfoList.Count)
			{
				cbi = chatBarInfoList[i];
				cbi.SetActive(true);
			}
			else
			{
				GameObject go = Instantiate(goBar) as GameObject;
				go.layer = LayerMask.NameToLayer("IgnoreAI");
				Transform tf = go.transform;
				tf.parent = tf_Table;
				tf.localScale = Vector3.one;
				tf.localPosition = Vector3.zero;
				cbi = go.GetComponent<ChatBarInfo>();
				chatBarInfoList.Add(cbi);
			}
			
			cbi.SetChatData(list[i]);
			// Zero-padded index names keep string order the same as list order: index 9 becomes
			// 0009, which sorts before 0010.
			cbi.name = i.ToString("0000");
		}

		for(; i < chatBarInfoList.Count; i++)
		{
			chatBarInfoList[i].SetActive(false);
		}
		
		string lastUserName = null;
		string lastMessage = null;
		
		// When the tab is empty, the callback receives null for both the title and the message.
		if(list.Count > 0)
		{
			ChattingManager.ChatData cd = list[list.Count - 1];
			lastUserName = cd.title;
			lastMessage = cd.message;
		}
		
		if(onRecieveMessage != null)
		{
			onRecieveMessage(lastUserName, lastMessage);
		}
		
		table.Reposition();
		
		StartCoroutine("autoScroll");
	}
	
	IEnumerator autoScroll()
	{
		// Leaves the view alone when it has been scrolled away from the end (scroll value under
		// 0.95) and the scrollbar is visible, so a view scrolled back stays where it is.
		if (chatListDraggablePanel.verticalScrollBar.scrollValue < 0.95f &&
			chatListDraggablePanel.verticalScrollBar.alpha != 0)
		{
			yield break;
		}
		
		// The two end-of-frame waits put the scroll after the frame in which update repositioned
		// the table.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		chatListDraggablePanel.SetDragAmount(0,1,false);
	}

	public enum E_ChatMode	: int
	{
		WorldChat = 0,
		TownChat,
		PartyChat,
		WhisperChat,
	}
}

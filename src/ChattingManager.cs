using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Sfs2X.Entities.Data;

using UnityEngine;

/// <summary>
/// The chat: sends the world, whisper and guild messages, receives them with the server's
/// notices and public messages, and hands every line (its own, the town's from MultiTownManager,
/// the party's from MultiDungeonManager) to the chat windows through OnChannelMessage. It also
/// joins the world chat channel once the player is in a town, asks for the character card behind
/// a name in the chat, and filters forbidden words.
///
/// The messages it receives carry, after the result code "0": "1" the sender's character id,
/// "2" the sender's name and "3" the text (as the town room chat does). A notice carries "1" its
/// number, "2" who wrote it, "3" its colour, "4" the text and "5" its time; a public message "1"
/// the text, optionally "2" its kind (PUBLIC_KIND_*) and "3" a name.
/// </summary>
public class ChattingManager : NonCreateSingleton<ChattingManager>
{
	public enum eChatVariety
	{
		World,
		Town,
		Party,
		Whisper,
		Guild,
		Friend,
		Event,
		Notice,
		GM,
		ItemGetUpgrade,
		WorldSystem,
		TownSystem,
		PartySystem,
		WhisperSystem,
		GuildSystem,
		MultiDungeonJoin,
	}

	// The kinds of PUBLIC_MESSAGE (its key "2"); anything else is a notice.
	public const byte PUBLIC_KIND_NOTICE = 0;
	public const byte PUBLIC_KIND_GM = 1;
	public const byte PUBLIC_KIND_ITEM_UPGRADE = 2;
	public const byte PUBLIC_KIND_EVENT = 3;

	/// <summary>An item link inside a chat text: the item's number in braces, shown as its name.</summary>
	public const string ITEM_LINK_FORMAT = "{{item:{0}}}";
	private static readonly Regex itemLinkRegex = new Regex(@"\{item:(\d+)\}");

	private const string FILTER_PATH = "Public/Data/ChatFilter";

	/// <summary>
	/// One chat line: its kind, the text, the name shown in front of it (title, the speaker's name
	/// as it was given), the speaker's name and character id (0 for system lines and own whispers).
	/// </summary>
	public class ChatData
	{
		public eChatVariety eChatVar;
		public string message;
		public string title;
		public string charName;
		public int cid;

		public ChatData(eChatVariety eChatVar, string message, string charName, int cid)
		{
			this.eChatVar = eChatVar;
			this.message = message ?? string.Empty;
			this.charName = charName ?? string.Empty;
			this.title = this.charName;
			this.cid = cid;
		}
	}

	/// <summary>
	/// A chat line with clickable parts: indexList holds where each part starts in the text with
	/// the NGUI colour codes stripped.
	/// </summary>
	public class LinkChatData : ChatData
	{
		public List<int> indexList;

		public LinkChatData(eChatVariety eChatVar, string message, string charName, int cid) : base(eChatVar, message, charName, cid)
		{
		}

		protected static int strippedLength(string text)
		{
			return NGUITools.StripSymbols(text).Length;
		}
	}

	/// <summary>
	/// A chat line whose item links ({item:NUM}) are replaced by the items' names; itemList holds
	/// the items, indexList where their names start. Unknown items are left out of the text.
	/// </summary>
	public class ItemLinkChatData : LinkChatData
	{
		public List<ItemData.Item> itemList;

		public ItemLinkChatData(eChatVariety eChatVar, string message, string charName) : this(eChatVar, message, charName, 0)
		{
		}

		public ItemLinkChatData(eChatVariety eChatVar, string message, string charName, int cid) : base(eChatVar, message, charName, cid)
		{
			if (string.IsNullOrEmpty(this.message) || !itemLinkRegex.IsMatch(this.message))
			{
				return;
			}

			indexList = new List<int>();
			itemList = new List<ItemData.Item>();
			StringBuilder sb = new StringBuilder();
			int last = 0;
			foreach (Match match in itemLinkRegex.Matches(this.message))
			{
				sb.Append(this.message, last, match.Index - last);
				last = match.Index + match.Length;

				ItemData.Item item = null;
				int itemNum;
				if (int.TryParse(match.Groups[1].Value, out itemNum) && ItemDataManager.Instance != null)
				{
					item = ItemDataManager.Instance.GetItem(itemNum);
				}
				if (item == null || string.IsNullOrEmpty(item.Name))
				{
					continue;
				}
				indexList.Add(strippedLength(sb.ToString()));
				itemList.Add(item);
				sb.Append(item.Name);
			}
			sb.Append(this.message, last, this.message.Length - last);
			this.message = sb.ToString();
		}
	}

	/// <summary>
	/// An invitation to a multi dungeon (REQUEST_INVITEROOM_BYCHATTING): the line shows the
	/// dungeon's name as its link. The inviter is found again by account key and character id,
	/// so joining goes through the inviter's town party (MatchType 1) in a party of SomVS.
	/// </summary>
	public class MultiDungeonJoinChatData : LinkChatData
	{
		public const int DEFAULT_PARTY_SIZE = 3;

		public int QuestID;
		public int CharIndex;
		public int Level;
		public int CurHp;
		public int MaxHp;
		public string AccountKey;

		/// <summary>1: join the inviter's town party; 0: the world match queue (MatchQueueKey).</summary>
		public int MatchType;
		public int SomVS;
		public int MatchQueueKey;
		public int TownIndex;

		public int mLimitLevel;
		public string ContentName;
		public int LinkLength;

		public MultiDungeonJoinChatData(eChatVariety eChatVar, int questID, string masterNickname, int charIndex, int cid, int level, int curHp, int maxHp, string userId)
			: base(eChatVar, string.Empty, masterNickname, cid)
		{
			QuestID = questID;
			CharIndex = charIndex;
			Level = level;
			CurHp = curHp;
			MaxHp = maxHp;
			AccountKey = userId ?? string.Empty;
			MatchType = (!string.IsNullOrEmpty(AccountKey) && cid != 0) ? 1 : 0;
			SomVS = DEFAULT_PARTY_SIZE;
			MatchQueueKey = 0;
			TownIndex = 0;

			QuestData quest = QuestDataManager.Instance != null ? QuestDataManager.Instance.GetQuest(questID) : null;
			ContentName = quest != null ? quest.QuestName : questID.ToString();
			mLimitLevel = quest != null ? quest.QuestLimitLevel : 0;

			message = ContentName;
			LinkLength = strippedLength(ContentName);
			indexList = new List<int>();
			indexList.Add(0);
		}
	}

	public delegate void ChannelMessageDelegate(ChatData data);
	public delegate void ChannelNoticeDelegate(int seq, string who, int color, string message, long ltime);
	public delegate void ChannelChatChangeDelegate(int channel);
	public delegate void ChatCharacterInfoDelegate(int fuid, int fcid, string strImgURL, string name, int level, int job, byte leagueGrade, bool isFriend);

	/// <summary>Every chat line, sent or received.</summary>
	public event ChannelMessageDelegate OnChannelMessage;

	/// <summary>A notice for the chat window's notice bar.</summary>
	public event ChannelNoticeDelegate OnChannelNotice;

	/// <summary>The world chat channel joined (its number).</summary>
	public event ChannelChatChangeDelegate OnChannelChatChange;

	/// <summary>The card asked for with SendChatCharacterInfo.</summary>
	public event ChatCharacterInfoDelegate OnChatChatacterInfo;

	private bool isEventAdded = false;
	private bool isJoinChannelChat = false;
	private bool isJoiningChannelChat = false;
	private int channel = 0;

	private List<string> filterList = null;

	/// <summary>The world chat channel's number (0 before it is joined).</summary>
	public int Channel
	{
		get { return channel; }
	}

	public bool IsJoinChannelChat
	{
		get { return isJoinChannelChat; }
	}

	private void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
	}

	private void Start()
	{
		addEvents();
	}

	private void OnDestroy()
	{
		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		if (!isEventAdded || network == null)
		{
			return;
		}
		network.RemoveEvent(Protocol.PUBLIC_MESSAGE);
		network.RemoveEvent(Protocol.REQUEST_CHANNEL_CHAT_MSG);
		network.RemoveEvent(Protocol.REQUEST_CHAT_WHISPER_MSG);
		network.RemoveEvent(Protocol.RESULT_CHAT_WISPER_MSG);
		network.RemoveEvent(Protocol.REQUEST_NOTICE_DATA);
		network.RemoveEvent(Protocol.GUILD_CHAT_MSG);
		network.EventDisConnect -= onDisconnect;
		isEventAdded = false;
	}

	/// <summary>The messages the server sends unasked, registered once with NetworkManager.</summary>
	private void addEvents()
	{
		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		if (isEventAdded || network == null)
		{
			return;
		}
		isEventAdded = true;
		network.AddEvent(Protocol.PUBLIC_MESSAGE, onPublicMessage);
		network.AddEvent(Protocol.REQUEST_CHANNEL_CHAT_MSG, onChannelChatMessage);
		network.AddEvent(Protocol.REQUEST_CHAT_WHISPER_MSG, onWhisperSendResult);
		network.AddEvent(Protocol.RESULT_CHAT_WISPER_MSG, onWhisperMessage);
		network.AddEvent(Protocol.REQUEST_NOTICE_DATA, onNoticeData);
		network.AddEvent(Protocol.GUILD_CHAT_MSG, onGuildChatMessage);
		network.EventDisConnect += onDisconnect;
	}

	#region Send

	/// <summary>A world chat line ("1" the text). The window shows the player's own line itself.</summary>
	public void SendChatMessage(string message)
	{
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		addEvents();
		SFSObject data = SFSObject.NewInstance();
		data.PutUtfString("1", message);
		Protocol.REQUEST_CHANNEL_CHAT_MSG.Send(null, data);
	}

	/// <summary>
	/// A whisper to a character: "1" its id (0 when only the name is known), "2" its name, "3"
	/// the text. A refusal comes back as a whisper system line.
	/// </summary>
	public void SendChatWhisperMessage(string message, int cid, string name)
	{
		if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(name))
		{
			return;
		}
		addEvents();
		SFSObject data = SFSObject.NewInstance();
		data.PutInt("1", cid);
		data.PutUtfString("2", name);
		data.PutUtfString("3", message);
		Protocol.REQUEST_CHAT_WHISPER_MSG.Send(null, data);
	}

	/// <summary>A line to the player's guild ("1" the text).</summary>
	public void SendGuildChatMessagee(string message)
	{
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		addEvents();
		SFSObject data = SFSObject.NewInstance();
		data.PutUtfString("1", message);
		Protocol.GUILD_CHAT_MSG.Send(null, data);
	}

	/// <summary>
	/// Asks for the card of the character of that name; the answer raises OnChatChatacterInfo.
	/// </summary>
	public void SendChatCharacterInfo(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		SFSObject data = SFSObject.NewInstance();
		data.PutUtfString("1", name);
		Protocol.REQUEST_NORMAL_CHAR_INFO.Send(onResponseCharacterInfo, data);
	}

	/// <summary>
	/// Called when a town room has been joined: joins the world chat channel once per connection
	/// (the reply's "1" is the channel number).
	/// </summary>
	public void CheckSendJoinChannelChat()
	{
		addEvents();
		if (isJoinChannelChat || isJoiningChannelChat)
		{
			return;
		}
		isJoiningChannelChat = true;
		Protocol.REQUEST_JOIN_CHANNEL_CHAT.Send(onResponseJoinChannelChat);
	}

	#endregion

	/// <summary>Hands a chat line to the chat windows.</summary>
	public void SetChatUIMessage(ChatData data)
	{
		if (data == null)
		{
			return;
		}
		if (OnChannelMessage != null)
		{
			OnChannelMessage(data);
		}
	}

	#region Filter

	/// <summary>True when the text holds a forbidden word (case ignored).</summary>
	public bool IsContainFilter(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		List<string> words = getFilterList();
		for (int i = 0; i < words.Count; i++)
		{
			if (text.IndexOf(words[i], StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Each letter of every forbidden word in the text becomes replace.</summary>
	public string ReplaceFilterChat(string text, string replace)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		List<string> words = getFilterList();
		for (int i = 0; i < words.Count; i++)
		{
			string word = words[i];
			int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
			while (index >= 0)
			{
				StringBuilder sb = new StringBuilder();
				for (int c = 0; c < word.Length; c++)
				{
					sb.Append(replace);
				}
				text = text.Substring(0, index) + sb.ToString() + text.Substring(index + word.Length);
				index = text.IndexOf(word, index + sb.Length, StringComparison.OrdinalIgnoreCase);
			}
		}
		return text;
	}

	/// <summary>The forbidden words: the lines of the text resource FILTER_PATH, read once.</summary>
	private List<string> getFilterList()
	{
		if (filterList != null)
		{
			return filterList;
		}
		filterList = new List<string>();
		TextAsset textAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(FILTER_PATH);
		if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			string[] lines = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < lines.Length; i++)
			{
				string word = lines[i].Trim();
				if (word.Length > 0 && !word.StartsWith("#") && !filterList.Contains(word))
				{
					filterList.Add(word);
				}
			}
			// Longer words first, so a word inside a longer one does not break it up.
			filterList.Sort(delegate(string a, string b) { return b.Length.CompareTo(a.Length); });
		}
		return filterList;
	}

	#endregion

	#region Receive

	private void onDisconnect()
	{
		isJoinChannelChat = false;
		isJoiningChannelChat = false;
	}

	private void onResponseJoinChannelChat(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		isJoiningChannelChat = false;
		if (!isSuccess)
		{
			systemMessage(eChatVariety.WorldSystem, rCode);
			return;
		}
		isJoinChannelChat = true;
		if (sfsObject.ContainsKey("1"))
		{
			channel = sfsObject.GetInt("1");
		}
		if (OnChannelChatChange != null)
		{
			OnChannelChatChange(channel);
		}
	}

	private void onChannelChatMessage(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		receiveLine(eChatVariety.World, eChatVariety.WorldSystem, sfsObject, rCode);
	}

	private void onWhisperMessage(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		receiveLine(eChatVariety.Whisper, eChatVariety.WhisperSystem, sfsObject, rCode);
	}

	private void onGuildChatMessage(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		receiveLine(eChatVariety.Guild, eChatVariety.GuildSystem, sfsObject, rCode);
	}

	/// <summary>The server's answer to a whisper: only a refusal (the target is away) shows.</summary>
	private void onWhisperSendResult(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess && rCode != null)
		{
			systemMessage(eChatVariety.WhisperSystem, rCode);
		}
	}

	/// <summary>
	/// A line from another player; a refusal result becomes a system line of that chat. The whole
	/// line is read as an item-link line.
	/// </summary>
	private void receiveLine(eChatVariety variety, eChatVariety systemVariety, SFSObject sfsObject, ResultCode rCode)
	{
		if (rCode != null && rCode != ResultCode.SUCCESS)
		{
			systemMessage(systemVariety, rCode);
			return;
		}
		if (!sfsObject.ContainsKey("3"))
		{
			return;
		}
		int cid = sfsObject.ContainsKey("1") ? sfsObject.GetInt("1") : 0;
		string name = sfsObject.ContainsKey("2") ? sfsObject.GetUtfString("2") : string.Empty;
		SetChatUIMessage(new ItemLinkChatData(variety, sfsObject.GetUtfString("3"), name, cid));
	}

	private void onNoticeData(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (rCode != null && rCode != ResultCode.SUCCESS)
		{
			return;
		}
		if (!sfsObject.ContainsKey("4"))
		{
			return;
		}
		int seq = sfsObject.ContainsKey("1") ? sfsObject.GetInt("1") : 0;
		string who = sfsObject.ContainsKey("2") ? sfsObject.GetUtfString("2") : string.Empty;
		int color = sfsObject.ContainsKey("3") ? sfsObject.GetInt("3") : 0;
		string message = sfsObject.GetUtfString("4");
		long ltime = sfsObject.ContainsKey("5") ? sfsObject.GetLong("5") : 0L;

		if (OnChannelNotice != null)
		{
			OnChannelNotice(seq, who, color, message, ltime);
		}
		SetChatUIMessage(new ChatData(eChatVariety.Notice, message, who, 0));
	}

	private void onPublicMessage(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (rCode != null && rCode != ResultCode.SUCCESS)
		{
			return;
		}
		if (!sfsObject.ContainsKey("1"))
		{
			return;
		}
		string message = sfsObject.GetUtfString("1");
		byte kind = sfsObject.ContainsKey("2") ? sfsObject.GetByte("2") : PUBLIC_KIND_NOTICE;
		string name = sfsObject.ContainsKey("3") ? sfsObject.GetUtfString("3") : string.Empty;

		eChatVariety variety;
		switch (kind)
		{
			case PUBLIC_KIND_GM:
				variety = eChatVariety.GM;
				break;
			case PUBLIC_KIND_ITEM_UPGRADE:
				variety = eChatVariety.ItemGetUpgrade;
				break;
			case PUBLIC_KIND_EVENT:
				variety = eChatVariety.Event;
				break;
			default:
				variety = eChatVariety.Notice;
				break;
		}
		SetChatUIMessage(new ItemLinkChatData(variety, message, name, 0));
	}

	private void onResponseCharacterInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			if (rCode != null)
			{
				GlobalMessageBox.Show(rCode.Message);
			}
			return;
		}

		// "1" uid, "2" cid, "3" profile image, "4" name, "5" level, "6" job, "7" league grade,
		// "8" 1 when already a friend.
		int fuid = sfsObject.GetInt("1");
		int fcid = sfsObject.GetInt("2");
		string imgUrl = sfsObject.ContainsKey("3") ? sfsObject.GetUtfString("3") : string.Empty;
		string name = sfsObject.GetUtfString("4");
		int level = sfsObject.GetByte("5");
		int job = sfsObject.GetByte("6");
		byte leagueGrade = sfsObject.ContainsKey("7") ? sfsObject.GetByte("7") : (byte)0;
		bool isFriend = sfsObject.ContainsKey("8") && sfsObject.GetByte("8") == 1;

		if (OnChatChatacterInfo != null)
		{
			OnChatChatacterInfo(fuid, fcid, imgUrl, name, level, job, leagueGrade, isFriend);
		}
	}

	private void systemMessage(eChatVariety variety, ResultCode rCode)
	{
		if (rCode == null)
		{
			return;
		}
		SetChatUIMessage(new ChatData(variety, rCode.Message, string.Empty, 0));
	}

	#endregion
}

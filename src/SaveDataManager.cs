using System;
using System.Collections.Generic;
using System.Text;

using Sfs2X.Entities.Data;

using UnityEngine;

using SaveDataNamespace;

/// <summary>
/// Holds the account's save data (SaveData) and the chosen character's data (m_PlayerData, the
/// SaveDataList entry at SaveIndex). The replies to USER_INFO, CHARACTER_LIST and JOIN_GAME_MAP fill
/// it; this manager adds the derived values (level, name), the tutorial flags (TUTORIAL_FINISH)
/// and the store purchases waiting for the server (BUY_DIA_SHOP_DIA).
/// A boot-scene object, kept across scene loads.
/// </summary>
public class SaveDataManager : NonCreateSingleton<SaveDataManager>
{
	/// <summary>
	/// PlayerPrefs key of the store purchases that the server has not yet credited.
	/// </summary>
	private const string KEY_PENDING_PURCHASE = "IAP_PENDING_PURCHASE";

	private SaveData m_SaveData = new SaveData();
	private int m_SaveIndex;

	/// <summary>
	/// Store purchases, paid in the store, still to be credited by the server. The first one is
	/// the one sent; it leaves the list only when the server answers it.
	/// </summary>
	private List<IAPPurchaseInfo> m_PendingPurchaseList = new List<IAPPurchaseInfo>();
	private bool m_IsPendingLoaded;
	private bool m_IsSendingPurchase;

	/// <summary>
	/// Called with the new guild ID on every assignment of UserCharacterData.GuildID.
	/// </summary>
	public Action<int> OnChangeGuildID;

	/// <summary>
	/// Called with the diamonds gained when the server credits a store purchase.
	/// </summary>
	public Action<int> OnReceiveBuyDiaShopDia;

	private void Awake()
	{
		// One manager only: a second copy (another boot-scene load) removes itself.
		if (Instance != null && Instance != this)
		{
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The account's data: characters, storage, cash, VIP time, event dungeons.
	/// </summary>
	public SaveData SaveData
	{
		get { return m_SaveData; }
	}

	/// <summary>
	/// Index of the chosen character in SaveData.SaveDataList.
	/// </summary>
	public int SaveIndex
	{
		get { return m_SaveIndex; }
		set { m_SaveIndex = value; }
	}

	/// <summary>
	/// The chosen character's data, or null while SaveIndex points at no entry (before the
	/// character list arrives, or on an empty list).
	/// </summary>
	public PlayerData m_PlayerData
	{
		get
		{
			if (m_SaveData == null || m_SaveIndex < 0 || m_SaveIndex >= m_SaveData.SaveDataList.Count)
				return null;

			return m_SaveData.SaveDataList[m_SaveIndex];
		}
	}

	/// <summary>
	/// The chosen character's level, worked out from its total experience through the level
	/// table (StatusDataManager), as CharacterStatus does; 0 without a character.
	/// </summary>
	public int m_PlayerLevel
	{
		get
		{
			PlayerData data = m_PlayerData;
			if (data == null || StatusDataManager.Instance == null || StatusDataManager.Instance.StatusDataDic == null)
				return 0;

			// The class's own table when it is loaded, else the shared one that CharacterStatus reads.
			Constants.ChainComboEnum.E_Class e_class = data.m_UserCharacterData.Class;
			if (!StatusDataManager.Instance.StatusDataDic.ContainsKey(e_class))
				e_class = Constants.ChainComboEnum.E_Class.NONE;

			return StatusDataManager.Instance.GetLevel(data.m_UserCharacterData.Exp, e_class);
		}
	}

	/// <summary>
	/// The chosen character's name, or an empty string without a character.
	/// </summary>
	public string m_PlayerName
	{
		get
		{
			PlayerData data = m_PlayerData;
			if (data == null || data.m_UserCharacterData.UserName == null)
				return string.Empty;

			return data.m_UserCharacterData.UserName;
		}
	}

	#region Tutorial
	/// <summary>
	/// True when every flag of tutorial is set on the chosen character (Skip sets them all).
	/// </summary>
	public bool IsTutorialSave(Constants.TutorialEnum tutorial)
	{
		PlayerData data = m_PlayerData;
		if (data == null)
			return false;

		return (data.m_UserCharacterData.TutorialEnum & tutorial) == tutorial;
	}

	/// <summary>
	/// Marks the tutorial as done on the character and tells the server (TUTORIAL_FINISH, key "1":
	/// the flag of the finished tutorial). Nothing is sent for a tutorial already saved.
	/// </summary>
	public void TutorialSave(Constants.TutorialEnum tutorial)
	{
		if (m_PlayerData == null || IsTutorialSave(tutorial))
			return;

		TutorialSaveByLocal(tutorial);

		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", (int)tutorial);
		Protocol.TUTORIAL_FINISH.Send(onResponseTutorialFinish, sendObj);
	}

	/// <summary>
	/// Marks the tutorial as done on the character only; the server is not told.
	/// </summary>
	public void TutorialSaveByLocal(Constants.TutorialEnum tutorial)
	{
		PlayerData data = m_PlayerData;
		if (data == null)
			return;

		data.m_UserCharacterData.TutorialEnum |= tutorial;
	}

	/// <summary>
	/// Reply: key "1" (optional) carries the character's whole tutorial_finish value, as in
	/// JOIN_GAME_MAP's character extension; it replaces the local flags.
	/// </summary>
	private void onResponseTutorialFinish(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			if (sfsObject.ContainsKey("1") && m_PlayerData != null)
			{
				int tutorialFinish = sfsObject.GetInt("1");
				Constants.DSLog.AddDebug("tutorial_finish", tutorialFinish);
				m_PlayerData.m_UserCharacterData.TutorialEnum = (Constants.TutorialEnum)tutorialFinish;
			}
		}
		else
		{
			Constants.LogError(rCode.Message);
		}
	}
	#endregion

	#region In-app purchase
	/// <summary>
	/// Keeps a store purchase that is paid but not yet credited, in memory and in PlayerPrefs, so
	/// that a lost connection or a restart does not lose it. A failed purchase is not kept.
	/// </summary>
	public void InAppPurchaseSave(IAPPurchaseInfo purchaseInfo)
	{
		if (purchaseInfo == null || !purchaseInfo.IsSucceed)
			return;

		ensurePendingLoaded();
		m_PendingPurchaseList.Add(purchaseInfo);
		savePendingPurchase();
	}

	/// <summary>
	/// Writes the purchases still waiting for the server to PlayerPrefs (the server failed to
	/// answer one, and the game goes back to the title).
	/// </summary>
	public void InAppPurchaseSave()
	{
		m_IsSendingPurchase = false;
		if (m_IsPendingLoaded)
			savePendingPurchase();
	}

	/// <summary>
	/// Sends the first purchase waiting for the server (BUY_DIA_SHOP_DIA), one at a time. Called on
	/// entering the game and the town, and after each new store purchase.
	/// </summary>
	public void InAppPurchaseLoad()
	{
		if (NonCreateSingleton<NetworkManager>.Instance == null)
			return;

		ensurePendingLoaded();
		if (m_IsSendingPurchase || m_PendingPurchaseList.Count == 0)
			return;

		IAPPurchaseInfo info = m_PendingPurchaseList[0];
		m_IsSendingPurchase = true;

		// Keys follow IAPPurchaseInfo's fields: the shop entry, the store, the product and the
		// store's proof of payment.
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", info.ShopIndex);
		sendObj.PutByte("2", info.StoreType);
		sendObj.PutByte("3", info.ProjectType);
		sendObj.PutUtfString("4", info.ProductID == null ? string.Empty : info.ProductID);
		sendObj.PutUtfString("5", info.ReceiptORSignedData == null ? string.Empty : info.ReceiptORSignedData);
		sendObj.PutUtfString("6", info.Signature == null ? string.Empty : info.Signature);
		sendObj.PutByte("7", info.publicKeyType);
		Protocol.BUY_DIA_SHOP_DIA.Send(onResponseBuyDiaShopDia, sendObj);
	}

	/// <summary>
	/// Reply: key "1" the account's diamonds after the purchase (as BUY_DIA_SHOP_GOLD's "1"), key
	/// "2" (optional) the new remaining time of a purchase spread over days. On success the
	/// purchase leaves the waiting list and the next one is sent; a refusal (a used receipt) drops
	/// it too, as the server will never credit it.
	/// </summary>
	private void onResponseBuyDiaShopDia(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		m_IsSendingPurchase = false;
		GlobalLoadingPig.Show(false);

		if (m_PendingPurchaseList.Count > 0)
			m_PendingPurchaseList.RemoveAt(0);
		savePendingPurchase();

		if (isSuccess)
		{
			int increaseCash = 0;
			if (sfsObject.ContainsKey("1"))
			{
				int cash = sfsObject.GetInt("1");
				Constants.DSLog.AddDebug("cashNum", cash);
				increaseCash = cash - m_SaveData.Cash;
				m_SaveData.Cash = cash;
			}

			if (sfsObject.ContainsKey("2"))
			{
				long divisionRemainDT = sfsObject.GetLong("2");
				Constants.DSLog.AddDebug("division_dt", divisionRemainDT);
				m_SaveData.SetDivisionRemainDT(divisionRemainDT);
			}

			if (OnReceiveBuyDiaShopDia != null)
				OnReceiveBuyDiaShopDia(increaseCash);
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty);
		}

		InAppPurchaseLoad();
	}

	private void savePendingPurchase()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_PendingPurchaseList.Count; i++)
		{
			IAPPurchaseInfo info = m_PendingPurchaseList[i];
			if (sb.Length > 0)
				sb.Append('\n');

			// Each field is Base64, so receipts holding tabs or line breaks survive.
			sb.Append(info.ShopIndex).Append('\t')
				.Append(toBase64(info.ProductID)).Append('\t')
				.Append(toBase64(info.ReceiptORSignedData)).Append('\t')
				.Append(toBase64(info.Signature));
		}

		PlayerPrefs.SetString(KEY_PENDING_PURCHASE, sb.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reads the saved purchases once. IAPPurchaseInfo takes the store from NetworkManager, so this
	/// waits until it exists.
	/// </summary>
	private void ensurePendingLoaded()
	{
		if (m_IsPendingLoaded || NonCreateSingleton<NetworkManager>.Instance == null)
			return;

		m_IsPendingLoaded = true;
		m_PendingPurchaseList.Clear();

		string saved = PlayerPrefs.GetString(KEY_PENDING_PURCHASE);
		if (string.IsNullOrEmpty(saved))
			return;

		string[] lines = saved.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string[] fields = lines[i].Split('\t');
			if (fields.Length != 4)
				continue;

			int shopIndex;
			if (!int.TryParse(fields[0], out shopIndex))
				continue;

			IAPPurchaseInfo info = new IAPPurchaseInfo(true, fromBase64(fields[1]), fromBase64(fields[2]), fromBase64(fields[3]));
			info.ShopIndex = shopIndex;
			m_PendingPurchaseList.Add(info);
		}
	}

	private static string toBase64(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text == null ? string.Empty : text));
	}

	private static string fromBase64(string text)
	{
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(text));
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}
	#endregion
}

using System;
using System.Collections.Generic;

using Sfs2X.Entities.Data;

using UnityEngine;

using SaveDataNamespace;
using static Constants.InvenEnum;

/// <summary>
/// The chosen character's items, as the save data holds them: the bag (UserInventoryData.ItemList),
/// the costume bag (CostumeItemList), the equipped and linked slots (EquipItemDic) and the account's
/// storage (SaveData.StorageItemList). Answers lookups and sends the item requests: BUY_ITEM,
/// BUY_ITEM_AND_USE, ITEM_MOVE, ITEM_SELL, ITEM_LINK, PET_BUY and PET_SELL.
/// The HP potion, MP potion and food slots are links: the item stays in the bag and the slot
/// points at its stack.
/// </summary>
public class InventoryManager : Singleton<InventoryManager>
{
	/// <summary>
	/// Largest count one stack holds (the shops refuse a purchase beyond it).
	/// </summary>
	public const int MAX_STACK_COUNT = 9999;

	/// <summary>
	/// Item that the inventory-full popup buys for diamonds to add bag slots (as the bag's lock rows do).
	/// </summary>
	private const int INVENTORY_EXPAND_ITEM_CODE = 311600004;

	/// <summary>
	/// Quest progress: Sell after an item or pet is sold.
	/// </summary>
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	/// <summary>
	/// Told the result of every BUY_ITEM, BUY_ITEM_AND_USE and PET_BUY, success or not.
	/// </summary>
	public Action<bool> OnResultBuy;

	/// <summary>
	/// Called with true once the bag has been made larger from the inventory-full popup.
	/// </summary>
	public Action<bool> OnFinishedIncreaseInventory;

	/// <summary>
	/// One requested move, kept until the server answers it.
	/// </summary>
	private class MoveRequest
	{
		public long ItemDBID;
		public E_InvenItemMode From;
		public E_InvenItemMode To;
		public short Count;
		public EquipTarget Target;
	}

	#region Lists
	private static PlayerData.UserInventoryData inventory
	{
		get
		{
			PlayerData data = SaveDataManager.Instance == null ? null : SaveDataManager.Instance.m_PlayerData;
			return data == null ? null : data.m_UserInventoryData;
		}
	}

	/// <summary>
	/// Common and Inven both mean the bag, Keep and Storage the storage.
	/// </summary>
	private static E_InvenItemMode normalize(E_InvenItemMode mode)
	{
		switch (mode)
		{
			case E_InvenItemMode.Common: return E_InvenItemMode.Inven;
			case E_InvenItemMode.Keep: return E_InvenItemMode.Storage;
			default: return mode;
		}
	}

	/// <summary>
	/// The list a mode stands for; Equip gives the equipped items without the linked slots.
	/// Never null: an empty list when no character is chosen.
	/// </summary>
	private List<UserItemData> getList(E_InvenItemMode mode)
	{
		PlayerData.UserInventoryData inven = inventory;
		switch (normalize(mode))
		{
			case E_InvenItemMode.Inven:
				return inven == null ? new List<UserItemData>() : inven.ItemList;
			case E_InvenItemMode.Costume:
				return inven == null ? new List<UserItemData>() : inven.CostumeItemList;
			case E_InvenItemMode.Storage:
				return SaveDataManager.Instance == null ? new List<UserItemData>() : SaveDataManager.Instance.SaveData.StorageItemList;
			case E_InvenItemMode.Equip:
			{
				List<UserItemData> list = new List<UserItemData>();
				if (inven != null)
				{
					foreach (KeyValuePair<EquipTarget, UserItemData> pair in inven.EquipItemDic)
					{
						if (!IsLinkItem(pair.Key))
							list.Add(pair.Value);
					}
				}
				return list;
			}
		}
		return new List<UserItemData>();
	}

	private static bool isCostumeItem(int itemCode)
	{
		ItemData.EquipItem equip = ItemDataManager.Instance == null ? null : ItemDataManager.Instance.GetItem(itemCode) as ItemData.EquipItem;
		return equip != null && equip.IsCostume;
	}
	#endregion

	#region Lookups
	/// <summary>
	/// Count of the item held in the mode's list, all stacks together.
	/// </summary>
	public int GetItemSize(int itemCode, E_InvenItemMode mode)
	{
		int size = 0;
		List<UserItemData> list = getList(mode);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].ItemCode == itemCode)
				size += list[i].ItemCount;
		}
		return size;
	}

	/// <summary>
	/// The first stack of the item in the mode's list; false (and null) when none is held.
	/// </summary>
	public bool FindItem(int itemCode, out UserItemData itemData, E_InvenItemMode mode)
	{
		itemData = getList(mode).Find(a => a.ItemCode == itemCode && a.ItemCount > 0);
		return itemData != null;
	}

	/// <summary>
	/// The item with that DB id in the mode's list, else among the equipped items; null when
	/// neither holds it.
	/// </summary>
	public UserItemData GetItemByItemDBID(long itemDBID, E_InvenItemMode mode)
	{
		UserItemData item = getList(mode).Find(a => a.ItemDBID == itemDBID);
		if (item == null && inventory != null)
		{
			foreach (UserItemData equip in inventory.EquipItemDic.Values)
			{
				if (equip.ItemDBID == itemDBID)
				{
					item = equip;
					break;
				}
			}
		}
		return item;
	}

	/// <summary>
	/// True when the item fits in the mode's list: a costume always fits its own bag, a stackable
	/// item fits on a stack below MAX_STACK_COUNT, anything else needs a free slot (the bag holds
	/// InventoryCount slots, the storage StorageCount). When it does not fit and isShowPopup is
	/// set, the inventory-full popup opens.
	/// </summary>
	public bool IsItemAddAble(E_InvenItemMode mode, int itemCode, bool isShowPopup = true)
	{
		ItemData.Item item = ItemDataManager.Instance == null ? null : ItemDataManager.Instance.GetItem(itemCode);
		if (item == null || inventory == null)
			return false;

		E_InvenItemMode target = normalize(mode);
		if (target != E_InvenItemMode.Storage && isCostumeItem(itemCode))
			return true;

		if (hasRoom(target, itemCode, 1))
			return true;

		if (isShowPopup)
			ShowInvenFullPopup();
		return false;
	}

	private bool hasRoom(E_InvenItemMode mode, int itemCode, int count)
	{
		List<UserItemData> list = getList(mode);
		ItemData.Item item = ItemDataManager.Instance == null ? null : ItemDataManager.Instance.GetItem(itemCode);
		if (item != null && item.IsItemOverlap)
		{
			UserItemData stack = list.Find(a => a.ItemCode == itemCode);
			if (stack != null)
				return stack.ItemCount + count <= MAX_STACK_COUNT;
		}

		int capacity = normalize(mode) == E_InvenItemMode.Storage ? SaveDataManager.Instance.SaveData.StorageCount : inventory.InventoryCount;
		return list.Count < capacity;
	}

	/// <summary>
	/// Dismantling puts its parts in the bag, so it needs a free bag slot.
	/// </summary>
	public bool IsDisassemble()
	{
		PlayerData.UserInventoryData inven = inventory;
		return inven != null && inven.ItemList.Count < inven.InventoryCount;
	}

	/// <summary>
	/// The HP potion, MP potion and food slots are links to bag items.
	/// </summary>
	public bool IsLinkItem(EquipTarget target)
	{
		return target == EquipTarget.HPPotion || target == EquipTarget.MPPotion || target == EquipTarget.Food;
	}

	public bool IsLinkItem(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		return type == Constants.ItemEnum.E_ITEM_TYPE.HPPotion || type == Constants.ItemEnum.E_ITEM_TYPE.MPPotion || type == Constants.ItemEnum.E_ITEM_TYPE.Food;
	}

	/// <summary>
	/// The link slot that an item type goes to, or NONE.
	/// </summary>
	private static EquipTarget linkTargetOf(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		switch (type)
		{
			case Constants.ItemEnum.E_ITEM_TYPE.HPPotion: return EquipTarget.HPPotion;
			case Constants.ItemEnum.E_ITEM_TYPE.MPPotion: return EquipTarget.MPPotion;
			case Constants.ItemEnum.E_ITEM_TYPE.Food: return EquipTarget.Food;
			default: return EquipTarget.NONE;
		}
	}

	/// <summary>
	/// A slot as the server numbers it (equip_type): the slot's number in EquipTarget. An unknown
	/// number gives NONE, logged when isShowError is set.
	/// </summary>
	public EquipTarget NetworkByteToEquipTarget(byte equipType, bool isShowError)
	{
		if (Enum.IsDefined(typeof(EquipTarget), (int)equipType))
			return (EquipTarget)equipType;

		if (isShowError)
			Constants.LogError("Unknown equip_type: ", equipType);
		return EquipTarget.NONE;
	}
	#endregion

	#region Reload
	/// <summary>
	/// Brings what hangs on the item lists up to date after they changed: each link slot follows
	/// its item (another stack of the same item when its own is gone, cleared when none is left),
	/// then the open bag, storage and battle item windows redraw.
	/// </summary>
	public void Reload()
	{
		PlayerData.UserInventoryData inven = inventory;
		if (inven == null)
			return;

		EquipTarget[] links = { EquipTarget.HPPotion, EquipTarget.MPPotion, EquipTarget.Food };
		for (int i = 0; i < links.Length; i++)
		{
			UserItemData link;
			if (!inven.EquipItemDic.TryGetValue(links[i], out link))
				continue;

			UserItemData stack = inven.ItemList.Find(a => a.ItemDBID == link.ItemDBID && a.ItemCount > 0);
			if (stack == null)
				stack = inven.ItemList.Find(a => a.ItemCode == link.ItemCode && a.ItemCount > 0);

			if (stack == null)
			{
				inven.EquipItemDic.Remove(links[i]);
			}
			else
			{
				link.ItemDBID = stack.ItemDBID;
				link.ItemCode = stack.ItemCode;
				link.ItemCount = GetItemSize(stack.ItemCode, E_InvenItemMode.Common);
			}
		}

		refreshWindows();
	}

	private void refreshWindows()
	{
		if (UIManagerBase<InventoryUIManager>.IsVisible)
		{
			UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
			UIManagerBase<InventoryUIManager>.Instance.m_BagInvenWindow.UpdateData();
			UIManagerBase<InventoryUIManager>.Instance.m_CostumeInvenWindow.UpdateData();
			UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
		}

		if (UIManagerBase<StorageUIManager>.IsVisible)
		{
			UIManagerBase<StorageUIManager>.Instance.m_StorageWindow.UpdateData();
			UIManagerBase<StorageUIManager>.Instance.m_InventoryContentWindow.UpdateData();
			UIManagerBase<StorageUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
		}

		UsableItemManager.Instance.UpdateItemWindow();
	}

	/// <summary>
	/// The equipment changed: the character is rebuilt and its status read again.
	/// </summary>
	private void refreshCharacter()
	{
		CharacterManager cm = CharacterManager.Instance;
		if (cm == null)
			return;

		if (cm.Player != null)
			cm.CreatePlayer();

		if (cm.m_CharacterStatus != null && UIManagerBase<BattleUIManager>.Instance != null)
			cm.m_CharacterStatus.ReadStatus();

		if (UIManagerBase<InventoryUIManager>.IsVisible)
		{
			cm.CreateUIPlayer();
			UIManagerBase<InventoryUIManager>.Instance.m_StatusInfoWindow.UpdateData();
		}
	}
	#endregion

	#region Buy
	/// <summary>
	/// Buys count of the item with the given currency (BUY_ITEM: "1" byte currency, "2" int item,
	/// "3" short count). OnResultBuy is told the outcome.
	/// </summary>
	public void BuyItem(Protocol.BuyType buyType, int itemCode, short count)
	{
		Protocol.BUY_ITEM.Send(onResponseBuyItem, makeBuyObject(buyType, itemCode, count));
	}

	/// <summary>
	/// Buys one of the item and uses it at once (BUY_ITEM_AND_USE, the same keys as BUY_ITEM with a
	/// count of 1), as for an action point potion bought when none is held.
	/// </summary>
	public void BuyItemAndUse(Protocol.BuyType buyType, int itemCode)
	{
		Protocol.BUY_ITEM_AND_USE.Send(onResponseBuyItem, makeBuyObject(buyType, itemCode, 1));
	}

	private static SFSObject makeBuyObject(Protocol.BuyType buyType, int itemCode, short count)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutByte("1", (byte)buyType);
		sendObj.PutInt("2", itemCode);
		sendObj.PutShort("3", count);
		return sendObj;
	}

	/// <summary>
	/// Reply (the shops' own reading of it): "1" byte currency paid, "2" int the balance of that
	/// currency after paying, "3" SFSArray of DItemUpdate (the bought stacks as they are now); for
	/// a bought and used item, "4" int action points and "5" long their time, as ITEM_USE_INVEN
	/// gives them.
	/// </summary>
	private void onResponseBuyItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			applyBalance(sfsObject);
			applyItemUpdates(sfsObject, "3");

			if (sfsObject.ContainsKey("4"))
				ActionPointManager.Instance.ActionPoint = sfsObject.GetInt("4");
			if (sfsObject.ContainsKey("5"))
				ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong("5");

			Reload();

			if (UIManagerBase<FriendUIManager>.IsVisible)
				UIManagerBase<FriendUIManager>.Instance.FriendShopWindow.UpdateData();
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null);
		}

		if (OnResultBuy != null)
			OnResultBuy(isSuccess);
	}

	/// <summary>
	/// Keys "1" (currency) and "2" (balance after paying) of a buy reply.
	/// </summary>
	private static void applyBalance(SFSObject sfsObject)
	{
		if (!sfsObject.ContainsKey("1") || !sfsObject.ContainsKey("2"))
			return;

		byte buyType = sfsObject.GetByte("1");
		int remainCost = sfsObject.GetInt("2");
		Constants.DSLog.AddDebug("buyType", buyType);
		Constants.DSLog.AddDebug("remainCost", remainCost);

		switch (buyType)
		{
			case (byte)Protocol.BuyType.GOLD:
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = remainCost;
				break;
			case (byte)Protocol.BuyType.CASH:
				SaveDataManager.Instance.SaveData.Cash = remainCost;
				break;
			case (byte)Protocol.BuyType.BUDDY:
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = remainCost;
				break;
			case (byte)Protocol.BuyType.HONOR:
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint = remainCost;
				break;
		}
	}

	/// <summary>
	/// Buys a pet (PET_BUY: "1" short pet). Reply: "1" currency and "2" balance as for BUY_ITEM,
	/// "3" SFSArray of DPetUpdate (the new pet). OnResultBuy is told the outcome.
	/// </summary>
	public void PetBuy(short petCode)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutShort("1", petCode);
		Protocol.PET_BUY.Send(onResponsePetBuy, sendObj);
	}

	private void onResponsePetBuy(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			applyBalance(sfsObject);
			applyPetUpdates(sfsObject, "3");
			Reload();
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null);
		}

		if (OnResultBuy != null)
			OnResultBuy(isSuccess);
	}

	private static void applyPetUpdates(SFSObject sfsObject, string key)
	{
		if (!sfsObject.ContainsKey(key))
			return;

		ISFSArray petList = sfsObject.GetSFSArray(key);
		for (int i = 0; i < petList.Count; ++i)
		{
			DPetUpdate petUpdate = new DPetUpdate();
			SFSObjectUtil.setSFSObjectToObjectData(petList.GetSFSObject(i), petUpdate);
			petUpdate.UpdateHelper();
		}
	}
	#endregion

	#region Sell
	/// <summary>
	/// Sells count of a bag, costume or storage item (ITEM_SELL: "1" long item, "2" int item code,
	/// "3" short count, "4" byte where it lies (E_InvenItemMode), "5" byte slot, NONE here).
	/// </summary>
	public void SellItem(E_InvenItemMode mode, long itemDBID, int itemCode, int count)
	{
		E_InvenItemMode from = normalize(mode);
		// A costume sold from the bag screen lies in the costume bag.
		if (from == E_InvenItemMode.Inven && getList(from).Find(a => a.ItemDBID == itemDBID) == null && getList(E_InvenItemMode.Costume).Find(a => a.ItemDBID == itemDBID) != null)
			from = E_InvenItemMode.Costume;

		sendSell(from, itemDBID, itemCode, count, EquipTarget.NONE);
	}

	/// <summary>
	/// Sells what a slot holds: a linked slot sells from its bag stack, an equipment slot the
	/// equipped item.
	/// </summary>
	public void SellItem(EquipTarget target, int count)
	{
		PlayerData.UserInventoryData inven = inventory;
		UserItemData item;
		if (inven == null || !inven.EquipItemDic.TryGetValue(target, out item))
			return;

		if (IsLinkItem(target))
			sendSell(E_InvenItemMode.Inven, item.ItemDBID, item.ItemCode, count, EquipTarget.NONE);
		else
			sendSell(E_InvenItemMode.Equip, item.ItemDBID, item.ItemCode, 1, target);
	}

	private void sendSell(E_InvenItemMode from, long itemDBID, int itemCode, int count, EquipTarget target)
	{
		if (count <= 0)
			return;

		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutLong("1", itemDBID);
		sendObj.PutInt("2", itemCode);
		sendObj.PutShort("3", (short)count);
		sendObj.PutByte("4", (byte)from);
		sendObj.PutByte("5", (byte)target);

		MoveRequest sell = new MoveRequest();
		sell.ItemDBID = itemDBID;
		sell.From = from;
		sell.Count = (short)count;
		sell.Target = target;
		Protocol.ITEM_SELL.Send((bool isSuccess, SFSObject sfsObject, ResultCode rCode) => onResponseSell(isSuccess, sfsObject, rCode, sell), sendObj);
	}

	/// <summary>
	/// Reply: "1" int gold after the sale, "2" SFSArray of DItemUpdate (optional, the stacks as the
	/// server now holds them). The sold count leaves its list first; the server's stacks then
	/// stand as sent.
	/// </summary>
	private void onResponseSell(bool isSuccess, SFSObject sfsObject, ResultCode rCode, MoveRequest sell)
	{
		if (isSuccess)
		{
			if (sell.From == E_InvenItemMode.Equip)
			{
				inventory.EquipItemDic.Remove(sell.Target);
				inventory.RemoveCostumeOption(sell.ItemDBID);
				refreshCharacter();
			}
			else
			{
				takeFromList(getList(sell.From), sell.ItemDBID, sell.Count);
				if (sell.From == E_InvenItemMode.Costume)
					inventory.RemoveCostumeOption(sell.ItemDBID);
			}

			applyGold(sfsObject);
			applyItemUpdates(sfsObject, "2");
			afterSale();
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null);
		}
	}

	/// <summary>
	/// Sells a pet (PET_SELL: "1" long pet). Reply: "1" int gold after the sale, "2" SFSArray of
	/// DPetUpdate (optional). The pet leaves the pet bag and its slot.
	/// </summary>
	public void PetSell(long petDBID)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutLong("1", petDBID);
		Protocol.PET_SELL.Send((bool isSuccess, SFSObject sfsObject, ResultCode rCode) =>
		{
			if (isSuccess)
			{
				if (NonCreateSingleton<PetManager>.Instance != null)
					NonCreateSingleton<PetManager>.Instance.RemovePetInven(petDBID);

				applyGold(sfsObject);
				applyPetUpdates(sfsObject, "2");
				afterSale();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
		}, sendObj);
	}

	private static void applyGold(SFSObject sfsObject)
	{
		if (sfsObject.ContainsKey("1"))
		{
			int gold = sfsObject.GetInt("1");
			Constants.DSLog.AddDebug("gold", gold);
			SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = gold;
		}
	}

	private static void applyItemUpdates(SFSObject sfsObject, string key)
	{
		if (!sfsObject.ContainsKey(key))
			return;

		ISFSArray itemList = sfsObject.GetSFSArray(key);
		for (int i = 0; i < itemList.Count; ++i)
		{
			DItemUpdate update = new DItemUpdate();
			SFSObjectUtil.setSFSObjectToObjectData(itemList.GetSFSObject(i), update);
			update.UpdateHelper();
		}
	}

	private void afterSale()
	{
		if (onQuestUpdate != null)
			onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Sell, null);

		Reload();

		if (UIManagerBase<InventoryUIManager>.IsVisible)
		{
			UIManagerBase<InventoryUIManager>.Instance.m_ItemSellWindow.ShowWindow(false);
			UIManagerBase<InventoryUIManager>.Instance.m_ItemInfoWindow.ShowWindow(false);
		}
		else if (UIManagerBase<StorageUIManager>.IsVisible)
		{
			UIManagerBase<StorageUIManager>.Instance.m_ItemSellWindow.ShowWindow(false);
			UIManagerBase<StorageUIManager>.Instance.m_ItemInfoWindow.ShowWindow(false);
		}
	}

	/// <summary>
	/// Takes count from the stack; an emptied stack leaves the list. Returns the stack (null when
	/// the list lacks it).
	/// </summary>
	private static UserItemData takeFromList(List<UserItemData> list, long itemDBID, int count)
	{
		UserItemData stack = list.Find(a => a.ItemDBID == itemDBID);
		if (stack == null)
			return null;

		int left = stack.ItemCount - count;
		if (left > 0)
			stack.ItemCount = left;
		else
			list.Remove(stack);
		return stack;
	}
	#endregion

	#region Move
	/// <summary>
	/// Moves count of an item between the bag, the costume bag, the storage and the equipment
	/// (ITEM_MOVE: "1" long item, "2" byte from, "3" byte to (E_InvenItemMode), "4" short count,
	/// "5" byte slot for the equipment). Equipping checks class, level and slot first
	/// (UserItemData.EquipItem); a move into a full bag or storage opens the full popup.
	/// </summary>
	public void MoveItem(long itemDBID, E_InvenItemMode from, E_InvenItemMode to, short count = 1)
	{
		MoveRequest move = new MoveRequest();
		move.ItemDBID = itemDBID;
		move.From = normalize(from);
		move.To = normalize(to);
		move.Count = count;
		move.Target = EquipTarget.NONE;

		UserItemData item = getList(move.From).Find(a => a.ItemDBID == itemDBID);
		if (item == null)
			return;

		if (move.To == E_InvenItemMode.Equip)
		{
			if (!item.EquipItem())
				return;
			move.Target = item.E_EquipTarget;
			move.Count = 1;
		}
		else if (!hasRoom(move.To, item.ItemCode, count))
		{
			ShowInvenFullPopup();
			return;
		}

		sendMove(move);
	}

	/// <summary>
	/// Takes the equipped item off into the bag (or the costume bag).
	/// </summary>
	public void MoveItem_UnEquip(EquipTarget target, bool isCostume)
	{
		PlayerData.UserInventoryData inven = inventory;
		UserItemData item;
		if (inven == null || !inven.EquipItemDic.TryGetValue(target, out item))
			return;

		if (!isCostume && inven.ItemList.Count >= inven.InventoryCount)
		{
			ShowInvenFullPopup();
			return;
		}

		MoveRequest move = new MoveRequest();
		move.ItemDBID = item.ItemDBID;
		move.From = E_InvenItemMode.Equip;
		move.To = isCostume ? E_InvenItemMode.Costume : E_InvenItemMode.Inven;
		move.Count = 1;
		move.Target = target;
		sendMove(move);
	}

	private void sendMove(MoveRequest move)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutLong("1", move.ItemDBID);
		sendObj.PutByte("2", (byte)move.From);
		sendObj.PutByte("3", (byte)move.To);
		sendObj.PutShort("4", move.Count);
		sendObj.PutByte("5", (byte)move.Target);
		Protocol.ITEM_MOVE.Send((bool isSuccess, SFSObject sfsObject, ResultCode rCode) => onResponseMove(isSuccess, sfsObject, rCode, move), sendObj);
	}

	/// <summary>
	/// Reply: "1" long (optional) the DB id of the moved part where it arrived (part of a stack
	/// becomes a new one), "2" SFSArray of DItemUpdate (optional, the bag stacks as they are now).
	/// </summary>
	private void onResponseMove(bool isSuccess, SFSObject sfsObject, ResultCode rCode, MoveRequest move)
	{
		if (!isSuccess)
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			return;
		}

		PlayerData.UserInventoryData inven = inventory;
		if (inven == null)
			return;

		long newDBID = sfsObject.ContainsKey("1") ? sfsObject.GetLong("1") : move.ItemDBID;

		if (move.To == E_InvenItemMode.Equip)
		{
			equip(inven, move);
			refreshCharacter();
		}
		else if (move.From == E_InvenItemMode.Equip)
		{
			UserItemData item;
			if (inven.EquipItemDic.TryGetValue(move.Target, out item))
			{
				inven.EquipItemDic.Remove(move.Target);
				getList(move.To).Add(item);
			}
			refreshCharacter();
		}
		else
		{
			UserItemData stack = getList(move.From).Find(a => a.ItemDBID == move.ItemDBID);
			if (stack != null)
			{
				int moved = Mathf.Min(move.Count, stack.ItemCount);
				int itemCode = stack.ItemCode;
				takeFromList(getList(move.From), move.ItemDBID, moved);

				List<UserItemData> toList = getList(move.To);
				ItemData.Item data = ItemDataManager.Instance.GetItem(itemCode);
				UserItemData same = (data != null && data.IsItemOverlap) ? toList.Find(a => a.ItemCode == itemCode) : null;
				if (same != null)
					same.ItemCount = same.ItemCount + moved;
				else
					toList.Add(new UserItemData(itemCode, moved, newDBID));
			}
		}

		applyItemUpdates(sfsObject, "2");
		Reload();

		if (UIManagerBase<InventoryUIManager>.IsVisible)
			UIManagerBase<InventoryUIManager>.Instance.m_ItemInfoWindow.ShowWindow(false);
		if (UIManagerBase<StorageUIManager>.IsVisible)
			UIManagerBase<StorageUIManager>.Instance.m_ItemInfoWindow.ShowWindow(false);
	}

	/// <summary>
	/// Puts the item into its slot; what the slot held goes back to its bag, and a two-handed
	/// weapon sends the shield back too.
	/// </summary>
	private void equip(PlayerData.UserInventoryData inven, MoveRequest move)
	{
		List<UserItemData> fromList = getList(move.From);
		UserItemData item = fromList.Find(a => a.ItemDBID == move.ItemDBID);
		if (item == null)
			return;

		fromList.Remove(item);
		unequipTo(inven, move.Target);

		ItemData.Item data = item.GetItemData;
		if (move.Target == EquipTarget.Weapon && data.E_Type == Constants.ItemEnum.E_ITEM_TYPE.TwoHand)
			unequipTo(inven, EquipTarget.Shield);

		inven.EquipItemDic[move.Target] = item;
	}

	private void unequipTo(PlayerData.UserInventoryData inven, EquipTarget target)
	{
		UserItemData old;
		if (!inven.EquipItemDic.TryGetValue(target, out old))
			return;

		inven.EquipItemDic.Remove(target);
		(isCostumeItem(old.ItemCode) ? inven.CostumeItemList : inven.ItemList).Add(old);
	}
	#endregion

	#region Link
	/// <summary>
	/// Links a bag potion or food to its slot (ITEM_LINK: "1" long item, "2" byte slot).
	/// </summary>
	public void LinkItem(long itemDBID)
	{
		UserItemData item = getList(E_InvenItemMode.Inven).Find(a => a.ItemDBID == itemDBID);
		if (item == null)
			return;

		EquipTarget target = linkTargetOf(item.GetItemData.E_Type);
		if (target == EquipTarget.NONE)
			return;

		sendLink(target, item.ItemDBID, true);
	}

	/// <summary>
	/// Clears a link slot (ITEM_LINK with item 0); the item stays in the bag.
	/// </summary>
	public void MoveItem_UnLink(EquipTarget target)
	{
		if (!IsLinkItem(target))
			return;

		sendLink(target, 0, true);
	}

	/// <summary>
	/// Points the slot at the bag's stack of the item (the link the server keeps, as JOIN_GAME_MAP
	/// gives it); with none held the slot stays empty. isSend tells the server too.
	/// </summary>
	public void UpdateLinkedItem(EquipTarget target, int itemCode, bool isSend)
	{
		UserItemData stack;
		if (!IsLinkItem(target) || !FindItem(itemCode, out stack, E_InvenItemMode.Common))
			return;

		setLink(target, stack);
		if (isSend)
			sendLink(target, stack.ItemDBID, false);
		UsableItemManager.Instance.UpdateItemWindow();
	}

	/// <summary>
	/// Fills an empty (or emptied) link slot with the first bag stack that fits it; a slot still
	/// holding its item is kept. isSend tells the server the new link.
	/// </summary>
	public void AutoLinkItem(EquipTarget target, bool isSend = false)
	{
		PlayerData.UserInventoryData inven = inventory;
		if (inven == null || !IsLinkItem(target))
			return;

		UserItemData link;
		if (inven.EquipItemDic.TryGetValue(target, out link) && GetItemSize(link.ItemCode, E_InvenItemMode.Common) > 0)
			return;

		UserItemData stack = inven.ItemList.Find(a => a.ItemCount > 0 && linkTargetOf(a.GetItemData.E_Type) == target);
		if (stack == null)
			return;

		setLink(target, stack);
		if (isSend)
			sendLink(target, stack.ItemDBID, false);
		UsableItemManager.Instance.UpdateItemWindow();
	}

	private void setLink(EquipTarget target, UserItemData stack)
	{
		inventory.EquipItemDic[target] = new UserItemData(stack.ItemCode, GetItemSize(stack.ItemCode, E_InvenItemMode.Common), stack.ItemDBID);
	}

	/// <summary>
	/// The link changes once the server agrees when applyOnReply is set; otherwise it has already
	/// been made and the reply only reports a refusal.
	/// </summary>
	private void sendLink(EquipTarget target, long itemDBID, bool applyOnReply)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutLong("1", itemDBID);
		sendObj.PutByte("2", (byte)target);
		Protocol.ITEM_LINK.Send((bool isSuccess, SFSObject sfsObject, ResultCode rCode) =>
		{
			if (!isSuccess)
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
				return;
			}

			if (!applyOnReply || inventory == null)
				return;

			if (itemDBID == 0)
			{
				inventory.EquipItemDic.Remove(target);
			}
			else
			{
				UserItemData stack = inventory.ItemList.Find(a => a.ItemDBID == itemDBID);
				if (stack != null)
					setLink(target, stack);
			}

			Reload();
			if (UIManagerBase<InventoryUIManager>.IsVisible)
				UIManagerBase<InventoryUIManager>.Instance.m_ItemInfoWindow.ShowWindow(false);
		}, sendObj);
	}
	#endregion

	#region Full popup
	/// <summary>
	/// Tells the player the bag is full and offers more slots for diamonds (INVEN_STORAGE_EXPAND:
	/// "1" the expansion item, as the bag's lock rows send it; reply "1" diamonds left, "2" bag
	/// slots). OnFinishedIncreaseInventory is called once the bag is larger.
	/// </summary>
	public void ShowInvenFullPopup(string message = null)
	{
		if (string.IsNullOrEmpty(message))
			message = ResultCode.INVEN_STORAGE_IS_FULL.Message;

		int cost = Constants.OPTION.InventoryCost;
		string offer = cost + string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A254), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A182));

		GlobalMessageBox.Show(message + "\n" + offer,
			NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
			NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51),
			delegate(GameObject goYes)
			{
				if (SaveDataManager.Instance.SaveData.Cash < cost)
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A175), string.Empty);
					return;
				}

				SFSObject sendObj = SFSObject.NewInstance();
				sendObj.PutInt("1", INVENTORY_EXPAND_ITEM_CODE);
				Protocol.INVEN_STORAGE_EXPAND.Send(onResponseInvenExpand, sendObj);
			});
	}

	private void onResponseInvenExpand(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			return;
		}

		if (sfsObject.ContainsKey("1"))
			SaveDataManager.Instance.SaveData.Cash = sfsObject.GetInt("1");
		if (sfsObject.ContainsKey("2"))
			SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = sfsObject.GetByte("2");

		refreshWindows();

		if (OnFinishedIncreaseInventory != null)
			OnFinishedIncreaseInventory(true);
	}
	#endregion
}

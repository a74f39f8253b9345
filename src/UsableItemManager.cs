using System.Collections.Generic;

using Sfs2X.Entities.Data;

using UnityEngine;

using static Constants.InvenEnum;

/// <summary>
/// Uses the items linked to the battle's three item slots (food, HP potion, MP potion): the
/// item's effect (ItemData.UsableItem.Use), one taken from its bag stack, the item's cool-down
/// (CoolDownTime seconds) and ITEM_USE_GAME to the server. Keeps the battle item window's icons,
/// counts and cool-down fills.
/// </summary>
public class UsableItemManager : Singleton<UsableItemManager>
{
	public enum E_USABLE_TYPE
	{
		Food,
		HPPotion,
		MPPotion,
	}

	private class CoolTime
	{
		public float Duration;
		public float Remain;
	}

	private Dictionary<E_USABLE_TYPE, CoolTime> coolTimeDic = new Dictionary<E_USABLE_TYPE, CoolTime>();

	private static EquipTarget targetOf(E_USABLE_TYPE type)
	{
		switch (type)
		{
			case E_USABLE_TYPE.Food: return EquipTarget.Food;
			case E_USABLE_TYPE.HPPotion: return EquipTarget.HPPotion;
			default: return EquipTarget.MPPotion;
		}
	}

	private static Window.BattleItemWindow itemWindow
	{
		get
		{
			BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
			return battleUI == null ? null : battleUI.m_BattleItemWindow;
		}
	}

	/// <summary>
	/// Seconds left before the slot's item can be used again.
	/// </summary>
	public float GetRemainCoolTime(E_USABLE_TYPE type)
	{
		CoolTime cool;
		return coolTimeDic.TryGetValue(type, out cool) ? cool.Remain : 0f;
	}

	/// <summary>
	/// Uses the slot's linked item and says whether it was used: not when nothing is linked, none
	/// is left, the cool-down runs or the item has nothing to do (full HP ...). isShowMessage tells
	/// the player why not (the automatic potions pass false).
	/// </summary>
	public bool UseItem(E_USABLE_TYPE type, bool isShowMessage)
	{
		if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
			return false;

		EquipTarget target = targetOf(type);
		UserItemData link;
		if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.TryGetValue(target, out link))
			return false;

		UserItemData stack = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.Find(a => a.ItemDBID == link.ItemDBID && a.ItemCount > 0);
		if (stack == null)
			InventoryManager.Instance.FindItem(link.ItemCode, out stack, E_InvenItemMode.Common);
		if (stack == null)
		{
			if (isShowMessage)
				showMessage(Constants.Localize.E_LocalizeKey.A3);
			return false;
		}

		if (GetRemainCoolTime(type) > 0f)
			return false;

		ItemData.UsableItem item = ItemDataManager.Instance.GetItem(stack.ItemCode) as ItemData.UsableItem;
		if (item == null || !item.Use())
			return false;

		if (item.CoolDownTime > 0)
		{
			CoolTime cool = new CoolTime();
			cool.Duration = item.CoolDownTime;
			cool.Remain = item.CoolDownTime;
			coolTimeDic[type] = cool;
		}

		long itemDBID = stack.ItemDBID;
		int itemCode = stack.ItemCode;

		// One is taken at once; the server's count (the reply) then stands.
		if (stack.ItemCount > 1)
			stack.ItemCount = stack.ItemCount - 1;
		else
			SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.Remove(stack);

		sendUse(itemDBID, itemCode);

		InventoryManager.Instance.Reload();
		if (InventoryManager.Instance.GetItemSize(itemCode, E_InvenItemMode.Common) == 0)
			InventoryManager.Instance.AutoLinkItem(target);

		UpdateItemWindow();
		return true;
	}

	/// <summary>
	/// ITEM_USE_GAME: "1" long item, "2" int item code. Reply: "1" SFSArray of DItemUpdate
	/// (optional, the stack as the server now holds it).
	/// </summary>
	private void sendUse(long itemDBID, int itemCode)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutLong("1", itemDBID);
		sendObj.PutInt("2", itemCode);
		Protocol.ITEM_USE_GAME.Send(onResponseItemUseGame, sendObj);
	}

	private void onResponseItemUseGame(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			Constants.LogError(rCode.Message);
			return;
		}

		if (sfsObject.ContainsKey("1"))
		{
			ISFSArray itemList = sfsObject.GetSFSArray("1");
			for (int i = 0; i < itemList.Count; ++i)
			{
				DItemUpdate update = new DItemUpdate();
				SFSObjectUtil.setSFSObjectToObjectData(itemList.GetSFSObject(i), update);
				update.UpdateHelper();
			}
			InventoryManager.Instance.Reload();
		}
	}

	/// <summary>
	/// A new stage or town: the cool-downs end and the slots show their linked items again.
	/// </summary>
	public void Reset()
	{
		coolTimeDic.Clear();
		UpdateItemWindow();
	}

	/// <summary>
	/// Shows each slot's linked item and the count held in the bag, and the cool-down fill.
	/// </summary>
	public void UpdateItemWindow()
	{
		Window.BattleItemWindow window = itemWindow;
		if (window == null || SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
			return;

		foreach (KeyValuePair<E_USABLE_TYPE, Window.ItemWrapperClass> pair in window.UIItemDic)
		{
			UserItemData link;
			string icon = null;
			int count = 0;
			if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.TryGetValue(targetOf(pair.Key), out link))
			{
				count = InventoryManager.Instance.GetItemSize(link.ItemCode, E_InvenItemMode.Common);
				ItemData.Item item = ItemDataManager.Instance.GetItem(link.ItemCode);
				if (item != null && count > 0)
					icon = item.Icon;
			}

			pair.Value.SetItem(icon, count);

			CoolTime cool;
			pair.Value.FiilAmount = coolTimeDic.TryGetValue(pair.Key, out cool) && cool.Duration > 0f ? cool.Remain / cool.Duration : 0f;
		}
	}

	private static void showMessage(Constants.Localize.E_LocalizeKey key)
	{
		BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
		if (battleUI != null)
			battleUI.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(key), 0f);
	}

	private void Update()
	{
		if (coolTimeDic.Count == 0)
			return;

		Window.BattleItemWindow window = itemWindow;
		List<E_USABLE_TYPE> ended = null;
		foreach (KeyValuePair<E_USABLE_TYPE, CoolTime> pair in coolTimeDic)
		{
			pair.Value.Remain -= Time.deltaTime;
			if (pair.Value.Remain <= 0f)
			{
				pair.Value.Remain = 0f;
				if (ended == null)
					ended = new List<E_USABLE_TYPE>();
				ended.Add(pair.Key);
			}

			Window.ItemWrapperClass slot;
			if (window != null && window.UIItemDic.TryGetValue(pair.Key, out slot))
				slot.FiilAmount = pair.Value.Duration > 0f ? pair.Value.Remain / pair.Value.Duration : 0f;
		}

		if (ended != null)
		{
			for (int i = 0; i < ended.Count; i++)
				coolTimeDic.Remove(ended[i]);
		}
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// One inventory change that a reply sends (bought, made, sold, used, upgraded ...): the item as
/// it is after the change. size is the count now held; 0 (or item_id 0) means the item is gone.
/// type is a Constants.ItemEnum.E_ItemUpdateType, position a Constants.InvenEnum.ItemPosition.
/// Public fields are the wire order that SFSObjectUtil.setSFSObjectToObjectData reads.
/// </summary>
public class DItemUpdate
{
	public long item_no;
	public int item_id;
	public byte type;
	public byte position;
	public short size;
	public byte costume_grade;
	public byte option1;
	public byte value1;
	public byte option2;
	public byte value2;
	public byte option3;
	public byte value3;
	public byte option4;
	public byte value4;

	public DItemUpdate() {}

	/// <summary>
	/// Applies the change to the player's inventory (item list or costume list, and the costume's
	/// options); an equipped item's count follows too.
	/// </summary>
	public void UpdateHelper()
	{
		SaveDataNamespace.PlayerData.UserInventoryData inven = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData;
		bool isCostume = position == (byte)Constants.InvenEnum.ItemPosition.Costume;
		List<UserItemData> list = isCostume ? inven.CostumeItemList : inven.ItemList;
		UserItemData current = list.Find(a => a.ItemDBID == item_no);

		if (size <= 0 || item_id == 0)
		{
			if (current != null)
			{
				list.Remove(current);
			}
			if (isCostume)
			{
				inven.RemoveCostumeOption(item_no);
			}
			return;
		}

		if (current == null)
		{
			list.Add(new UserItemData(item_id, size, item_no));
		}
		else
		{
			current.ItemCode = item_id;
			current.ItemCount = size;
		}

		foreach (UserItemData equip in inven.EquipItemDic.Values)
		{
			if (equip.ItemDBID == item_no)
			{
				equip.ItemCode = item_id;
				equip.ItemCount = size;
			}
		}

		if (isCostume)
		{
			inven.AddCostumeOption(item_no, new CostumeOption(this));
		}
	}
}

/*
 * Holds one equipped item from the server. UpdateHelper converts equip_type to an equip slot.
 * Unless the slot is None, it records the item with count 1 under that slot and stores its costume
 * options by item_no. GetCostumeOption builds the same option object without storing it.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DCharEquip
{
	public long item_no;
	public int item_id;
	public byte equip_type;
	public byte costume_grade;
	public byte option1;
	public byte value1;
	public byte option2;
	public byte value2;
	public byte option3;
	public byte value3;
	public byte option4;
	public byte value4;
	
	public DCharEquip() {}
	
    public void UpdateHelper()
    {
	    Constants.InvenEnum.EquipTarget equipTarget = GetEquipTarget();
	    if( equipTarget != Constants.InvenEnum.EquipTarget.None )
	    {
		    SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.Add(equipTarget, new UserItemData(item_id, 1, item_no));
            SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.AddCostumeOption(item_no, new CostumeOption(this));
	    }
    }
	
    public Constants.InvenEnum.EquipTarget GetEquipTarget()
    {
        return InventoryManager.Instance.NetworkByteToEquipTarget(equip_type, false);
    }

    public CostumeOption GetCostumeOption()
    {
        return new CostumeOption(this);
    }
}

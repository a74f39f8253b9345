/*
 * Holds one inventory entry and adds it to the saved inventory. Type 1 goes to the item list, type
 * 2 stores its costume options and goes to the costume list, and any other type is ignored.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DCharInven
{
	public long no;
	public int id;
	public short size;
	public byte type;
	public byte costume_grade;
	public byte option1;
	public byte value1;
	public byte option2;
	public byte value2;
	public byte option3;
	public byte value3;
	public byte option4;
	public byte value4;
	
	public DCharInven() {}
	
	public void UpdateHelper()
	{
		if( type == 1 )
			SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.Add(new UserItemData(id, size, no));
		else if( type == 2 )
		{
			SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.AddCostumeOption(no, new CostumeOption(this));
			SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.Add(new UserItemData(id, size, no));
		}
	}
}

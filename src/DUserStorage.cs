/// <summary>
/// One item kept in the account's storage (USER_INFO). Public fields are the wire order.
/// </summary>
public class DUserStorage
{
	public long item_no;
	public int item_id;
	public short size;

	public DUserStorage() {}

	public void UpdateHelper()
	{
		SaveDataManager.Instance.SaveData.StorageItemList.Add(new UserItemData(item_id, size, item_no));
	}
}

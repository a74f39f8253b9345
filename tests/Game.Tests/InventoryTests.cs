/*
 * Drives the bag and storage screens with taps on named objects. After each step it waits with
 * World.RunUntil for the client's state or for the server stub's received requests, then checks
 * the save data, the labels and the parameters of the request that was sent. Every test starts
 * from World.Town(). Bag reads the save's inventory data. Sent finds the newest extension request
 * of one protocol, or null when none has arrived.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The bag and the storage, from their openers in the town.
public class InventoryTests
{
	static SaveDataNamespace.PlayerData.UserInventoryData Bag
	{
		get { return SaveDataManager.Instance.m_PlayerData.m_UserInventoryData; }
	}

	/// <summary>
	/// Only the newest match counts, so a check made after a second ITEM_MOVE sees that move and
	/// not the first.
	/// </summary>
	static ServerRequest Sent(Protocol protocol)
	{
		return global::Boot.Server.Received.LastOrDefault(r => r.Kind == "extension" && r.Name == protocol.Key);
	}

	// The HUD takes touches once the town's loading screen has gone.
	static void OpenBag()
	{
		// The result is not asserted. If the button never becomes reachable within 30 seconds, the
		// tap is still tried and the visibility assert below fails.
		World.RunUntil(() => UICamera.IsReachable(global::Boot.Find("BtnBag")), 30f);
		World.Tap("BtnBag");
		Assert.True(World.RunUntil(() => UIManagerBase<InventoryUIManager>.IsVisible, 10f));
		// The condition is never true, so this always runs the full second, giving the opened bag
		// time before its slots are tapped.
		World.RunUntil(() => false, 1f);
	}

	[Fact]
	public void TheBagEquipsTheWeaponAndSellsIt()
	{
		World.Town();
		OpenBag();
		// The attack label is read before equipping, so the later NotEqual shows the equip changed
		// the shown stat.
		string atk = World.Label("Inventory UI(Clone)/UI Status/Atk Label");

		World.Tap("Inventory UI(Clone)/UI Item/Item_01");
		World.Tap("UI Item Info/Btn Equip");
		Assert.True(World.RunUntil(() => Bag.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon), 10f));
		// Parameter "1" carries the item's DB id (1001, the bag's first item), and "3" carries the
		// Equip mode as a byte.
		Assert.Equal(1001L, Sent(Protocol.ITEM_MOVE).Params.GetLong("1"));
		Assert.Equal((byte)Constants.InvenEnum.E_InvenItemMode.Equip, Sent(Protocol.ITEM_MOVE).Params.GetByte("3"));
		World.RunUntil(() => false, 1f);
		Assert.NotEqual(atk, World.Label("Inventory UI(Clone)/UI Status/Atk Label"));
		Assert.True(global::Boot.Find("UI Equip Left/Item Weapon/Icon").activeInHierarchy);

		World.Tap("UI Equip Left/Item Weapon");
		World.Tap("UI Item Info/Btn Delete");
		World.Tap("UI Item Delete/Btn Delete");
		Assert.True(World.RunUntil(() => Sent(Protocol.ITEM_SELL) != null, 10f));
		// Waiting on the gold label, rather than on the request alone, makes sure the sale's reply
		// has reached the screen before the equip slot is checked.
		Assert.True(World.RunUntil(() => World.Label("Inventory UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label") == "650", 10f));
		Assert.False(Bag.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon));
		Assert.Equal(1001L, Sent(Protocol.ITEM_SELL).Params.GetLong("1"));
	}

	// The pet book, the pets' second tab: a met pet's info shows its six skills.
	[Fact]
	public void ThePetBookShowsAMetPetsSixSkills()
	{
		World.Town();
		OpenBag();
		World.Tap("UI Tab/Tab/tabPet");
		World.Tap("UI Tab Detail/Tab Pet/tab_02");
		Assert.True(World.RunUntil(() => Sent(Protocol.PET_BOOK_LIST) != null, 10f));
		World.RunUntil(() => false, 2f);
		World.Tap("Draggable page 02/Pets/1");
		World.RunUntil(() => false, 1f);
		Assert.Equal("A776", World.Label("UI LibraryInfo/info/description label/Label (Grade)"));
		Assert.NotNull(global::Boot.Find("UI LibraryInfo/info/skill/06/Icon").GetComponent<UITexture>().mainTexture);
	}

	// Two expansions spend the 100 diamonds; the third row's price is then refused by the client.
	[Fact]
	public void ALockedBagRowIsBoughtWithDiamondsUntilNoneAreLeft()
	{
		World.Town();
		OpenBag();
		World.Tap("UI Item Lock/Lock_04");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// Cash goes 100, then 50, then 0, so each expansion costs 50. InventoryCount goes 12, then
		// 15, so each adds 3.
		Assert.True(World.RunUntil(() => Bag.InventoryCount == 12, 10f));
		Assert.Equal(311600004, Sent(Protocol.INVEN_STORAGE_EXPAND).Params.GetInt("1"));
		Assert.Equal("50", World.Label("Inventory UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label"));
		// The new slots open a second page, and the arrow below turns to it to reach the next
		// lock.
		Assert.Equal("1 / 2", World.Label("Inventory UI(Clone)/UI Inven/Object/Page Label"));

		World.Tap("UI Inven/Object/Inven Arrow R");
		World.Tap("UI Item Lock/Lock_01");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.Cash == 0 && Bag.InventoryCount == 15, 10f));
		World.Tap("UI Item Lock/Lock_02");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null
			&& World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A175), 10f));
		// This counts every expansion request received, not just the last, so the refused third
		// tap must have sent nothing.
		Assert.Equal(2, global::Boot.Server.Received.Count(r => r.Name == Protocol.INVEN_STORAGE_EXPAND.Key));
	}

	[Fact]
	public void TheStorageKeepsAnItemFromTheBagAndGivesItBack()
	{
		World.Town();
		World.Tap("NPC/Storage");
		Assert.True(World.RunUntil(() => UIManagerBase<StorageUIManager>.IsVisible, 10f));
		World.Tap("Storage UI(Clone)/UI Item/Item_01");
		World.Tap("Storage UI(Clone)/UI Item Info/Btn Keep");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.StorageItemList.Any(i => i.ItemDBID == 1001), 10f));
		Assert.Equal((byte)Constants.InvenEnum.E_InvenItemMode.Storage, Sent(Protocol.ITEM_MOVE).Params.GetByte("3"));
		Assert.True(global::Boot.Find("Storage UI(Clone)/UI Storage/Item_01/Icon").activeInHierarchy);
		Assert.DoesNotContain(Bag.ItemList, i => i.ItemDBID == 1001);

		World.Tap("Storage UI(Clone)/UI Storage/Item_01");
		World.Tap("Storage UI(Clone)/UI Item Info/Btn Keep");
		Assert.True(World.RunUntil(() => Bag.ItemList.Any(i => i.ItemDBID == 1001), 10f));
		// On the way back, the Storage mode is carried in parameter "2" instead of "3" as in the
		// keep move.
		Assert.Equal((byte)Constants.InvenEnum.E_InvenItemMode.Storage, Sent(Protocol.ITEM_MOVE).Params.GetByte("2"));
		Assert.Empty(SaveDataManager.Instance.SaveData.StorageItemList);
		// Once returned, the storage slot's icon object is gone, not just hidden.
		Assert.Null(global::Boot.Find("Storage UI(Clone)/UI Storage/Item_01/Icon"));
	}
}

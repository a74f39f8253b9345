using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The weapon, armor, accessory, usable and cash NPC shops, from their town NPCs. The stand-in
// answers the buys (BUY_ITEM) in the order of the README's shop tour, so a shop later in the tour
// is reached through the buys before it.
public class ShopTests
{
	[Fact]
	public void TheArmorShopSellsTheDearestSwordOnceAndThenSaysTheGoldIsTooLittle()
	{
		World.Town();
		open("NPC/Armor Shop", () => UIManagerBase<ArmorShopUIManager>.IsVisible);
		Assert.Equal("300", label("Armor Shop UI(Clone)/UI Item/Item_02/Price Label"));

		buy("UI Item/Item_02", 101100002);
		ServerRequest sent = buys().Single();
		Assert.Equal((byte)Protocol.BuyType.GOLD, sent.Params.GetByte("1"));
		Assert.Equal(101100002, sent.Params.GetInt("2"));
		Assert.Equal((short)1, sent.Params.GetShort("3"));
		Assert.Equal("200", label("Armor Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));

		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.Tap("UI Item/Item_02");
		World.Tap("UI Item Info/Btn Buy");
		Assert.Equal("A411", label("Armor Shop UI(Clone)/UI Item Purchase/Description Label"));
		Assert.False(UICamera.Click(Boot.Find("UI Item Purchase/Btn Buy")));
		World.RunUntil(() => false, 1f);
		Assert.Single(buys());
		Assert.Equal(200, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
	}

	[Fact]
	public void TheAccessoryShopSellsItsFirstListsItems()
	{
		World.Town();
		open("NPC/Accessory Shop", () => UIManagerBase<AccessoryShopUIManager>.IsVisible);
		buy("UI Item/Item_02", 101100002);
		Assert.Equal(101100002, buys().Single().Params.GetInt("2"));
		Assert.Equal("200", label("Accessory Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));
	}

	[Fact]
	public void TheWeaponShopSellsAStoneForCashAndListsTheBagsWeaponsToEnchant()
	{
		World.Town();
		armorSword();
		open("NPC/Weapon Shop", () => UIManagerBase<WeaponShopUIManager>.IsVisible);
		World.Tap("UI Tab/tab_02");
		buy("UI Item/Item_02", 316600002);
		ServerRequest sent = buys().Last();
		Assert.Equal((byte)Protocol.BuyType.CASH, sent.Params.GetByte("1"));
		Assert.Equal(316600002, sent.Params.GetInt("2"));
		Assert.Equal("490", label("Weapon Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label"));
		Assert.Equal("1", label("Weapon Shop UI(Clone)/UI Stone/Stone Weapon/Label"));

		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.Tap("UI Tab/tab_01");
		Assert.Equal(101100002, Boot.Find("Weapon Shop UI(Clone)/UI Item/Item_01").GetComponent<InventoryItemInfo>().ItemCode);
	}

	[Fact]
	public void TheUsableShopSellsAPotion()
	{
		World.Town();
		armorSword();
		weaponStone();
		open("NPC/Usable Shop", () => UIManagerBase<UsableShopUIManager>.IsVisible);
		buy("UI Item/Item_01", 309100001);
		Assert.Equal(309100001, buys().Last().Params.GetInt("2"));
		Assert.Equal("120", label("Usable Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));
	}

	[Fact]
	public void TheCashShopSellsABoxForCashAndOffersToOpenIt()
	{
		World.Town();
		armorSword();
		weaponStone();
		open("NPC/Usable Shop", () => UIManagerBase<UsableShopUIManager>.IsVisible);
		buy("UI Item/Item_01", 309100001);
		close("Btn OK", () => UIManagerBase<UsableShopUIManager>.IsVisible);
		open("NPC/Cash Shop", () => UIManagerBase<CashShopUIManager>.IsVisible);
		buy("UI Item/Item_01", 312600001);
		Assert.Equal((byte)Protocol.BuyType.CASH, buys().Last().Params.GetByte("1"));
		Assert.Equal("440", label("Cash Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label"));
		Assert.Equal("A849", label("Message Box UI(Clone)/Panel/Btn Yes/Yes Label"));
	}

	static void armorSword()
	{
		open("NPC/Armor Shop", () => UIManagerBase<ArmorShopUIManager>.IsVisible);
		buy("UI Item/Item_02", 101100002);
		close("Btn OK", () => UIManagerBase<ArmorShopUIManager>.IsVisible);
	}

	static void weaponStone()
	{
		open("NPC/Weapon Shop", () => UIManagerBase<WeaponShopUIManager>.IsVisible);
		World.Tap("UI Tab/tab_02");
		buy("UI Item/Item_02", 316600002);
		close("Btn OK", () => UIManagerBase<WeaponShopUIManager>.IsVisible);
	}

	static void open(string npc, Func<bool> visible)
	{
		World.Tap(npc);
		Assert.True(World.RunUntil(visible, 10f));
		World.RunUntil(() => false, 1f);
	}

	// The item's panel, its buy button, the purchase panel's buy button; then the bought item in the bag.
	static void buy(string slot, int itemCode)
	{
		int before = buys().Length;
		World.Tap(slot);
		World.Tap("UI Item Info/Btn Buy");
		World.Tap("UI Item Purchase/Btn Buy");
		Assert.True(World.RunUntil(() => buys().Length == before + 1 && InventoryManager.Instance.GetItemSize(itemCode, Constants.InvenEnum.E_InvenItemMode.Common) > 0, 10f));
	}

	static void close(string messageButton, Func<bool> visible)
	{
		World.Tap("Message Box UI(Clone)/Panel/" + messageButton);
		World.Tap("UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => !visible(), 10f));
		World.RunUntil(() => false, 2f);
	}

	static ServerRequest[] buys()
	{
		return Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == Protocol.BUY_ITEM.Key).ToArray();
	}

	static string label(string path)
	{
		return Boot.Find(path).GetComponent<UILabel>().text;
	}
}

/*
 * Drives the NPC shops by taps and checks two things: the requests received, filtered by command
 * name, and the gold, cash, labels and bag counts that result. The buy helper ties each tap
 * sequence to one new BUY_ITEM request and a rise in the item's bag count, so a test goes on only
 * after the answer has been applied. Tests that need a sword buy it at the armor shop first. The
 * weapon shop's upgrade and enchant then change that sword, database id 3001, into the item that
 * the usable-shop test dismantles.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The weapon, armor, accessory, usable and cash NPC shops, from their town NPCs. The stand-in
// answers each buy (BUY_ITEM) with its own item, in any order.
public class ShopTests
{
	[Fact]
	public void TheArmorShopSellsTheDearestSwordAndSaysTheGoldIsTooLittleForItsDearRing()
	{
		World.Town();
		open("NPC/Armor Shop", () => UIManagerBase<ArmorShopUIManager>.IsVisible);
		Assert.Equal("300", World.Label("Armor Shop UI(Clone)/UI Item/Item_02/Price Label"));

		buy("UI Item/Item_02", 101100002);
		// Single shows that exactly one BUY_ITEM went out; its parameters are the buy type, the
		// item code and a count of 1.
		ServerRequest sent = buys().Single();
		Assert.Equal((byte)Protocol.BuyType.GOLD, sent.Params.GetByte("1"));
		Assert.Equal(101100002, sent.Params.GetInt("2"));
		Assert.Equal((short)1, sent.Params.GetShort("3"));
		// The bar's gold is read after the answer is applied; the save data's gold is checked
		// against the same 300 further down.
		Assert.Equal("300", World.Label("Armor Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));

		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		// On the fifth tab, the second item's purchase panel shows the raw key A411 as its
		// description.
		step("UI Tab/tab_05");
		World.Tap("UI Item/Item_02");
		World.Tap("UI Item Info/Btn Buy");
		Assert.Equal("A411", World.Label("Armor Shop UI(Clone)/UI Item Purchase/Description Label"));
		// Click returns false, so the tap never reached the button; the one-second run gives any
		// stray request time to appear before the count is checked again.
		Assert.False(UICamera.Click(Boot.Find("UI Item Purchase/Btn Buy")));
		World.RunUntil(() => false, 1f);
		Assert.Single(buys());
		// Gold still at 300 confirms that the refused buy spent nothing.
		Assert.Equal(300, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
	}

	[Fact]
	public void TheAccessoryShopSellsARingAndThenAnEarringEachAnsweredWithItself()
	{
		World.Town();
		open("NPC/Accessory Shop", () => UIManagerBase<AccessoryShopUIManager>.IsVisible);
		buy("UI Item/Item_01", 310100001);
		Assert.Equal(310100001, buys().Single().Params.GetInt("2"));
		Assert.Equal("500", World.Label("Accessory Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));
		step("UI Tab/tab_02");
		// buys() now holds two requests, so the earring's request is taken with Last.
		buy("UI Item/Item_01", 308100001);
		Assert.Equal(308100001, buys().Last().Params.GetInt("2"));
	}

	[Fact]
	public void TheWeaponShopSellsAStoneForCashUpgradesTheBoughtSwordAndEnchantsIt()
	{
		World.Town();
		// The sword bought here becomes item 3001, which the upgrade and the enchant both work on.
		armorSword();
		open("NPC/Weapon Shop", () => UIManagerBase<WeaponShopUIManager>.IsVisible);
		World.Tap("UI Tab/tab_02");
		// The stone is paid in cash, not gold; afterwards the cash bar reads 90 and the stone
		// counter reads 1.
		buy("UI Item/Item_02", 316600002);
		ServerRequest sent = buys().Last();
		Assert.Equal((byte)Protocol.BuyType.CASH, sent.Params.GetByte("1"));
		Assert.Equal(316600002, sent.Params.GetInt("2"));
		Assert.Equal("90", World.Label("Weapon Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label"));
		Assert.Equal("1", World.Label("Weapon Shop UI(Clone)/UI Stone/Stone Weapon/Label"));
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");

		upgradeAndEnchant();
		// Both requests name the sword by its database id 3001; the enchant also carries
		// 101200002, and the item then reads 101201002.
		ServerRequest upgrade = requests(Protocol.RECIPE_UPGRADE).Single();
		Assert.Equal((short)3, upgrade.Params.GetShort("1"));
		Assert.Equal(3001L, upgrade.Params.GetLong("2"));
		ServerRequest enchant = requests(Protocol.ITEM_UPGRADE).Single();
		Assert.Equal(3001L, enchant.Params.GetLong("1"));
		Assert.Equal(101200002, enchant.Params.GetInt("2"));
		Assert.Equal(101201002, InventoryManager.Instance.GetItemByItemDBID(3001, Constants.InvenEnum.E_InvenItemMode.Common).ItemCode);
		Assert.Equal("230", World.Label("Weapon Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));
	}

	[Fact]
	public void TheUsableShopSellsAPotionRefusesToCraftWithoutMaterialsDismantlesTheSwordAndCraftsFromItsSouls()
	{
		World.Town();
		armorSword();
		open("NPC/Weapon Shop", () => UIManagerBase<WeaponShopUIManager>.IsVisible);
		step("UI Tab/tab_02");
		buy("UI Item/Item_02", 316600002);
		step("Message Box UI(Clone)/Panel/Btn OK");
		upgradeAndEnchant();
		// A null button skips the message box, because step has already dismissed it.
		close(null, () => UIManagerBase<WeaponShopUIManager>.IsVisible);

		open("NPC/Usable Shop", () => UIManagerBase<UsableShopUIManager>.IsVisible);
		buy("UI Item/Item_01", 309100001);
		Assert.Equal(309100001, buys().Last().Params.GetInt("2"));
		// Gold goes from 230 after the weapon shop to 220, so the potion cost 10.
		Assert.Equal("220", World.Label("Usable Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Gold Label"));
		step("Message Box UI(Clone)/Panel/Btn OK");

		step("UI Tab/tab_03");
		step("UI Item/Item_01");
		step("UI Item Info/Btn Buy");
		step("UI Making/Btn Making");
		// Without materials, making stops on the A856 message and sends no RECIPE_MAKE; the same
		// recipe succeeds below once dismantling has supplied the materials.
		Assert.Equal("A856", World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
		Assert.Empty(requests(Protocol.RECIPE_MAKE));
		step("Message Box UI(Clone)/Panel/Btn OK");

		step("UI Tab/tab_04");
		step("UI Item/Item_03");
		step("UI Item Info/Btn Buy");
		step("UI Disassemble/Btn Disassemble");
		Assert.True(World.RunUntil(() => Boot.Find("UI Disassemble Result/Btn Exit") != null, 10f));
		// The dismantled item is the enchanted sword 3001; it leaves two of 326200600 and no
		// 101201002.
		Assert.Equal(3001L, requests(Protocol.ITEM_DISMANTLE).Single().Params.GetLong("1"));
		Assert.Equal(2, InventoryManager.Instance.GetItemSize(326200600, Constants.InvenEnum.E_InvenItemMode.Common));
		Assert.Equal(0, InventoryManager.Instance.GetItemSize(101201002, Constants.InvenEnum.E_InvenItemMode.Common));
		step("UI Disassemble Result/Btn Exit");

		step("UI Tab/tab_03");
		step("UI Item/Item_01");
		step("UI Item Info/Btn Buy");
		step("UI Making/Btn Making");
		step("UI Making Popup/Btn Make");
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/Btn OK") != null, 10f));
		// Both short parameters of the make request are 1; the craft uses up both 326200600 and
		// brings the potion count to 12.
		ServerRequest make = requests(Protocol.RECIPE_MAKE).Single();
		Assert.Equal((short)1, make.Params.GetShort("1"));
		Assert.Equal((short)1, make.Params.GetShort("2"));
		Assert.Equal(12, InventoryManager.Instance.GetItemSize(309100001, Constants.InvenEnum.E_InvenItemMode.Common));
		Assert.Equal(0, InventoryManager.Instance.GetItemSize(326200600, Constants.InvenEnum.E_InvenItemMode.Common));
	}

	[Fact]
	public void TheCashShopSellsABoxForCashAndOpensIt()
	{
		World.Town();
		open("NPC/Cash Shop", () => UIManagerBase<CashShopUIManager>.IsVisible);
		buy("UI Item/Item_01", 312600001);
		Assert.Equal((byte)Protocol.BuyType.CASH, buys().Last().Params.GetByte("1"));
		Assert.Equal("50", World.Label("Cash Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label"));
		step("Message Box UI(Clone)/Panel/Btn Yes");
		step("UI Item Box/Btn Open");
		// Opening the box sends ITEM_USE_INVEN with the box's database id 3004; afterwards one
		// 315100001 is held and the box is gone.
		Assert.True(World.RunUntil(() => InventoryManager.Instance.GetItemSize(315100001, Constants.InvenEnum.E_InvenItemMode.Common) == 1, 10f));
		ServerRequest use = requests(Protocol.ITEM_USE_INVEN).Last();
		Assert.Equal(3004L, use.Params.GetLong("1"));
		Assert.Equal(312600001, use.Params.GetInt("2"));
		Assert.Equal(0, InventoryManager.Instance.GetItemSize(312600001, Constants.InvenEnum.E_InvenItemMode.Common));
	}

	// In the weapon shop: the upgrade tab's sword and its upgrade, then the enchant tab's sword and its enchant.
	static void upgradeAndEnchant()
	{
		// The upgrade runs first, so the enchant after it is sent with the upgraded code
		// 101200002.
		step("UI Tab/tab_03");
		step("UI Item/Item_01");
		step("UI Item Info/Btn Buy");
		step("UI Upgrade/Btn Upgrade");
		step("Message Box UI(Clone)/Panel/Btn Yes");
		step("Message Box UI(Clone)/Panel/Btn OK");
		step("UI Tab/tab_01");
		step("UI Item/Item_03");
		step("UI Item Info/Btn Buy");
		step("UI Inchant/Btn Inchant");
		step("Message Box UI(Clone)/Panel/Btn Yes");
		step("Message Box UI(Clone)/Panel/Btn OK");
	}

	static void armorSword()
	{
		// Buys the sword, then leaves through the message box's OK and the exit, and waits for the
		// shop to close before the next NPC tap.
		open("NPC/Armor Shop", () => UIManagerBase<ArmorShopUIManager>.IsVisible);
		buy("UI Item/Item_02", 101100002);
		close("Btn OK", () => UIManagerBase<ArmorShopUIManager>.IsVisible);
	}

	static void open(string npc, Func<bool> visible)
	{
		// Waits up to ten seconds for the manager to report visible, then one second more; a
		// RunUntil whose condition is always false just lets the game run for that long.
		World.Tap(npc);
		Assert.True(World.RunUntil(visible, 10f));
		World.RunUntil(() => false, 1f);
	}

	// The item's panel, its buy button, the purchase panel's buy button; then the bought item in the bag.
	static void buy(string slot, int itemCode)
	{
		// Counts taken before the taps make the wait relative, so the helper works no matter how
		// many buys came earlier.
		int before = buys().Length;
		int held = InventoryManager.Instance.GetItemSize(itemCode, Constants.InvenEnum.E_InvenItemMode.Common);
		World.Tap(slot);
		World.Tap("UI Item Info/Btn Buy");
		World.Tap("UI Item Purchase/Btn Buy");
		Assert.True(World.RunUntil(() => buys().Length == before + 1 && InventoryManager.Instance.GetItemSize(itemCode, Constants.InvenEnum.E_InvenItemMode.Common) > held, 10f));
	}

	static void close(string messageButton, Func<bool> visible)
	{
		if (messageButton != null)
		{
			World.Tap("Message Box UI(Clone)/Panel/" + messageButton);
		}
		World.Tap("UI Tab Bar/Exit");
		// Waits for the shop to close, then two more seconds so the town is ready for the next NPC
		// tap.
		Assert.True(World.RunUntil(() => !visible(), 10f));
		World.RunUntil(() => false, 2f);
	}

	static ServerRequest[] buys()
	{
		return requests(Protocol.BUY_ITEM);
	}

	static ServerRequest[] requests(Protocol command)
	{
		// Keeps only extension requests whose name is the command's key; ToArray takes a snapshot,
		// so callers query again after each wait.
		return Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == command.Key).ToArray();
	}

	// A tap and a moment for what it opens, as the typed commands wait.
	static void step(string path)
	{
		World.Tap(path);
		World.RunUntil(() => false, 1f);
	}
}

using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The diamond shop from the money bar's gold button in the bag, as the typed commands
// reach it. (The store purchase is tested in AccountTests.)
public class DiamondShopTests
{
	// A touch once the object takes one.
	static void touch(string path)
	{
		Assert.True(World.RunUntil(() => UICamera.IsReachable(Boot.Find(path)), 20f), path);
		World.Tap(path);
	}

	const string MESSAGE = "Message Box UI(Clone)/Panel/No Item/Message Label";
	const string BAR = "Inventory UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar";

	[Fact]
	public void GoldBoughtWithDiamondsIsSentAndTheMoneyBarShowsTheNewBalances()
	{
		World.Town();
		touch("BtnBag");
		Assert.True(World.RunUntil(() => UIManagerBase<InventoryUIManager>.IsVisible, 10f));
		touch(BAR);
		touch(BAR + "/Btn BuyGold");
		Assert.True(World.RunUntil(() => UIManagerBase<GlobalPurchaseUIManager>.IsVisible, 10f));
		Assert.True(World.RunUntil(() => Boot.Find("Item List/0/Sprite Icon") != null, 5f));
		Assert.Equal("Gold_01", Boot.Find("Item List/0/Sprite Icon").GetComponent<UISprite>().spriteName);

		// 5000 diamonds are more than the guest holds: the code's message, and nothing is sent.
		touch("Item List/1");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A226), 5f));
		touch("Message Box UI(Clone)/Panel/Btn OK");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == null, 5f));

		touch("Item List/0");
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label(BAR + "/Gold Label") == "1600", 10f));
		Assert.Equal("90", World.Label(BAR + "/Cash Label"));
		ServerRequest buy = Assert.Single(Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == Protocol.BUY_DIA_SHOP_GOLD.Key));
		Assert.Equal(1, buy.Params.GetInt("1"));
		Assert.Equal(90, SaveDataManager.Instance.SaveData.Cash);
	}

	// The event package that the mission screen offers in the town (from the dungeon hub): the
	// step-1 item at its discount, bought with diamonds.
	[Fact]
	public void TheMissionScreenOffersTheEventPackageWhoseItemIsBoughtAtItsDiscount()
	{
		World.Town();
		touch("NPC/Dungeon");
		touch("dungeonList/01");
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label("UI Event Package Popup/Label Price") == "90", 20f));
		Assert.Equal("150", World.Label("UI Event Package Popup/Label Before Price"));

		touch("UI Event Package Popup/Btn Buy");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A178), 5f));
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A181), 10f));
		ServerRequest buy = Assert.Single(Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == Protocol.BUY_EVENT_POPUP_ITEM.Key));
		Assert.Equal(311600002, buy.Params.GetInt("2"));
		Assert.Equal(10, SaveDataManager.Instance.SaveData.Cash);
		Assert.False(UIManagerBase<EventPackageUIManager>.IsVisible);
	}

	// A VIP ticket bought in the cash shop's VIP tab and used from the bag: the VIP time arrives, the
	// HUD's VIP buff shows, and its tap opens the VIP popup.
	[Fact]
	public void AVIPTicketFromTheCashShopMakesTheGuestVIPAndTheHUDBuffOpensTheVIPPopup()
	{
		World.Town();
		World.EquipSword();
		touch("NPC/Cash Shop");
		touch("UI Tab/tab_02");
		touch("UI Item/Item_01");
		touch("UI Item Info/Btn Buy");
		touch("UI Item Purchase/Btn Buy");
		Assert.True(World.RunUntil(() => InventoryManager.Instance.GetItemSize(317100001, Constants.InvenEnum.E_InvenItemMode.Common) == 1, 10f));
		touch("Message Box UI(Clone)/Panel/Btn OK");
		touch("UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => !UIManagerBase<CashShopUIManager>.IsVisible, 10f));

		touch("BtnBag");
		Assert.True(World.RunUntil(() => UIManagerBase<InventoryUIManager>.IsVisible, 10f));
		World.RunUntil(() => false, 1f);
		string slot = Enumerable.Range(1, 9).Select(i => "Inventory UI(Clone)/UI Item/Item_0" + i)
			.First(p => Boot.Find(p).GetComponent<InventoryItemInfo>().ItemCode == 317100001);
		touch(slot);
		touch("UI Item Info/Btn Equip");
		touch("UI Item Box/Btn Open");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.IsVIP, 10f));
		Assert.Equal(317100001, Boot.Server.Received.Last(r => r.Name == Protocol.ITEM_USE_INVEN.Key).Params.GetInt("2"));
		touch("Message Box UI(Clone)/Panel/Btn OK");
		touch("Inventory UI(Clone)/UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => !UIManagerBase<InventoryUIManager>.IsVisible, 10f));

		touch("UI Buff/5_VIPBuff");
		Assert.True(World.RunUntil(() => UIManagerBase<GlobalVIPMessageBox>.IsVisible, 10f));
	}
}

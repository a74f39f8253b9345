using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The stamina popup (issue 24) as a dungeon start opens it when the action points fall short. The
// guest's 10 points cover chapter 1's stage, so the start is made through the call that the start
// button makes (MissionHelper.StartMission) for a quest of 50 points, with the weapon equipped from
// the bag as a start requires.
public class StaminaTests
{
	const string MESSAGE = "Message Box UI(Clone)/Panel/No Item/Message Label";

	static void touch(string path)
	{
		Assert.True(World.RunUntil(() => UICamera.IsReachable(Boot.Find(path)), 20f), path);
		World.Tap(path);
	}

	static string key(Constants.Localize.E_LocalizeKey k)
	{
		return NGUILocalization.instance.Get(k);
	}

	[Fact]
	public void AStartShortOfPointsOffersThePotionsOneIsBoughtWithDiamondsAndUsedForItsPoints()
	{
		World.Town();
		touch("BtnBag");
		Assert.True(World.RunUntil(() => UIManagerBase<InventoryUIManager>.IsVisible, 10f));
		touch("Inventory UI(Clone)/UI Item/Item_01");
		touch("UI Item Info/Btn Equip");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon), 10f));

		bool started = false;
		QuestData quest = new QuestData();
		quest.NeedActionPoint = quest.NeedVIPActionPoint = 50;
		MissionHelper.StartMission(0, false, quest, null, () => started = true);
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == key(Constants.Localize.E_LocalizeKey.A309), 5f));
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => UIManagerBase<GlobalAPPopupUIManager>.IsVisible, 10f));
		Assert.Equal("x0", World.Label("UI ACP Use Popup/Label ACP Number 01"));
		Assert.False(started);

		// The full potion: none held and 150 diamonds are more than the guest holds.
		touch("UI ACP Use Popup/Btn Use 01");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == key(Constants.Localize.E_LocalizeKey.A211), 5f));
		touch("Message Box UI(Clone)/Panel/Btn No");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == null, 5f));

		// The light potion: bought with 10 diamonds, then used; the HUD shows the points it gives.
		touch("UI ACP Use Popup/Btn Use 02");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == string.Format(key(Constants.Localize.E_LocalizeKey.A210), LanguageUtil.ToText(0), 10), 5f));
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label("UI ACP Use Popup/Label ACP Number 02") == "x1", 10f));
		ServerRequest buy = Boot.Server.Received.Last(r => r.Kind == "extension" && r.Name == Protocol.BUY_ITEM.Key);
		Assert.Equal(311600001, buy.Params.GetInt("2"));
		Assert.Equal((byte)Protocol.BuyType.CASH, buy.Params.GetByte("1"));
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == null, 5f));

		touch("UI ACP Use Popup/Btn Use 02");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == string.Format(key(Constants.Localize.E_LocalizeKey.A212), LanguageUtil.ToText(0)), 5f));
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == key(Constants.Localize.E_LocalizeKey.A214), 10f));
		Assert.Equal(311600001, Boot.Server.Received.Last(r => r.Kind == "extension" && r.Name == Protocol.ITEM_USE_INVEN.Key).Params.GetInt("2"));
		Assert.Equal(20, ActionPointManager.Instance.ActionPoint);
		Assert.StartsWith("20/", World.Label("UI Status/Label Action Point"));
	}
}

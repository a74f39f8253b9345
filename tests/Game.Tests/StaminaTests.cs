using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The stamina popup as a dungeon start opens it when the action points fall short: chapter
// 1's first stage cleared (its start takes 5 of the guest's 10 points), its second stage asks 50.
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
		QuestTests.EnterStage();
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		World.Tap("Anchor/btn Auto");
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 120f));
		touch("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => MissionUIManager.IsVisible && Boot.Find("Stage 02/Mission") != null, 30f));
		// The map reopens the cleared stage's start popup (ResultClearWindow): closed first.
		touch("UI Start Popup/Btn Cancel");
		Assert.Equal(5, ActionPointManager.Instance.ActionPoint);

		touch("Stage 02/Mission");
		touch("UI Start Popup/Btn Start");
		touch("Offset(Friend)/0000/Btn Select");
		touch("UI Accompany Popup/Btn Enter");
		Assert.True(World.RunUntil(() => World.Label(MESSAGE) == key(Constants.Localize.E_LocalizeKey.A309), 5f));
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => UIManagerBase<GlobalAPPopupUIManager>.IsVisible, 10f));
		Assert.Equal("x0", World.Label("UI ACP Use Popup/Label ACP Number 01"));
		Assert.DoesNotContain(Boot.Server.Received, r => r.Name == Protocol.QUEST_START.Key && r.Params.GetShort("1") == 1020);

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
		Assert.Equal(15, ActionPointManager.Instance.ActionPoint);
		Assert.StartsWith("15/", World.Label("UI Status/Label Action Point"));
	}
}

using System;
using System.Collections.Generic;
using GameServer;
using SaveDataNamespace;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;
using static Constants.InvenEnum;

// The player's data through src's own code: the game logs in to the game-server stand-in, joins
// with a character as JOIN_GAME_MAP's reply gives it, and then buys items and spends action
// points; every reply is JSON text given to the stand-in.
public class PlayerDataTests : IDisposable
{
	const int POTION = 309100001;   // an HP potion: stacks
	const int SWORD = 101100001;    // a one-handed sword: one a slot

	// SERVER_SYNC_TIME's answer: the server's clock reads this (ms since 1970) at the sync.
	const long SERVER_NOW = 1767225600000;

	Server m_Server;
	NetworkManager m_Network;

	public void Dispose()
	{
		if (m_Server != null)
		{
			m_Server.Stop();
		}
	}

	// ---- the job: buying an item ----

	[Fact]
	public void BuyingAPotionPutsTheRepliedStackInTheBagAndLeavesTheRepliedGold()
	{
		World.Reset();
		// 500 gold, two potions in the bag, linked to the HP potion slot.
		enterTown("'money': 500, 'inven_cnt': { 'byte': 20 }, 'hp': " + POTION,
			"{ '0': { 'long': 11 }, '1': " + POTION + ", '2': { 'short': 2 }, '3': { 'byte': 1 } }",
			"'19': { 'params': { '0': { 'byte': 1 }, '1': { 'byte': 0 }, '2': 440, "
			+ "'3': [ { '0': { 'long': 11 }, '1': " + POTION + ", '4': { 'short': 5 } } ] } }");
		bool? result = null;
		InventoryManager.Instance.OnResultBuy = ok => result = ok;

		InventoryManager.Instance.BuyItem(Protocol.BuyType.GOLD, POTION, 3);
		Assert.True(World.RunUntil(() => result.HasValue));

		Assert.True(result.Value);
		ServerRequest sent = lastRequest("19");
		Assert.Equal((byte)Protocol.BuyType.GOLD, sent.Params.GetByte("1"));
		Assert.Equal(POTION, sent.Params.GetInt("2"));
		Assert.Equal((short)3, sent.Params.GetShort("3"));
		Assert.Equal(440, player().m_UserCharacterData.Gold);
		Assert.Equal(5, InventoryManager.Instance.GetItemSize(POTION, E_InvenItemMode.Inven));
		Assert.Single(player().m_UserInventoryData.ItemList);
		Assert.Equal(5, player().m_UserInventoryData.EquipItemDic[EquipTarget.HPPotion].ItemCount);
	}

	// ---- the job: spending action points and their refill ----

	[Fact]
	public void ActionPointsComeBackOverTimeAndASpendNeedsThemHeld()
	{
		World.Reset();
		// 3 points counted 10 minutes and 5 seconds before the sync: two have come back since.
		enterTown("'p_action': 3, 'action_dt': { 'long': " + (SERVER_NOW - 605000) + " }", "", "");
		ActionPointManager ap = ActionPointManager.Instance;
		// As CharacterStatus sets it from the level's status row.
		ap.MaxAP = 10;

		Assert.Equal(5, ap.CurrentAP);
		Assert.True(ap.UseAP(4));
		Assert.Equal(1, ap.CurrentAP);
		Assert.False(ap.UseAP(2));
		Assert.Equal(1, ap.CurrentAP);
		// The five seconds already waited towards the next point are kept (04:55, less the
		// seconds the test has taken since the sync).
		Assert.StartsWith("04:5", ap.IncTime);
	}

	// ---- the rules under them ----

	[Fact]
	public void ARefusedBuyLeavesTheGoldAndTheBagAsTheyWere()
	{
		World.Reset();
		enterTown("'money': 50, 'inven_cnt': { 'byte': 20 }", "",
			"'19': { 'params': { '0': { 'byte': " + ResultCode.NOT_ENOUGHT_GOLD.Key + " } } }");
		bool? result = null;
		InventoryManager.Instance.OnResultBuy = ok => result = ok;

		InventoryManager.Instance.BuyItem(Protocol.BuyType.GOLD, POTION, 1);
		Assert.True(World.RunUntil(() => result.HasValue));

		Assert.False(result.Value);
		Assert.Equal(50, player().m_UserCharacterData.Gold);
		Assert.Empty(player().m_UserInventoryData.ItemList);
	}

	[Fact]
	public void AFullBagTakesOnlyMoreOfAStackAndAStackStopsAtTheLimit()
	{
		World.Reset();
		// Two slots, both taken: a sword and a potion stack one short of the limit.
		enterTown("'inven_cnt': { 'byte': 2 }",
			"{ '0': { 'long': 1 }, '1': " + SWORD + ", '2': { 'short': 1 }, '3': { 'byte': 1 } }, "
			+ "{ '0': { 'long': 2 }, '1': " + POTION + ", '2': { 'short': " + (InventoryManager.MAX_STACK_COUNT - 1) + " }, '3': { 'byte': 1 } }",
			"'19': { 'params': { '0': { 'byte': 1 }, '1': { 'byte': 0 }, '2': 0, "
			+ "'3': [ { '0': { 'long': 2 }, '1': " + POTION + ", '4': { 'short': " + InventoryManager.MAX_STACK_COUNT + " } } ] } }");
		InventoryManager inventory = InventoryManager.Instance;

		Assert.False(inventory.IsItemAddAble(E_InvenItemMode.Inven, SWORD, false));
		Assert.True(inventory.IsItemAddAble(E_InvenItemMode.Inven, POTION, false));

		bool? result = null;
		inventory.OnResultBuy = ok => result = ok;
		inventory.BuyItem(Protocol.BuyType.GOLD, POTION, 1);
		Assert.True(World.RunUntil(() => result.HasValue));

		Assert.Equal(InventoryManager.MAX_STACK_COUNT, inventory.GetItemSize(POTION, E_InvenItemMode.Inven));
		Assert.False(inventory.IsItemAddAble(E_InvenItemMode.Inven, POTION, false));
	}

	[Fact]
	public void APotionBoughtAndUsedCanRaiseThePointsAboveTheMaxWhereNoneComeBack()
	{
		World.Reset();
		enterTown("'p_action': 2, 'action_dt': { 'long': " + SERVER_NOW + " }", "",
			"'86': { 'params': { '0': { 'byte': 1 }, '4': 15, '5': { 'long': " + (SERVER_NOW - 3600000) + " } } }");
		ActionPointManager ap = ActionPointManager.Instance;
		ap.MaxAP = 10;
		bool? result = null;
		InventoryManager.Instance.OnResultBuy = ok => result = ok;

		InventoryManager.Instance.BuyItemAndUse(Protocol.BuyType.CASH, POTION);
		Assert.True(World.RunUntil(() => result.HasValue));

		// An hour since the count, and still 15: nothing comes back above the max.
		Assert.Equal(15, ap.CurrentAP);
		Assert.True(ap.IsFullAP);
		Assert.Equal(string.Empty, ap.IncTime);
		// Spent from above the max down below it, the wait for the next point starts now.
		Assert.True(ap.UseAP(8));
		Assert.Equal(7, ap.CurrentAP);
		Assert.Equal("05:00", ap.IncTime);
	}

	[Fact]
	public void LongAgoCountedPointsRefillOnlyUpToTheMax()
	{
		World.Reset();
		enterTown("'p_action': 3, 'action_dt': { 'long': " + (SERVER_NOW - 86400000) + " }", "", "");
		ActionPointManager ap = ActionPointManager.Instance;
		ap.MaxAP = 10;

		Assert.Equal(10, ap.CurrentAP);
		Assert.True(ap.IsFullAP);
	}

	// ---- the start: boot scene, login, join ----

	// Builds the boot scene's managers, starts the server stand-in with the login, the sync, the
	// join (DCharInfo fields named in charInfo, DCharInven records in inven) and the extra command
	// replies given, logs in and joins. JSON is written with ' for ".
	void enterTown(string charInfo, string inven, string commands)
	{
		string json = "{ 'zones': { '*': { 'data': {} } }, 'commands': { "
			+ "'2': { 'params': { '0': { 'byte': 1 }, '1': { 'long': " + SERVER_NOW + " } } }, "
			+ "'17': { 'params': { '0': { 'byte': 1 }, '2': " + charInfoObject(charInfo) + ", '4': [ " + inven + " ] } }"
			+ (commands.Length > 0 ? ", " + commands : "") + " } }";
		m_Server = new Server(json.Replace('\'', '"'));
		m_Server.Start(0);
		SmartFox.HostMap["*"] = "127.0.0.1:" + m_Server.Port;

		GameObject boot = new GameObject("Boot");
		boot.AddComponent<LogoManager>().LogoTime = 1e6f;
		m_Network = boot.AddComponent<NetworkManager>();
		boot.AddComponent<LoginManager>();
		boot.AddComponent<SaveDataManager>();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<QuestManager>();
		managers.AddComponent<StatusDataManager>();
		managers.AddComponent<ItemDataManager>().ItemDataDic = itemTable();

		// NetworkManager.Start (the first frame) forgets the server info of another server type.
		Engine.Frame();
		m_Network.mServerInfo.SetData("game1.example", 9933, 9933, 1, "1", false, 0, "tester");
		m_Network.mLoginState = NetworkManager.LoginState.InGameConnect;
		Assert.True(World.RunUntil(() => m_Network.DelayTime != 0));

		bool joined = false;
		SFSObject join = SFSObject.NewInstance();
		join.PutInt("1", 7);
		Protocol.JOIN_GAME_MAP.Send((bool isSuccess, SFSObject reply, ResultCode rCode) =>
		{
			// As CharacterWindow.onResponseJoinGameMap fills the save data.
			m_Network.mLoginState = NetworkManager.LoginState.TownEnter;
			SaveDataManager.Instance.SaveIndex = 0;
			SaveDataManager.Instance.SaveData.SaveDataList.Clear();
			SaveDataManager.Instance.SaveData.SaveDataList.Add(new PlayerData());
			DCharInfo info = new DCharInfo();
			SFSObjectUtil.setSFSObjectToObjectData(reply.GetSFSObject("2"), info);
			ISFSArray items = reply.GetSFSArray("4");
			for (int i = 0; i < items.Count; i++)
			{
				DCharInven item = new DCharInven();
				SFSObjectUtil.setSFSObjectToObjectData(items.GetSFSObject(i), item);
				item.UpdateHelper();
			}
			InventoryManager.Instance.Reload();
			info.UpdateHelper();
			joined = isSuccess;
		}, join);
		Assert.True(World.RunUntil(() => joined));
	}

	// DCharInfo in wire order; the fields not named are 0.
	static string charInfoObject(string named)
	{
		string[] fields = { "cid", "name", "job", "level", "exp", "money", "inven_cnt", "p_skill", "p_buddy", "honor_point",
			"p_action", "action_dt", "face", "hair", "hair_color", "hp", "mp", "food", "buff_food", "guild_id" };
		string obj = named;
		for (int i = 0; i < fields.Length; i++)
		{
			obj = obj.Replace("'" + fields[i] + "'", "'" + i + "'");
		}
		return "{ '0': 7, '1': 'Tester', '2': { 'byte': 1 }, '3': { 'byte': 1 }, " + obj + " }";
	}

	// The two items of the tests, as ItemDataManager's loader builds them from the item table.
	static Dictionary<int, ItemData.Item> itemTable()
	{
		Dictionary<int, ItemData.Item> table = new Dictionary<int, ItemData.Item>();
		ItemData.UsableItem potion = new ItemData.UsableItem();
		potion.Num = POTION;
		potion.E_Type = Constants.ItemEnum.E_ITEM_TYPE.HPPotion;
		potion.IsItemOverlap = true;
		table.Add(POTION, potion);
		ItemData.EquipItem sword = new ItemData.EquipItem();
		sword.Num = SWORD;
		sword.E_Type = Constants.ItemEnum.E_ITEM_TYPE.OneHand;
		table.Add(SWORD, sword);
		return table;
	}

	static PlayerData player()
	{
		return SaveDataManager.Instance.m_PlayerData;
	}

	ServerRequest lastRequest(string cmd)
	{
		ServerRequest found = null;
		foreach (ServerRequest r in m_Server.Received)
		{
			if (r.Kind == "extension" && r.Name == cmd)
			{
				found = r;
			}
		}
		Assert.NotNull(found);
		return found;
	}

}

using System.Linq;
using UnityEngine;
using Xunit;

// The league, from the PvP hub that the town's PvP NPC opens, with the bag's sword equipped.
public class LeagueTests
{
	[Fact]
	public void TheLeagueJoinsAndShowsItsTable()
	{
		World.Town();
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("BtnBag")), 30f);
		World.Tap("BtnBag");
		World.Tap("Inventory UI(Clone)/UI Item/Item_01");
		World.Tap("UI Item Info/Btn Equip");
		World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon), 10f);
		World.Tap("Inventory UI(Clone)/UI Tab Bar/Exit");
		World.RunUntil(() => !UIManagerBase<InventoryUIManager>.IsVisible, 10f);
		World.Tap("NPC/PvP");
		World.RunUntil(() => Boot.Find("League UI/base/Schedule/Label (Start)") != null
			&& Boot.Find("League UI/base/Schedule/Label (Start)").GetComponent<UILabel>().text != "", 10f);
		World.Tap("League UI/base/Btn Entrance");
		World.Tap("UI League Title/Btn League Start");
		Assert.True(World.RunUntil(() => Boot.Find("Item List/01/Label Name") != null, 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.LEAGUE_JOIN.Key);
		Assert.Equal("Rival1", Boot.Find("Item List/01/Label Name").GetComponent<UILabel>().text);
	}
}

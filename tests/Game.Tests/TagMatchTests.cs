using System.Linq;
using UnityEngine;
using Xunit;

// The tag match, from the PvP hub that the town's PvP NPC opens.
public class TagMatchTests
{
	[Fact]
	public void TheTagMatchAsksForARivalWithTheChosenCompanion()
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
		World.RunUntil(() => Boot.Find("TagMach UI/base/Schedule/Label (Start)") != null
			&& Boot.Find("TagMach UI/base/Schedule/Label (Start)").GetComponent<UILabel>().text != "", 10f);
		World.Tap("TagMach UI/base/Btn Entrance");
		Assert.True(World.RunUntil(() => UIManagerBase<TagMatchUIManager>.Instance != null && UIManagerBase<TagMatchUIManager>.Instance.mQuestData != null, 10f));
		int ap = ActionPointManager.Instance.CurrentAP;

		// the challenge opens the companions; one chosen, the entry spends the match's action points
		World.Tap("Character Info UI/base/Btn Challenge");
		World.Tap("Offset(Friend)/0000/Btn Select");
		World.Tap("UI Accompany Popup/Btn Enter");
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.REQUEST_MATCH_PVPTAG.Key), 5f));
		Assert.Equal(2, Boot.Server.Received.Last(r => r.Name == Protocol.REQUEST_MATCH_PVPTAG.Key).Params.GetInt("2"));
		Assert.Equal(ap - 5, ActionPointManager.Instance.CurrentAP);

		// no rival found: the code's message, and the screen is back to its challenge
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1321), Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label").GetComponent<UILabel>().text);
		Assert.Equal(MultiDungeonManager.DungeonState.None, MultiDungeonManager.Instance.DGState);
	}
}

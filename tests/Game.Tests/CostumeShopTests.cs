/*
 * Each test opens the shop from the town NPC, picks a tab and taps its first item, which enters it
 * in the preview window's equip data by slot and dresses the preview model's bones. Two tests then
 * total the basket on the bill and buy: a bill the cash covers spends it and sends
 * PURCHASE_ALL_CASH_ITEM, and a dearer one shows a message and sends nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The costume shop, from its town NPC: a costume tried on and bought with the basket.
public class CostumeShopTests
{
	[Fact]
	public void ACostumeTriedOnAndBoughtLeavesTheCashAndLandsInTheCostumeBag()
	{
		World.Town();
		World.Tap("NPC/Costume Shop");
		Assert.True(World.RunUntil(() => UIManagerBase<CostumeShopUIManager>.IsVisible, 10f));
		World.Tap("Tab Costume/tab_02");
		World.Tap("Costume Shop UI(Clone)/UI Item/Item_01");
		// Tab 2's first item fills the BeautyFace preview slot, and the preview model gets a
		// helmet under its hem bone.
		Assert.Equal(318100, UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace].ItemCode);
		Assert.NotNull(Boot.Find("Player UI/UIPlayer/armor/Bip01/p_pt_hem/helmet"));

		World.Tap("Btn Total Purchase");
		Assert.Equal("100", Boot.Find("UI Item Bill/Label/Label Total Price").GetComponent<UILabel>().text);
		World.Tap("UI Item Bill/Btn Buy");
		// The bill's 100 is exactly the guest's cash, so success shows as the cash reaching 0.
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.Cash == 0, 10f));
		var sent = global::Boot.Server.Received.Last(r => r.Name == Protocol.PURCHASE_ALL_CASH_ITEM.Key);
		// The purchase names only the one tried-on item code.
		Assert.Equal(new[] { 318100 }, sent.Params.GetIntArray("1"));
		Assert.Contains(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList, c => c.ItemCode == 318100);
		// The shop's own cash bar is refreshed to match the spent cash.
		Assert.Equal("0", Boot.Find("Costume Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ACostumeArmorTriedOnWearsTheFaceAndHairOnItsBones()
	{
		World.Town();
		World.Tap("NPC/Costume Shop");
		World.Tap("Tab Costume/tab_03");
		World.Tap("Costume Shop UI(Clone)/UI Item/Item_01");
		// Tab 3's first item fills the CostumeArmor preview slot; the face and hair objects hang
		// under their own bones.
		Assert.Equal(121100, UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.CostumeArmor].ItemCode);
		Assert.NotNull(Boot.Find("Player UI/UIPlayer/armor/Bip01/p_pt_face/face"));
		Assert.NotNull(Boot.Find("Player UI/UIPlayer/armor/Bip01/p_pt_hair/hair"));
	}

	[Fact]
	public void ABasketDearerThanTheCashOpensThePurchasePromptAndBuysNothing()
	{
		World.Town();
		World.Tap("NPC/Costume Shop");
		World.Tap("Tab Costume/tab_04");
		World.Tap("Costume Shop UI(Clone)/UI Item/Item_01");
		World.Tap("Btn Total Purchase");
		World.Tap("UI Item Bill/Btn Buy");
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 10f));
		// The message key shown for a basket the cash cannot cover.
		Assert.Equal("A175", Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label").GetComponent<UILabel>().text);
		Assert.DoesNotContain(global::Boot.Server.Received, r => r.Name == Protocol.PURCHASE_ALL_CASH_ITEM.Key);
		// The refused buy leaves the guest's 100 cash untouched.
		Assert.Equal(100, SaveDataManager.Instance.SaveData.Cash);
	}
}

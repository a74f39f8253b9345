/*
 * Both tests start from the pet shop NPC in town. The first buys the first item with all the cash
 * and checks the PET_BUY request, the new pet 7004, the cash label and the message box. It then
 * sets that pet into the first slot from the bag and checks PET_SLOT_CHANGE and the pet that
 * follows the character. The second checks that compose takes no click with one pet chosen, then
 * composes pets 7001 and 7002 into 7005.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The pet shop, from its town NPC: a pet bought (and set into a slot from the bag, so that it follows the
// player); two pets composed, the compose refused with one.
public class PetShopTests
{
	[Fact]
	public void APetBoughtLeavesTheCashJoinsThePetsAndSetIntoASlotFollowsThePlayer()
	{
		World.Town();
		World.Tap("NPC/Pet Shop");
		Assert.True(World.RunUntil(() => UIManagerBase<PetShopUIManager>.IsVisible, 10f));
		World.Tap("Pet Shop UI(Clone)/UI Item/Item_01");
		World.Tap("Pet Shop UI(Clone)/UI Item Info/Btn Buy");
		World.Tap("Pet Shop UI(Clone)/UI Item Purchase/Btn Buy");
		// The wait ends once the reply has been applied; here the whole starting cash is spent.
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.Cash == 0, 10f));
		var sent = global::Boot.Server.Received.Last(r => r.Name == Protocol.PET_BUY.Key);
		// The request names the pet by its id 1001 as a short, and the pet manager then holds it
		// under database id 7004.
		Assert.Equal(1001, sent.Params.GetShort("1"));
		Assert.Equal(1001, NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(7004).PetID);
		Assert.Equal("0", Boot.Find("Pet Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label").GetComponent<UILabel>().text);
		// The message label holds the key A422 itself.
		Assert.Equal("A422", Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label").GetComponent<UILabel>().text);

		// set into the first slot from the bag's pet tab, it follows the player in the town
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.Tap("Pet Shop UI(Clone)/UI Tab Bar/Exit");
		// The bag button is only tapped once it can be reached after leaving the shop.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("BtnBag")), 30f);
		World.Tap("BtnBag");
		World.Tap("tabPet");
		World.Tap("Inventory UI(Clone)/UI Item/Item_03");
		World.Tap("Inventory UI(Clone)/UI Pet Info/Btn Accompany");
		// Equip Image/01 is the first slot, which matches link index 0 below.
		World.Tap("UI Pet Bottom/Equip Image/01");
		World.Tap("Inventory UI(Clone)/UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => global::Boot.Server.Received.Any(r => r.Name == Protocol.PET_SLOT_CHANGE.Key), 10f));
		// The last PET_SLOT_CHANGE sends pet 7004 as a long under key 1.
		Assert.Equal(7004L, global::Boot.Server.Received.Last(r => r.Name == Protocol.PET_SLOT_CHANGE.Key).Params.GetLong("1"));
		int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		// The pet AI is found by the player's character id, which ties the linked pet to that
		// character.
		Assert.Equal(cid, NonCreateSingleton<PetManager>.Instance.GetPetAI(cid).CID);
		Assert.Equal(7004L, NonCreateSingleton<PetManager>.Instance.GetLinkPet(0).PetDBID);
	}

	[Fact]
	public void OnePetCannotBeComposedAndTwoAreComposedIntoANewOne()
	{
		World.Town();
		World.Tap("NPC/Pet Shop");
		World.Tap("Pet Shop UI(Clone)/UI Tab/tab_03");
		World.Tap("Pet Shop UI(Clone)/UI Item/Item_01");
		World.Tap("Pet Shop UI(Clone)/UI Pet Info Popup/Btn Accompany");
		// With one pet chosen, Click returns false, so Btn Compose takes no click yet.
		Assert.False(UICamera.Click(Boot.Find("UI Compose/Window/Btn Compose")));

		World.Tap("Pet Shop UI(Clone)/UI Item/Item_02");
		World.Tap("Pet Shop UI(Clone)/UI Pet Info Popup/Btn Accompany");
		World.Tap("UI Compose/Window/Btn Compose");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/Reward/Item Message Label") != null, 15f));
		var sent = global::Boot.Server.Received.Single(r => r.Name == Protocol.PET_COMPOSE.Key);
		// PET_COMPOSE sends the source pets' database ids in order, 7001 under key 1 and 7002
		// under key 2.
		Assert.Equal(new long[] { 7001, 7002 }, new[] { sent.Params.GetLong("1"), sent.Params.GetLong("2") });
		// The source pet 7001 leaves the pet list, and the new entry 7005 holds pet id 1002.
		Assert.Null(NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(7001));
		Assert.Equal(1002, NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(7005).PetID);
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

// The pet shop, from its town NPC: a pet bought.
public class PetShopTests
{
	[Fact]
	public void APetBoughtLeavesTheCashAndJoinsThePets()
	{
		World.Town();
		World.Tap("NPC/Pet Shop");
		Assert.True(World.RunUntil(() => UIManagerBase<PetShopUIManager>.IsVisible, 10f));
		World.Tap("Pet Shop UI(Clone)/UI Item/Item_01");
		World.Tap("Pet Shop UI(Clone)/UI Item Info/Btn Buy");
		World.Tap("Pet Shop UI(Clone)/UI Item Purchase/Btn Buy");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.Cash == 200, 10f));
		var sent = global::Boot.Server.Received.Last(r => r.Name == Protocol.PET_BUY.Key);
		Assert.Equal(1001, sent.Params.GetShort("1"));
		Assert.Equal(1001, NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(7004).PetID);
		Assert.Equal("200", Boot.Find("Pet Shop UI(Clone)/UI Tab Bar/Tab Bar/Cash Bar/Cash Label").GetComponent<UILabel>().text);
		Assert.Equal("A422", Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label").GetComponent<UILabel>().text);
	}
}

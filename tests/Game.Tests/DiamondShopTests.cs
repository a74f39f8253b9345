using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The diamond shop from the HUD's cash notice and the VIP popup from the HUD's VIP buff (issue 24),
// as the typed commands reach them. (The store purchase is tested in AccountTests.)
public class DiamondShopTests
{
	// A touch once the object takes one.
	static void touch(string path)
	{
		Assert.True(World.RunUntil(() => UICamera.IsReachable(Boot.Find(path)), 20f), path);
		World.Tap(path);
	}

	static string message()
	{
		GameObject label = Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void GoldBoughtWithDiamondsIsSentAndCreditedAndAVIPSeesItsTime()
	{
		World.Town();
		touch("Notice Panel/1_Cash");
		Assert.True(World.RunUntil(() => UIManagerBase<GlobalPurchaseUIManager>.IsVisible, 10f));
		touch("Global Purchase/Tab/TabGold");
		Assert.Equal("Gold_01", Boot.Find("Item List/0/Sprite Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("5,000", Boot.Find("Item List/1/Label Price").GetComponent<UILabel>().text);

		// 5000 diamonds are more than the guest holds: the code's message, and nothing is sent.
		touch("Item List/1");
		Assert.True(World.RunUntil(() => message() == NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A226), 5f));
		touch("Message Box UI(Clone)/Panel/Btn OK");
		Assert.True(World.RunUntil(() => message() == null, 5f));

		touch("Item List/0");
		touch("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold == 1000, 10f));
		ServerRequest buy = Assert.Single(Boot.Server.Received.Where(r => r.Kind == "extension" && r.Name == Protocol.BUY_DIA_SHOP_GOLD.Key));
		Assert.Equal(1, buy.Params.GetInt("1"));
		Assert.Equal(90, SaveDataManager.Instance.SaveData.Cash);
		World.RunUntil(() => message() == string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A228), 1000), 5f);
		Assert.Equal(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A228), 1000), message());
		touch("Message Box UI(Clone)/Panel/Btn OK");
		touch("Global Purchase/Tab/BtnExit");
		Assert.True(World.RunUntil(() => !UIManagerBase<GlobalPurchaseUIManager>.IsVisible, 10f));

		touch("UI Buff/5_VIPBuff");
		Assert.True(World.RunUntil(() => UIManagerBase<GlobalVIPMessageBox>.IsVisible, 10f));
		Assert.NotNull(Boot.Find("VIP Message Box UI(Clone)/Label Ramain Time"));
	}
}

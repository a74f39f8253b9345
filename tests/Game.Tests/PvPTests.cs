using System.Linq;
using UnityEngine;
using Xunit;

// The PvP hub, the league and the tag match, from the town's PvP NPC.
public class PvPTests
{
	[Fact]
	public void ThePvPHubAsksForTheOpenTimesAndOpensItsEntriesWithin()
	{
		World.Town();
		World.Tap("NPC/PvP");
		Assert.True(World.RunUntil(() => Boot.Find("League UI/base/Schedule/Label (Start)") != null
			&& Boot.Find("League UI/base/Schedule/Label (Start)").GetComponent<UILabel>().text != "", 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.REQUEST_OPEN_INFO_PVP.Key);
		Assert.Equal(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1096), Boot.Find("League UI/base/Btn Entrance/Label").GetComponent<UILabel>().text);

		// no weapon equipped: the league is refused with the code's message
		World.Tap("League UI/base/Btn Entrance");
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A319), Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label").GetComponent<UILabel>().text);
		Assert.True(UIManagerBase<PvPUIManager>.IsVisible);
	}
}

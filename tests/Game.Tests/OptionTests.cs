using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The town's options (BtnOption), the support page's web view and the exit popup (the back key).
public class OptionTests
{
	/// <summary>
	/// The toggles show their state as sprite swaps, for example Base Controller B or btnInfoOn, so
	/// this reads the sprite name at a scene path.
	/// </summary>
	static string sprite(string path)
	{
		return Boot.Find(path).GetComponent<UISprite>().spriteName;
	}

	/// <summary>
	/// Counts every received request under this protocol's key, whatever its kind, so a repeated
	/// send counts twice.
	/// </summary>
	static int sent(Protocol protocol)
	{
		return Boot.Server.Received.Count(r => r.Name == protocol.Key);
	}

	// The HUD takes no button while its entry animation plays.
	static void openOptions()
	{
		World.RunUntil(() => false, 3f);
		World.Tap("BtnOption");
		// The later taps are only made once Btn Okay exists, which shows that the option screen
		// has been built.
		Assert.True(World.RunUntil(() => Boot.Find("Option Town/Town/Btn Okay") != null, 10f));
	}

	[Fact]
	public void TheTownOptionsSetPushControlImageAndVolumeKeptAcrossRunsAndDeleteTheAccountAfterItsConfirm()
	{
		World.Town();
		openOptions();
		World.Tap("Option Town/Town/Btn Alarm");
		Assert.Equal("ON", World.Label("Option Town/Town/Btn Alarm/Label"));
		World.Tap("Option Town/Town/Btn Controller");
		// The controller change asks for a confirm first, and only Btn Yes switches the button's
		// sprite.
		World.Tap("Option Controller Change/btnYes");
		Assert.Equal("Base Controller B", sprite("Option Town/Town/Btn Controller/Background"));
		World.Tap("Option Town/Town/Btn Info");
		// The image toggle goes through a message box, and its sprite may only change later, so
		// the next line waits; the last USER_IMG_ONOFF request must carry 1 under key 1.
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => sprite("Option Town/Town/Btn Info/Background") == "btnInfoOn", 10f));
		Assert.Equal(1, Boot.Server.Received.Last(r => r.Name == Protocol.USER_IMG_ONOFF.Key).Params.GetByte("1"));
		// the music gauge, full at first, dragged three quarters of its width to the left
		Program.Command("drag \"Option Town/Town/Gage Bgm\" -150 0");
		// The gauge starts full at 1.0, and a drag of three quarters leaves 1.0 - 0.75 = 0.25.
		Assert.Equal(0.25f, NonCreateSingleton<OptionManager>.Instance.BGMVolume);
		World.Tap("Option Town/Town/Btn Okay");
		// Okay has to do both things before the wait ends: hide the screen and send
		// PUSH_REGISTERED exactly once.
		Assert.True(World.RunUntil(() => !UIManagerBase<OptionUIManager>.IsVisible && sent(Protocol.PUSH_REGISTERED) == 1, 10f));

		// the delete's confirm cancelled leaves the account; confirmed, it goes and the title shows
		openOptions();
		// When the screen reopens, the gauge shows the stored 0.25 rather than starting full.
		Assert.Equal(0.25f, Boot.Find("Option Town/Town/Gage Bgm").GetComponent<UIScrollBar>().scrollValue);
		World.Tap("Option Town/Town/Btn Withdraw");
		World.Tap("Message Box UI(Clone)/Panel/Btn No");
		World.RunUntil(() => Boot.Find("Message Box UI(Clone)") == null, 5f);
		// A declined confirm sends no ACCOUNT_DROP and leaves the option screen up.
		Assert.Equal(0, sent(Protocol.ACCOUNT_DROP));
		Assert.True(UIManagerBase<OptionUIManager>.IsVisible);
		World.Tap("Option Town/Town/Btn Withdraw");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// The test knows the title is back when Btn Guest appears.
		Assert.True(World.RunUntil(() => Boot.Find("Btn Guest") != null, 20f));
		Assert.Equal(1, sent(Protocol.ACCOUNT_DROP));

		// the next start, on the same device: the options as they were set, and no login by itself
		string data = Engine.DataRoot;
		World.Reset();
		Boot.Start(data, Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), null);
		Assert.True(World.RunUntil(() => Boot.Find("Btn Guest") != null, 20f));
		World.RunUntil(() => false, 3f);
		Assert.DoesNotContain(Boot.Server.Received, r => r.Kind == "login");
		Assert.Equal(0.25f, NonCreateSingleton<OptionManager>.Instance.BGMVolume);
		Assert.True(NonCreateSingleton<OptionManager>.Instance.AutoTargeting);
	}

	[Fact]
	public void TheSupportPageOpensInTheWebViewAndClosesAndTheBackKeysPopupClosesOrQuits()
	{
		World.Town();
		openOptions();
		// Console output is redirected so the web view's call can be matched, and the finally
		// restores it even if the wait fails.
		StringWriter output = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(output);
		try
		{
			World.Tap("Option Town/Town/Btn Company");
			Assert.True(World.RunUntil(() => output.ToString().Contains("CallFromJS[https://support.example/hc/en-us/requests/new]"), 10f));
		}
		finally
		{
			System.Console.SetOut(console);
		}
		Assert.True(UIManagerBase<WebViewUIManager>.IsVisible);
		// While the web view shows, the chat camera is off and the option buttons beneath it can't
		// be reached.
		Assert.False(Boot.Find("Chat UI(Clone)/Camera").GetComponent<Camera>().enabled);
		Assert.False(UICamera.IsReachable(Boot.Find("Option Town/Town/Btn Battery")));
		World.Tap("UI Web Bar Cancel/Btn Cancel");
		// Cancel has to both hide the web view manager and remove its clone, and then the chat
		// camera comes back on.
		Assert.True(World.RunUntil(() => !UIManagerBase<WebViewUIManager>.IsVisible && Boot.Find("WebView UI(Clone)") == null, 10f));
		Assert.True(Boot.Find("Chat UI(Clone)/Camera").GetComponent<Camera>().enabled);
		World.Tap("Option Town/Town/Btn Okay");
		Assert.True(World.RunUntil(() => !UIManagerBase<OptionUIManager>.IsVisible, 10f));

		Engine.KeyDown(KeyCode.Escape);
		World.Tap("UI Exit Box/Btn No");
		Assert.True(World.RunUntil(() => Boot.Find("Exit UI(Clone)") == null, 10f));
		// Escape opens the exit box; No closes it without quitting, while a second Escape followed
		// by Yes sets IsQuitting.
		Assert.False(Engine.IsQuitting);
		Engine.KeyDown(KeyCode.Escape);
		World.Tap("UI Exit Box/Btn Yes");
		Assert.True(World.RunUntil(() => Engine.IsQuitting, 10f));
	}
}

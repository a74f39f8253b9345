using System;
using System.IO;
using System.Linq;
using GameServer;
using GooglePlayGames;
using Prime31;
using UnityEngine;
using Xunit;

// The account jobs through the plug-in stand-ins, as the host's boot scene joins them: the Google
// Play sign-in that the title starts, and a store purchase made from the cash shop.
public class AccountTests : IDisposable
{
	const string SKU = "dia_pack_100";
	const string SHOP_VIEW = "Public/UI/GlobalPurchase/Global Purchase UI";

	Func<string, GameObject> m_Views;

	public void Dispose()
	{
		if (m_Views != null)
		{
			Engine.PrefabViewLoader = m_Views;
		}
	}

	static void start(string replies, string account)
	{
		World.Reset();
		string data = Path.Combine(Path.GetTempPath(), "account-test-" + Guid.NewGuid().ToString("N"));
		global::Boot.Start(data, replies ?? Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json"), account);
	}

	static ServerRequest[] received(string kind, string name)
	{
		return global::Boot.Server.Received.Where(r => r.Kind == kind && (name == null || r.Name == name)).ToArray();
	}

	static string messageBoxText()
	{
		GameObject label = global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	// ---- the Google Play sign-in ----

	[Fact]
	public void WithAnAccountNamedTheFirstRunSignsInWithGooglePlayAndLogsInToTheAuthZoneAsIt()
	{
		start(null, "g-player-7");

		// The title's auto login, 3 s after it opens: on a first run it goes straight to Google Play,
		// and the login runs on through the auth zone and the game zone to the data files.
		Assert.True(World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad, 30f));
		LoginManager login = NonCreateSingleton<LoginManager>.Instance;
		Assert.Equal(LoginManager.E_LoginType.GooglePlus, login.LoginType);
		Assert.Equal("g-player-7", login.LoginID);
		ServerRequest auth = received("login", null)[0];
		Assert.Equal(AuthConnector.AUTH_ZONE, auth.Name);
		// The account's token from the sign-in, and no guest UUID.
		Assert.Equal(PlayGamesPlatform.Instance.GetIdToken(), auth.Params.GetUtfString("2"));
		Assert.False(auth.Params.ContainsKey("3"));
		Assert.Null(global::Boot.Find("UI Login/Btn GooglePlus"));
		// Remembered for the next start's auto login (LoginManager sees the state in its next Update).
		Engine.Frame();
		Assert.Equal((int)LoginManager.E_LoginType.GooglePlus, PlayerPrefs.GetInt("LOGIN_TYPE"));
	}

	[Fact]
	public void WithNoAccountNamedTheSignInIsRefusedAndTheTitleOffersTheLoginButtons()
	{
		start(null, null);

		Assert.True(World.RunUntil(() => global::Boot.Find("UI Login/Btn GooglePlus") != null, 10f));
		Assert.NotNull(global::Boot.Find("Btn Guest"));
		Assert.Equal(1, PlayerPrefs.GetInt("CHECK_LOGOUT"));

		// The Google button is refused the same way: the buttons come back and nothing logs in.
		Assert.True(UICamera.Click(global::Boot.Find("UI Login/Btn GooglePlus")));
		World.RunUntil(() => false, 1f);
		Assert.NotNull(global::Boot.Find("UI Login/Btn GooglePlus"));
		Assert.Equal(LoginManager.E_LoginState.None, NonCreateSingleton<LoginManager>.Instance.LoginState);
		Assert.Equal(NetworkManager.LoginState.None, NonCreateSingleton<NetworkManager>.Instance.mLoginState);
		Assert.Empty(received("login", null));
	}

	// ---- log out from the town's options, then in again ----

	[Fact]
	public void LoggedOutFromTheOptionsTheGuestLogsInAgainThroughTheAuthZoneAndTheGameZone()
	{
		World.Town();
		World.RunUntil(() => false, 3f);
		World.Tap("BtnOption");
		World.Tap("Option Town/Town/Btn InputLogin");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => global::Boot.Find("Btn Guest") != null, 20f));
		int before = received("login", null).Length;

		// The second auth login is answered as the auth zone's (its LOGIN_SERVER_INFO), so the game
		// zone's login, the data check and the touch to start follow.
		World.Tap("Btn Guest");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.FinishedFilesLoad
			&& global::Boot.Find("Btn Touch Screen") != null, 30f));
		ServerRequest[] again = received("login", null).Skip(before).ToArray();
		Assert.Equal(2, again.Length);
		Assert.Equal(AuthConnector.AUTH_ZONE, again[0].Name);
		Assert.NotEqual(AuthConnector.AUTH_ZONE, again[1].Name);
		Assert.Equal(LoginManager.E_LoginType.Guest, NonCreateSingleton<LoginManager>.Instance.LoginType);
		// The touch to start, with the last character's data dropped at the title, lists the characters anew.
		World.Tap("Btn Touch Screen");
		Assert.True(World.RunUntil(() => World.Label("JobSelectPanel/1/Select/Name Label") == "Guest1", 30f));
	}

	// ---- the store purchase from the cash shop ----

	// The boot scene with the game connection open (as NetworkManager opens it once the auth server
	// has named the game server) and a reply to BUY_DIA_SHOP_DIA of 1300 diamonds held; then the
	// cash shop opened on its cash tab as the screens open it (its view: the panel that it finds
	// by name).
	void openCashShop()
	{
		start(("{ 'zones': { '*': { 'data': {} } }, 'commands': { '" + Protocol.BUY_DIA_SHOP_DIA.Key + "': { 'params': { '0': { 'byte': 1 }, '1': 1300 } } } }").Replace('\'', '"'), null);
		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		Engine.Frame();
		network.mServerInfo.SetData("game1.example", 9933, 9933, 1, "game1", false, 0, "account-key");
		network.mLoginState = NetworkManager.LoginState.InGameConnect;
		Assert.True(World.RunUntil(() => received("extension", Protocol.RESOURCE_VERSION.Key).Length > 0, 10f));

		m_Views = Engine.PrefabViewLoader;
		Func<string, GameObject> views = m_Views;
		Engine.PrefabViewLoader = delegate(string path)
		{
			if (path != SHOP_VIEW)
			{
				return views(path);
			}
			GameObject asset = Engine.CreateAsset("Global Purchase UI", null, true);
			asset.AddComponent<GlobalPurchaseUIManager>();
			Engine.CreateAsset("Global Purchase", asset.transform, true).AddComponent<UIPanel>();
			return asset;
		};
		UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, delegate
		{
			UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash);
		});
		Assert.NotNull(global::Boot.Find("Global Purchase/Content/Item List"));
	}

	[Fact]
	public void AStorePurchaseThatIsNotPaidEndsInThePurchaseFailedMessageAndCreditsNothing()
	{
		openCashShop();

		// As the shop's Yes on a store entry starts it.
		InAppPurchaseManager.Instance.purchaseConsumableProduct(SKU);
		Assert.True(World.RunUntil(() => messageBoxText() != null, 5f));
		Assert.Equal(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A227), messageBoxText());
		World.RunUntil(() => false, 1f);
		Assert.Empty(received("extension", Protocol.BUY_DIA_SHOP_DIA.Key));
		Assert.Equal(0, SaveDataManager.Instance.SaveData.Cash);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("IAP_PENDING_PURCHASE"));
	}

	[Fact]
	public void APaidStorePurchaseIsConsumedSentToTheServerWithItsReceiptAndCredited()
	{
		openCashShop();
		string consumed = null;
		Action<GooglePurchase> onConsumed = p => consumed = p.productId;
		GoogleIABManager.consumePurchaseSucceededEvent += onConsumed;
		try
		{
			GoogleIAB.payNextPurchase(SKU);
			InAppPurchaseManager.Instance.purchaseConsumableProduct(SKU);
			Assert.True(World.RunUntil(() => SaveDataManager.Instance.SaveData.Cash == 1300, 5f));
		}
		finally
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= onConsumed;
		}

		Assert.Equal(SKU, consumed);
		ServerRequest buy = Assert.Single(received("extension", Protocol.BUY_DIA_SHOP_DIA.Key));
		Assert.Equal(SKU, buy.Params.GetUtfString("4"));
		Assert.Contains("\"productId\":\"" + SKU + "\"", buy.Params.GetUtfString("5"));
		// Credited: the purchase leaves the waiting list, and the shop shows the diamonds gained.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("IAP_PENDING_PURCHASE"));
		Assert.True(World.RunUntil(() => messageBoxText() != null, 5f));
		Assert.Equal(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A229, 1300), messageBoxText());
	}
}

using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;
using GooglePlayGames;

using UnityEngine;

/// <summary>
/// The account side of the login: which platform the player signs in with (Facebook, Google Play,
/// or a guest identified by a UUID kept on the device), the values that platform hands back
/// (account id, access token, profile picture), and the start of NetworkManager's login state
/// machine once the sign-in is done. The last login that got through to the resource check is
/// remembered, so AutoLogin repeats it on the next start; Logout forgets it and goes back to the
/// title.
/// </summary>
public class LoginManager : NonCreateSingleton<LoginManager>
{
	public enum E_LoginType
	{
		NONE,
		Guest,
		FaceBook,
		GooglePlus,
		GameCenter,
		InputLogin,
	}

	/// <summary>
	/// The platform sign-in: None before it starts (and after a failure or a logout), SignIn while
	/// the platform answers, LoggedIn once the server login has got through.
	/// </summary>
	public enum E_LoginState
	{
		None,
		SignIn,
		ServerLogin,
		LoggedIn,
	}

	/// <summary>
	/// The messages of the title's popup (TitlePopupWindow.PopUpState).
	/// </summary>
	public enum E_LoginPopUpState
	{
		None,
		LateCharNone,
		LateServerNone,
		RegisterSameID,
		RequestAccepted,
		NetworkError,
	}

	// PlayerPrefs keys. CHECK_LOGOUT is the one TitleUIManager reads: 0 until the player logs out.
	private const string KEY_UUID = "UUID";
	private const string KEY_LOGIN_TYPE = "LOGIN_TYPE";
	private const string KEY_CHECK_LOGOUT = "CHECK_LOGOUT";

	private static readonly List<string> FACEBOOK_PERMISSIONS = new List<string> { "public_profile", "email" };

	private E_LoginType m_LoginType = E_LoginType.NONE;
	private string m_LoginID = string.Empty;
	private string m_AccessToken = string.Empty;
	private string m_ProfileURL = string.Empty;

	private NetworkManager.LoginState m_LastNetworkState = NetworkManager.LoginState.None;

	// Profile pictures already downloaded, by URL (see ImageFromURL).
	private Dictionary<string, Texture> m_ImageCache = new Dictionary<string, Texture>();

	public E_LoginState LoginState { get; set; }

	/// <summary>
	/// Guest while NetworkManager plays as a guest (the title's guest button sets only that flag),
	/// otherwise the platform of the current sign-in.
	/// </summary>
	public E_LoginType LoginType
	{
		get
		{
			return IsGuestMode ? E_LoginType.Guest : m_LoginType;
		}
	}

	public bool IsGuestMode
	{
		get
		{
			NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
			return network != null && network.IsGuestMode;
		}
	}

	/// <summary>
	/// The device's own id for guest play: made once and kept in PlayerPrefs, so the same guest
	/// account is found again on every start.
	/// </summary>
	public string UUID
	{
		get
		{
			string uuid = PlayerPrefs.GetString(KEY_UUID);
			if (string.IsNullOrEmpty(uuid))
			{
				uuid = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(KEY_UUID, uuid);
				PlayerPrefs.Save();
			}
			return uuid;
		}
	}

	/// <summary>The platform's account id (empty for a guest).</summary>
	public string LoginID { get { return m_LoginID; } }

	/// <summary>The token the platform gave at sign-in, sent to the auth server.</summary>
	public string AccessToken { get { return m_AccessToken; } }

	/// <summary>The player's profile picture on the platform (empty when it has none).</summary>
	public string ProfileURL { get { return m_ProfileURL; } }

	// Game Center's identity check. This build has no Game Center, so they stay empty.
	public string PublicKeyURL { get { return string.Empty; } }
	public string Signature { get { return string.Empty; } }
	public string Salt { get { return string.Empty; } }
	public string TimeStamp { get { return string.Empty; } }

	private void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
		LoginState = E_LoginState.None;
	}

	/// <summary>
	/// Watches the login state machine: reaching the end of the file load (or the character
	/// screen) means the login went through, and only then is it remembered.
	/// </summary>
	private void Update()
	{
		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		if (network == null)
		{
			return;
		}

		NetworkManager.LoginState state = network.mLoginState;
		if (state == m_LastNetworkState)
		{
			return;
		}
		m_LastNetworkState = state;

		if ((state == NetworkManager.LoginState.FinishedFilesLoad || state == NetworkManager.LoginState.Enter) && LoginState != E_LoginState.LoggedIn)
		{
			onLoginSucceeded();
		}
		else if (state == NetworkManager.LoginState.None && LoginState == E_LoginState.LoggedIn)
		{
			// Back at the title (GoToTitle): the next login starts over.
			LoginState = E_LoginState.None;
		}
	}

	/// <summary>
	/// Called by the title 3 seconds after it opens: repeats the remembered login, or offers the
	/// login buttons when there is none.
	/// </summary>
	public void AutoLogin()
	{
		E_LoginType saved = (E_LoginType)PlayerPrefs.GetInt(KEY_LOGIN_TYPE, (int)E_LoginType.NONE);
		Constants.Log("[AutoLogin] saved login: ", saved);
		if (saved == E_LoginType.NONE || !Enum.IsDefined(typeof(E_LoginType), saved))
		{
			showLoginButtons();
			return;
		}
		Login(saved);
	}

	/// <summary>
	/// Signs in with the given platform, then starts the server login (SessionCheck).
	/// </summary>
	public void Login(E_LoginType loginType)
	{
		Constants.Log("[Login] ", loginType);
		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		if (network == null)
		{
			Constants.LogError("NetworkManager is missing");
			return;
		}

		m_LoginType = loginType;
		LoginState = E_LoginState.SignIn;
		network.IsGuestMode = loginType == E_LoginType.Guest;

		switch (loginType)
		{
			case E_LoginType.Guest:
				m_LoginID = string.Empty;
				m_AccessToken = string.Empty;
				m_ProfileURL = string.Empty;
				startServerLogin();
				break;
			case E_LoginType.FaceBook:
				if (FB.IsInitialized)
				{
					facebookLogin();
				}
				else
				{
					FB.Init(facebookLogin);
				}
				break;
			case E_LoginType.GooglePlus:
				PlayGamesPlatform.Activate().Authenticate(onGoogleAuthenticate);
				break;
			default:
				// Game Center and the typed-in login are not offered in this build.
				Constants.LogError("Login type not available: ", loginType);
				loginFailed();
				break;
		}
	}

	/// <summary>
	/// Signs out of the platform, forgets the remembered login and goes back to the title, where
	/// the login buttons are offered. The guest UUID stays on the device.
	/// </summary>
	public void Logout()
	{
		Constants.Log("[Logout] ", LoginType);
		if (m_LoginType == E_LoginType.FaceBook)
		{
			FB.LogOut();
		}
		else if (m_LoginType == E_LoginType.GooglePlus)
		{
			PlayGamesPlatform.Instance.SignOut();
		}

		DeleteLoginData();
		m_LoginType = E_LoginType.NONE;
		LoginState = E_LoginState.None;
		PlayerPrefs.SetInt(KEY_CHECK_LOGOUT, 1);
		PlayerPrefs.Save();

		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		if (network != null)
		{
			network.IsGuestMode = false;
			// In the next frame: a server reply's handler (ACCOUNT_DROP) calls this, and GoToTitle
			// empties the handler queue that the reply's dispatch still works on.
			network.AutoGoToTitle(0f);
		}
	}

	/// <summary>
	/// Forgets the remembered login and the platform's values.
	/// </summary>
	public void DeleteLoginData()
	{
		PlayerPrefs.DeleteKey(KEY_LOGIN_TYPE);
		PlayerPrefs.Save();
		m_LoginID = string.Empty;
		m_AccessToken = string.Empty;
		m_ProfileURL = string.Empty;
	}

	/// <summary>
	/// Loads the picture at url into the UITexture on go. With isNewTexture false a picture
	/// already loaded for that url is shared; with true a texture of its own is made (the caller
	/// then destroys it itself). An empty url, or a download that fails, leaves the texture as it
	/// is.
	/// </summary>
	public void ImageFromURL(string url, GameObject go, bool isNewTexture = true)
	{
		if (string.IsNullOrEmpty(url) || go == null)
		{
			return;
		}
		StartCoroutine(loadImage(url, go, isNewTexture));
	}

	private IEnumerator loadImage(string url, GameObject go, bool isNewTexture)
	{
		Texture texture = null;
		if (!isNewTexture && m_ImageCache.TryGetValue(url, out texture) && texture != null)
		{
			setTexture(go, texture);
			yield break;
		}

		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Constants.Log("[ImageFromURL] ", url, ": ", www.error);
			yield break;
		}

		texture = new Texture2D();
		texture.name = url;
		if (!isNewTexture)
		{
			m_ImageCache[url] = texture;
		}
		setTexture(go, texture);
	}

	private void setTexture(GameObject go, Texture texture)
	{
		// The object may have gone while the picture downloaded.
		if (go == null)
		{
			return;
		}
		UITexture uiTexture = go.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			uiTexture.mainTexture = texture;
		}
	}

	private void facebookLogin()
	{
		FB.LogInWithReadPermissions(FACEBOOK_PERMISSIONS, onFacebookLogin);
	}

	private void onFacebookLogin(ILoginResult result)
	{
		if (result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled || result.AccessToken == null)
		{
			Constants.Log("[Login] Facebook refused: ", result == null ? "no result" : result.Error);
			loginFailed();
			return;
		}

		m_LoginID = result.AccessToken.UserId;
		m_AccessToken = result.AccessToken.TokenString;
		m_ProfileURL = "https://graph.facebook.com/" + m_LoginID + "/picture?type=normal";
		startServerLogin();
	}

	private void onGoogleAuthenticate(bool success)
	{
		if (!success)
		{
			Constants.Log("[Login] Google Play refused");
			loginFailed();
			return;
		}

		m_LoginID = PlayGamesPlatform.Instance.GetUserId();
		m_AccessToken = PlayGamesPlatform.Instance.GetIdToken() ?? string.Empty;
		m_ProfileURL = string.Empty;
		startServerLogin();
	}

	/// <summary>
	/// Hands over to NetworkManager: SessionCheck leads to the auth server, then the game server.
	/// A GoToTitle left the machine at None; stepping through None restarts it if it stopped
	/// elsewhere.
	/// </summary>
	private void startServerLogin()
	{
		NetworkManager network = NonCreateSingleton<NetworkManager>.Instance;
		LoginState = E_LoginState.ServerLogin;
		if (network.mLoginState != NetworkManager.LoginState.None)
		{
			network.mLoginState = NetworkManager.LoginState.None;
		}
		network.mLoginState = NetworkManager.LoginState.SessionCheck;
	}

	/// <summary>
	/// The platform refused: the player picks again from the buttons. CHECK_LOGOUT is set so the
	/// title shows them instead of starting the Google login once more.
	/// </summary>
	private void loginFailed()
	{
		m_LoginType = E_LoginType.NONE;
		LoginState = E_LoginState.None;
		m_LoginID = string.Empty;
		m_AccessToken = string.Empty;
		m_ProfileURL = string.Empty;
		PlayerPrefs.SetInt(KEY_CHECK_LOGOUT, 1);
		PlayerPrefs.Save();
		showLoginButtons();
	}

	private void onLoginSucceeded()
	{
		LoginState = E_LoginState.LoggedIn;
		E_LoginType type = LoginType;
		Constants.Log("[Login] done: ", type);
		if (type != E_LoginType.NONE)
		{
			PlayerPrefs.SetInt(KEY_LOGIN_TYPE, (int)type);
			PlayerPrefs.SetInt(KEY_CHECK_LOGOUT, 0);
			PlayerPrefs.Save();
		}
	}

	private void showLoginButtons()
	{
		if (TitleUIManager.Instance != null)
		{
			TitleUIManager.Instance.ShowLoginButton(true);
		}
	}
}

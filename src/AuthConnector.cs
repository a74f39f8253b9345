/*
 * Connects to a SmartFox authentication server, logs in with AES-encrypted fields, and turns the
 * server's replies into login states and error dialogs. AuthConnect builds a fresh SmartFox
 * client, registers the handlers and starts a coroutine that pumps the client's events each frame
 * until Disconnect clears it. A successful CONNECTION event sets the NetworkManager state to
 * AuthLogin. AuthLogin needs that connected client, because its encrypted fields are keyed by the
 * connection's session token. The server's extension reply, handled in onEventReceive, stores the
 * game server info and moves the state to InGameConnect.
 */
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UniRx;
using UnityEngine;

public class AuthConnector
{
	public const string REAL_SERVER = "login.gameauth.example";

	public const string AUTH_ZONE = "dragonsaga_auth";

	private readonly int AUTH_PORT = 9933;

	public const string KEY_SUCCESS = "success";

	public const string KEY_ERROR = "error";

	/// <summary>
	/// The live client. It is null between Disconnect and AuthConnect, and processEvents stops
	/// pumping once it is null.
	/// </summary>
	private SmartFox sfs2x;

	/// <summary>
	/// Set only for ServerType.RealServer. For any other type it stays null, and AuthConnect logs
	/// an error and returns before connecting.
	/// </summary>
	private string authIP;

	private RichTailServiceImpl richTailServiceImpl;

	public string AuthIP => authIP;

	public AuthConnector(NetworkManager.ServerType serverType)
	{
		if (serverType == NetworkManager.ServerType.RealServer)
		{
			authIP = REAL_SERVER;
		}
		// Initialised here so that ProcAutoLogin can later poll IsInit and read the hash.
		richTailServiceImpl = new RichTailServiceImpl();
		richTailServiceImpl.Init();
	}

	public void AuthConnect()
	{
		// Drops any earlier client and its listeners first, so a reconnect never receives events
		// from the old client.
		Disconnect();
		sfs2x = new SmartFox();
		// Connection and login outcomes share one handler that branches on evt.Type; extension
		// replies go to onEventReceive.
		sfs2x.AddEventListener(SFSEvent.CONNECTION, onLoginEvent);
		sfs2x.AddEventListener(SFSEvent.LOGIN, onLoginEvent);
		sfs2x.AddEventListener(SFSEvent.LOGIN_ERROR, onLoginEvent);
		sfs2x.AddEventListener(SFSEvent.CONNECTION_LOST, onLoginEvent);
		sfs2x.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onEventReceive);
		// Makes the text of error code 2 just its first parameter, so the LOGIN_ERROR branch in
		// onLoginEvent can parse errorMessage directly as a ResultCode key.
		SFSErrorCodes.SetErrorMessage(2, "{0}");
		// SmartFox queues events until ProcessEvents is called, so the handlers only run because
		// of this per-frame pump on the NetworkManager.
		NonCreateSingleton<NetworkManager>.Instance.StartCoroutine(processEvents());
		string text = ((!NonCreateSingleton<LoginManager>.Instance.IsGuestMode) ? NonCreateSingleton<LoginManager>.Instance.LoginID : NonCreateSingleton<LoginManager>.Instance.UUID);
		if (string.IsNullOrEmpty(authIP))
		{
			Constants.LogError("잘못된 접근입니다.");
			return;
		}
		if (!sfs2x.IsConnected)
		{
			Constants.Log("[AuthConnect]: host = ", authIP);
			sfs2x.Connect(authIP);
		}
	}

	/// <summary>
	/// Calls ProcessEvents once per frame and ends on its own on the first frame after Disconnect
	/// sets sfs2x to null.
	/// </summary>
	private IEnumerator processEvents()
	{
		while (sfs2x != null)
		{
			sfs2x.ProcessEvents();
			yield return null;
		}
	}

	public void Disconnect()
	{
		if (sfs2x != null)
		{
			sfs2x.RemoveAllEventListeners();
			if (sfs2x.IsConnected)
			{
				sfs2x.Disconnect();
			}
		}
		sfs2x = null;
	}

	public void AuthLogin()
	{
		// Runs ProcAutoLogin as a UniRx coroutine tied to the NetworkManager's lifetime.
		Observable.FromCoroutine(ProcAutoLogin).Subscribe().AddTo(NonCreateSingleton<NetworkManager>.Instance);
	}

	private IEnumerator ProcAutoLogin()
	{
		// Waits frame by frame for the RichTail service, since its hash is sent encrypted in field
		// 5.
		while (!richTailServiceImpl.IsInit)
		{
			yield return null;
		}
		SFSObject sFSObject = SFSObject.NewInstance();
		sFSObject.PutInt("1", 20);
		// Guests send an empty token in field 2 and their encrypted UUID in field 3. Other users
		// send their access token in field 2 and no field 3.
		if (NonCreateSingleton<NetworkManager>.Instance.IsGuestMode)
		{
			sFSObject.PutUtfString("2", string.Empty);
			sFSObject.PutByteArray("3", getLoginEncrypt(NonCreateSingleton<LoginManager>.Instance.UUID));
		}
		else
		{
			sFSObject.PutUtfString("2", NonCreateSingleton<LoginManager>.Instance.AccessToken);
		}
		sFSObject.PutByte("4", (byte)NonCreateSingleton<NetworkManager>.Instance.StoreType);
		string hash = richTailServiceImpl.hash;
		Constants.LogError("hash = ", hash);
		sFSObject.PutByteArray("5", getLoginEncrypt(hash));
		// Fields 6 to 9 are passed through exactly as LoginManager holds them.
		sFSObject.PutUtfString("6", NonCreateSingleton<LoginManager>.Instance.PublicKeyURL);
		sFSObject.PutUtfString("7", NonCreateSingleton<LoginManager>.Instance.Signature);
		sFSObject.PutUtfString("8", NonCreateSingleton<LoginManager>.Instance.Salt);
		sFSObject.PutUtfString("9", NonCreateSingleton<LoginManager>.Instance.TimeStamp);
		string id = ((!NonCreateSingleton<NetworkManager>.Instance.IsGuestMode) ? NonCreateSingleton<LoginManager>.Instance.LoginID : NonCreateSingleton<LoginManager>.Instance.UUID);
		Constants.Log("[AuthLogin], APP_VERSION: ", 20, ", id: ", id, ", LoginType: ", NonCreateSingleton<LoginManager>.Instance.LoginType);
		// The password is empty and every credential travels in the parameter object. Guests log
		// in under their UUID, others under LoginID.
		sfs2x.Send(new LoginRequest(id, string.Empty, AUTH_ZONE, sFSObject));
	}

	/// <summary>
	/// AES-encrypts the UTF-8 bytes of str with a key built from the current session token, so it
	/// only works while sfs2x exists. getLoginDecrypt reverses it with the same token.
	/// </summary>
	private ByteArray getLoginEncrypt(string str)
	{
		AesEncrypterWindow.AesEncrypter aesEncrypter = new AesEncrypterWindow.AesEncrypter(sfs2x.SessionToken);
		return new ByteArray(aesEncrypter.encrypt(System.Text.Encoding.UTF8.GetBytes(str)));
	}

	private void onLoginEvent(BaseEvent evt)
	{
		// Every connection or login event ends the pending server check before branching.
		NonCreateSingleton<NetworkManager>.Instance.EndServerCheck();
		string type = evt.Type;
		if (!(type == SFSEvent.CONNECTION))
		{
			if (!(type == SFSEvent.CONNECTION_LOST))
			{
				if (!(type == SFSEvent.LOGIN))
				{
					if (type == SFSEvent.LOGIN_ERROR)
					{
						// Code 2 carries a ResultCode key as its message text (see AuthConnect).
						// byte.Parse throws if that text is not a number from 0 to 255.
						short num = (short)evt.Params["errorCode"];
						if (num == 2)
						{
							string text = (string)evt.Params["errorMessage"];
							byte key = byte.Parse(text);
							ResultCode byKey = ResultCode.GetByKey(key);
							GlobalLoadingPig.Show(false);
							// Only an outdated app version sends the user to the store page; the
							// other outcomes quit the application once the dialog is confirmed.
							if (byKey == ResultCode.APPVERSION_FAIL)
							{
								GlobalMessageBox.Show(byKey.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
								{
									NonCreateSingleton<NetworkManager>.Instance.mStoreManager.OpenURL();
								});
							}
							else if (byKey == ResultCode.SERVER_IS_BUSY)
							{
								GlobalMessageBox.Show(byKey.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
								{
									Application.Quit();
								});
							}
							else if (byKey == ResultCode.GUEST_LOGIN_FAIL)
							{
								GlobalMessageBox.Show(byKey.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
								{
									Application.Quit();
								});
							}
							else
							{
								GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A54) + ResultCode.GetByKey(num).Value, Constants.Localize.OK, delegate
								{
									Application.Quit();
								});
							}
						}
						else if (num == 6)
						{
							// Codes 6 and 7 get their own localized messages. Any other code shows
							// A54 followed by that code's ResultCode value, then quits.
							GlobalLoadingPig.Show(false);
							GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A52), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
							{
								Application.Quit();
							});
						}
						else if (num == 7)
						{
							GlobalLoadingPig.Show(false);
							GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A53), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
							{
								Application.Quit();
							});
						}
						else
						{
							GlobalLoadingPig.Show(false);
							GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A54) + ResultCode.GetByKey(num).Value, Constants.Localize.OK, delegate
							{
								Application.Quit();
							});
						}
					}
				}
				else
				{
					Constants.Log("Login is Success");
				}
			}
			else
			{
				// A lost connection is only logged; the login state is left as it was.
				Constants.Log("change to lobby because \"Auth Server\"network was broken.");
			}
		}
		else
		{
			// A CONNECTION event without a success entry counts as a success.
			bool flag = true;
			string text2 = string.Empty;
			if (evt.Params.Contains(KEY_SUCCESS))
			{
				flag = (bool)evt.Params[KEY_SUCCESS];
			}
			if (evt.Params.Contains(KEY_ERROR))
			{
				text2 = (string)evt.Params[KEY_ERROR];
			}
			if (flag)
			{
				NonCreateSingleton<NetworkManager>.Instance.mLoginState = NetworkManager.LoginState.AuthLogin;
			}
			else if (string.IsNullOrEmpty(text2))
			{
				// A failed connect with no error text leads to the internet check only when the
				// device reports no connectivity. Otherwise the app quits after the message.
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					NonCreateSingleton<NetworkManager>.Instance.ShowCheckInternet();
				}
				else
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A107), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
					{
						Application.Quit();
					});
				}
			}
			else
			{
				// Server error text is appended to the A49 message, and this dialog has no button
				// label or callback.
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A49) + text2, string.Empty, null);
			}
		}
	}

	private void onEventReceive(BaseEvent evt)
	{
		// Every extension reply ends the server check, and byte 0 of its params is always read as
		// the ResultCode.
		NonCreateSingleton<NetworkManager>.Instance.EndServerCheck();
		string txt = (string)evt.Params["cmd"];
		ISFSObject iSFSObject = (SFSObject)evt.Params["params"];
		byte @byte = iSFSObject.GetByte("0");
		Protocol byKey = Protocol.GetByKey(txt);
		ResultCode byKey2 = ResultCode.GetByKey(@byte);
		bool flag = byKey2 == ResultCode.SUCCESS;
		// Ban and busy results take precedence over any command and quit the app.
		if (byKey2 == ResultCode.USER_IS_BANNED || byKey2 == ResultCode.SERVER_IS_BUSY)
		{
			GlobalLoadingPig.Show(false);
			GlobalMessageBox.Show(byKey2.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
			{
				Application.Quit();
			});
			return;
		}
		// A Kakao auth failure resets the login state and erases stored login data at once for
		// non-guests. It logs out only when the dialog is confirmed.
		if (byKey2 == ResultCode.LOGIN_KAKAO_AUTH_FAIL)
		{
			GlobalLoadingPig.Show(false);
			NonCreateSingleton<LoginManager>.Instance.LoginState = LoginManager.E_LoginState.None;
			GlobalMessageBox.Show(byKey2.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate
			{
				NonCreateSingleton<LoginManager>.Instance.Logout();
			});
			if (NonCreateSingleton<LoginManager>.Instance.LoginType != LoginManager.E_LoginType.Guest)
			{
				NonCreateSingleton<LoginManager>.Instance.DeleteLoginData();
			}
			return;
		}
		Constants.Log(byKey.Value);
		// The state is cleared before the command check, so any reply other than a successful
		// LOGIN_SERVER_INFO leaves it at None.
		NonCreateSingleton<NetworkManager>.Instance.mLoginState = NetworkManager.LoginState.None;
		if (byKey == Protocol.LOGIN_SERVER_INFO && flag)
		{
			ISFSObject sFSObject = iSFSObject.GetSFSObject("1");
			string utfString = sFSObject.GetUtfString("0");
			int @int = sFSObject.GetInt("1");
			int int2 = sFSObject.GetInt("2");
			int int3 = sFSObject.GetInt("3");
			// Byte 2 equal to 1 means true and any other value means false. Field 3 is optional
			// and defaults to empty.
			bool flag2 = iSFSObject.GetByte("2") == 1;
			string empty = string.Empty;
			if (iSFSObject.ContainsKey("3"))
			{
				empty = iSFSObject.GetUtfString("3");
			}
			NonCreateSingleton<NetworkManager>.Instance.mServerInfo.SetData(utfString, @int, int2, int3, string.Empty, flag2, 0, empty);
			// A missing TOSS_NUM key reads as -1, so with no saved value the resource version is
			// reset unless TossNum is itself -1.
			if (PlayerPrefs.GetInt("TOSS_NUM", -1) != NonCreateSingleton<NetworkManager>.Instance.TossNum)
			{
				NonCreateSingleton<NetworkManager>.Instance.ResetResVer();
			}
			NonCreateSingleton<NetworkManager>.Instance.mLoginState = NetworkManager.LoginState.InGameConnect;
		}
	}

	private string getLoginDecrypt(ByteArray array)
	{
		AesEncrypterWindow.AesEncrypter aesEncrypter = new AesEncrypterWindow.AesEncrypter(sfs2x.SessionToken);
		return System.Text.Encoding.UTF8.GetString(aesEncrypter.decrypt(array.Bytes));
	}
}

/*
 * Runs the client's connection lifecycle over the SmartFox client. A login state machine walks
 * from authentication through game-server connect and login, the resource version check, resource
 * and asset downloads and threaded data loading, up to character and town entry. Each assignment
 * to mLoginState runs fsm, which starts the step for that state; SmartFox callbacks and coroutines
 * then assign the next state. Outgoing requests pass through Send, which queues one-shot reply
 * handlers per command, while replies are pumped on the main thread from Update and routed by
 * broadCast on the result code in key "0". Requests made while disconnected, before town entry or
 * after a reachability change are queued and replayed after an automatic reconnect and login, and
 * a response timer, a keep-alive ping and GoToTitle handle stalls and fatal errors.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using UnityEngine;

public sealed class NetworkManager : NonCreateSingleton<NetworkManager>
{
	/// <summary>
	/// Saved to PlayerPrefs as an int under "mServerType"; Start compares the saved value with the
	/// current one, and any change wipes the cached resource versions and server info.
	/// </summary>
	public enum ServerType
	{
		LocalServer,
		DevServer,
		TestServer,
		MultiTestServer,
		RealServer
	}

	/// <summary>
	/// Sent as key "3" of the login object; a login error carrying APPVERSION_FAIL sends the user
	/// to the store page through storeManager.OpenURL.
	/// </summary>
	public const int APP_VERSION = 20;
	private const int LIMIT_COUNT_OF_LOGIN = 5;

	[ReadOnly]
	public string DS_VERSION = "v1.0.0";
	private readonly string DRAGONSAGA_ZONE = "dragonsaga";

	/// <summary>
	/// Set in the inspector; passed to the AuthConnector created in Start and persisted by
	/// ResetResVer.
	/// </summary>
	public ServerType mServerType = default(ServerType);
	public StoreManager.E_ProjectType ProjectType = default(StoreManager.E_ProjectType);

	private StoreManager storeManager = null;
	/// <summary>
	/// Falls back to GooglePlay while storeManager is null, that is before Awake has run; gameLogin
	/// sends it as a byte under key "4".
	/// </summary>
	public StoreManager.E_StoreType StoreType => (storeManager == null ? StoreManager.E_StoreType.GooglePlay : storeManager.StoreType);
	public StoreManager mStoreManager => storeManager;

	/// <summary>
	/// States are reached in order along the login chain: SessionCheck → AuthConnect → AuthLogin →
	/// InGameConnect → InGameLogin (or InGameJoin) → ResourceDownloadReady → ResourceDownloadStart
	/// → AssetStreamingStart → StartFilesLoad → FinishedFilesLoad → Enter → TownEnter. Re is never
	/// stored; it only re-runs the current step.
	/// </summary>
	public enum LoginState
	{
		None,               // 시작
		SessionCheck,       // 서버 접속
		AuthConnect,        // 사설 인증서버 접속
		AuthLogin,          // 로그인
		InGameConnect,      // 접속체크
		InGameLogin,        // 로그인 체크
		InGameJoin,         // 회원가입
		ResourceDownloadReady,
		ResourceDownloadStart,
		AssetStreamingStart,
		AssetBundleDownloadStart,
		StartFilesLoad,
		FinishedFilesLoad,
		Enter,
		TownEnter,
		GuestLogin,
		AuthError,
		Re,
	}

	private LoginState loginState = LoginState.None;
	/// <summary>
	/// Assigning the current value again does nothing, so a step can only be repeated through Re,
	/// which runs fsm without changing the state. Any other new value is stored before fsm runs, so
	/// fsm always sees the new state.
	/// </summary>
	public LoginState mLoginState {
		get {
			return loginState;
		}
		set {
			if (value == LoginState.Re)
			{
				fsm();
			}
			else if (loginState != value)
			{
				loginState = value;
				fsm();
			}
		}
	}

	public DServerInfo mServerInfo { get; private set; }
	/// <summary>
	/// Written to PlayerPrefs under "TOSS_NUM" by ResetResVer; IsTossServer is false until server
	/// info exists.
	/// </summary>
	public int TossNum => IsTossServer ? 1 : 0;
	public bool IsTossServer => mServerInfo == null ? false : mServerInfo.isTossServer;
	public bool IsNewResource { get; private set; }
	public bool IsGuestMode { get; set; }

	/// <summary>
	/// Names of scene root objects that GoToTitle must not destroy. Start clears and refills it, so
	/// it has to be assigned before Start runs.
	/// </summary>
	public List<string> DontDestroyNameList = null;

	/// <summary>
	/// Filled by onResponseResourceVersion with the resources whose versions changed, and drained
	/// by downloadResource; a non-empty queue is what routes login into the download steps.
	/// </summary>
	private Queue<DResourceVersion> resDownloadQueue = new Queue<DResourceVersion>();

	private SmartFox sfs2x = null;
	private AuthConnector mAuthConnector = null;

	/// <summary>
	/// One-shot reply handlers per command, in the order Send registered them; OnEventReceive hands
	/// each reply to the oldest one and removes it.
	/// </summary>
	private Dictionary<string, List<Protocol.OnSFSEvent>> eventDic = new Dictionary<string, List<Protocol.OnSFSEvent>>();
	/// <summary>
	/// Permanent handlers per command. They take precedence over eventDic, and a command found here
	/// never consumes a one-shot handler.
	/// </summary>
	private Dictionary<string, Protocol.OnSFSEvent> fixedEventDic = new Dictionary<string, Protocol.OnSFSEvent>();

	private NetworkManagerHelper networkHelper = null;
	/// <summary>
	/// Consecutive LOGIN_ERROR events; reset on a successful LOGIN, and the fifth failure ends in a
	/// quit prompt.
	/// </summary>
	private int loginCount = 0;
	/// <summary>
	/// Resource version from the server's reply; saved as "res_ver" only after every queued
	/// download has finished.
	/// </summary>
	private int resVer = 0;
	/// <summary>
	/// Decrypted from the RESOURCE_VERSION reply; they stay empty until then, so
	/// GetEncrypterWithKeyIv returns null before that reply, and loadStart passes iv to every
	/// loading delegate.
	/// </summary>
	private string key = string.Empty, iv = string.Empty;

	/// <summary>
	/// Snapshot of a Send call that could not go out, kept so reSendProtocol can replay it with the
	/// same flags and payload.
	/// </summary>
	private class LostHelperClass
	{
		public string CMD;
		public bool IsTownEnter;
		public bool IsResponse;
		public SFSObject sfsObject;
		public Protocol.OnSFSEvent handler;

		public LostHelperClass(string CMD, bool isTownEnter, bool isResponse, SFSObject sfsObject, Protocol.OnSFSEvent handler)
		{
			this.CMD = CMD;
			this.IsTownEnter = isTownEnter;
			this.IsResponse = isResponse;
			this.sfsObject = sfsObject;
			this.handler = handler;
		}
	}

	/// <summary>
	/// Requests waiting for a reconnect or town entry; replayed in FIFO order by reSendProtocol and
	/// emptied by GoToTitle.
	/// </summary>
	private Queue<LostHelperClass> lostConnectQueue = new Queue<LostHelperClass>();
	/// <summary>
	/// A cached reply; SaveTime is the realtimeSinceStartup value after which Send stops serving
	/// it.
	/// </summary>
	private class SaveHelperClass : LostHelperClass
	{
		public float SaveTime;

		public SaveHelperClass(string CMD, bool isTownEnter, bool isResponse, SFSObject sfsObject, Protocol.OnSFSEvent handler, float SaveTime) : base(CMD, isTownEnter, isResponse, sfsObject, handler)
		{
			this.SaveTime = SaveTime;
		}
	}
	/// <summary>
	/// Cached replies by command. While an entry is live, Send answers from it without contacting
	/// the server.
	/// </summary>
	private Dictionary<String, SaveHelperClass> saveDic = new Dictionary<string, SaveHelperClass>();
	/// <summary>
	/// Lifetime in seconds given to the next cached reply. A reply is cached only while it is
	/// nonzero, saveSFSObject sets it back to 0 once it stores one, and Send drops cached entries
	/// while it is 0.
	/// </summary>
	private float saveTime = 0.0f;

	/// <summary>
	/// Seconds allowed for a reply on a first wait; reConnectingTime applies after the user chose
	/// to keep waiting.
	/// </summary>
	private readonly float connectingTime = 15f;
	private readonly float reConnectingTime = 10f;
	/// <summary>
	/// Time.time deadline set by StartServerCheck; checkResponseTime compares against it once a
	/// second.
	/// </summary>
	private float limitTime = 0.0f;

	/// <summary>
	/// Shared scratch buffer. showLog, both SetLoadingMessage overloads, the streaming and bundle
	/// steps and the loading thread all reset or append to it, so its contents are valid only until
	/// the next of these runs.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

	public delegate void LoadingDelegate(string iv, ref StringBuilder sb);
	/// <summary>
	/// Static, so registrations outlive a NetworkManager instance; GoToTitle empties it, and
	/// loadStart runs every entry on a worker thread.
	/// </summary>
	private static List<LoadingDelegate> loadingEventList = new List<LoadingDelegate>();
	/// <summary>
	/// Custom accessors keep each delegate at most once: adding a delegate already present and
	/// removing one that is absent both do nothing.
	/// </summary>
	public static event LoadingDelegate LoadingEvent {
		add {
			if (!loadingEventList.Contains(value))
			{
				loadingEventList.Add(value);
			}
		}
		remove {
			if (loadingEventList.Contains(value))
			{
				loadingEventList.Remove(value);
			}
		}
	}

	/// <summary>
	/// Set when the user picks "wait" in the timeout popup, which shortens the next deadline from
	/// 15 to 10 seconds.
	/// </summary>
	private bool isWaitResponse = false;
	/// <summary>
	/// True while a reply is awaited; every SmartFox login or extension event clears it through
	/// EndServerCheck.
	/// </summary>
	private bool isServerResponse = false;
	/// <summary>
	/// Keeps checkResponseTime from stacking timeout popups while one is open.
	/// </summary>
	private bool isShowErrorPopup = false;

	public Action OnAssetBundleDownloadEnd = null;
	/// <summary>
	/// Marks a login that replays queued requests. onResponseResourceVersion then replays them
	/// instead of restarting the load chain, or forces a return to the title if new resources
	/// appeared.
	/// </summary>
	private bool isReconnect = false;

	/// <summary>
	/// Server clock minus the local send time, in ticks, measured by onResponseServerSyncTime.
	/// </summary>
	private long delayTime = 0;
	public long DelayTime => delayTime;
	/// <summary>
	/// UtcNow ticks taken just before SERVER_SYNC_TIME is sent.
	/// </summary>
	private long sendTime = 0;

	/// <summary>
	/// PlayerPrefs key that remembers whether the cached resources were fetched in guest mode.
	/// </summary>
	private const string key_GuestMode = "GUEST_MODE";

	private bool IsUDPReady = false;
	public bool IsActivePing = true;
	/// <summary>
	/// Counts 5-second PingPong ticks since the last request went out; Send sets it back to 0.
	/// </summary>
	private int pingCount = 0;
	/// <summary>
	/// With the default 59, a ping goes out after 59 × 5 = 295 seconds without any request.
	/// </summary>
	private int maxPingPong = 59;

	//during change room
	[HideInInspector]
	private bool IsChangeChannelJoin = false;
	private string friendChannelJoinAccountName = string.Empty;
	/// <summary>
	/// Target channel from OnChangeChannelRoomWithName; after the next LOGIN a non-empty name
	/// selects the join-by-name path, and both values are then cleared.
	/// </summary>
	private int changeChannelNo = 0;
	private string changeChannelName = string.Empty;
	//during multieventdungeon
	private bool IsChangeDungeonJoin = false;
	/// <summary>
	/// Saved by SendDungeonDailyAcceptInvite so the join can be sent again after logging in to the
	/// new server.
	/// </summary>
	private int roomIndex = 0;
	private int fCID = 0;

	/// <summary>
	/// Reachability seen at the last login or the last change check; it starts at the enum default
	/// until the first LOGIN sets it.
	/// </summary>
	private NetworkReachability currentNetworkState;
	public string TextChat;

	/// <summary>
	/// Reading this property has a side effect: it stores the new reachability, so a change is
	/// reported once and the next read returns false.
	/// </summary>
	private bool isChangedInternetState {
		get {
			if (currentNetworkState != Application.internetReachability)
			{
				currentNetworkState = Application.internetReachability;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Closes both the auth connection and the game connection when the object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (mAuthConnector != null)
		{
			mAuthConnector.Disconnect();
		}
		Disconnect();
	}

	/// <summary>
	/// Persists across scene loads, and builds server info and the store manager before Start needs
	/// them.
	/// </summary>
	private void Awake()
	{
		GameObject.DontDestroyOnLoad(gameObject);
		Constants.PersistentDataPath = Application.persistentDataPath;

		mServerInfo = new DServerInfo();
		storeManager = new StoreManager(ProjectType);
	}

	/// <summary>
	/// Runs as a coroutine so it can wait a moment before collecting the persistent scene roots.
	/// </summary>
	private IEnumerator Start()
	{
		// The default -1 forces a reset on first launch; a changed server type also invalidates
		// cached resources and server info.
		if (PlayerPrefs.GetInt("mServerType", -1) != (int)mServerType)
		{
			ResetResVer();
			mServerInfo.Reset();
		}

		mAuthConnector = new AuthConnector(mServerType);

		networkHelper = new NetworkManagerHelper();

		// Started by name so that StopCoroutine with a string works, as GoToTitle does for
		// delayGoToTitle.
		StartCoroutine("checkResponseTime");
		StartCoroutine("PingPong");

		AddEvent(Protocol.GUILD_STATUS_CHANGE, onGuildStatusChange);

		// After a 0.1 s wait, every root present in the scene is recorded as persistent, except
		// "Main Camera".
		DontDestroyNameList.Clear();
		yield return new WaitForSeconds(0.1f);
		GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
		for (int i = 0; objs.Length > i; i++)
		{
			string name = objs[i].transform.root.name;
			if (!DontDestroyNameList.Contains(name) && name != "Main Camera")
			{
				DontDestroyNameList.Add(name);
			}
		}
		// These roots are kept even if they did not exist yet when the scan ran.
		DontDestroyNameList.Add("[WH Detector Service]");
		DontDestroyNameList.Add("UnityFacebookSDKPlugin");
		DontDestroyNameList.Add("PlayGames_QueueRunner");

		// Hands control to the title sequence; this expects a LogoManager in the scene.
		FindObjectOfType<LogoManager>().LoadTitle();
	}

    /// <summary>
    /// Forgets the overall and per-type resource versions and hashes, so the next login reports
    /// version 0, while saving the current server type and Toss flag.
    /// </summary>
    public void ResetResVer()
	{
		Constants.Log("ResetResVer");
		PlayerPrefs.SetInt("mServerType", (int)mServerType);
		PlayerPrefs.SetInt("TOSS_NUM", (int)TossNum);
		PlayerPrefs.DeleteKey("res_ver");
		foreach (Constants.Resource.E_DataType item in Enum.GetValues(typeof(Constants.Resource.E_DataType)))
		{
			PlayerPrefs.DeleteKey(Constants.Resource.GetEnumResKey(item));
			PlayerPrefs.DeleteKey(Constants.Resource.GetEnumResHashKey(item));
		}
	}

	/// <summary>
	/// SmartFox events are queued and dispatched only here, so every handler in this class runs on
	/// the main thread, and none runs while disconnected.
	/// </summary>
	private void Update()
	{
		if (sfs2x != null && sfs2x.IsConnected)
		{
			sfs2x.ProcessEvents();
		}
	}

    /// <summary>
    /// Only the pause edge is handled here; resuming goes through ReConnect.
    /// </summary>
    private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			AllGamePause();
		}
	}

	public void AllGamePause()
	{
		networkHelper.GamePause();
	}

	/// <summary>
	/// Starts the work for the state just set. Each step ends by assigning the next state, usually
	/// from a coroutine or a SmartFox callback, so fsm never loops by itself.
	/// </summary>
	private void fsm()
	{
		switch (loginState)
		{
			case LoginState.None:
				break;
			case LoginState.SessionCheck:
				sessionCheck();
				break;
			case LoginState.AuthConnect:
				// Each network step arms the response timer before it starts, so a silent server
				// leads to the timeout popup.
				StartServerCheck();
				SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A78));
				mAuthConnector.AuthConnect();
				break;
			case LoginState.AuthLogin:
				StartServerCheck();
				SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A80));
				mAuthConnector.AuthLogin();
				break;
			case LoginState.InGameConnect:
				StartServerCheck();
				SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A44));
				// connect() tears down any old client and opens a new one; the CONNECTION event
				// then moves on to InGameLogin.
				connect();
				break;
			case LoginState.InGameLogin:
				StartServerCheck();
				SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A760));
				gameLogin(false);
				break;
			case LoginState.InGameJoin:
				StartServerCheck();
				// Same login request as InGameLogin, but flagged as a sign-up; entered when the
				// server answers LOGIN_BAD_USERNAME.
				gameLogin(true);
				break;
			case LoginState.ResourceDownloadReady:
				resourceDownloadReady();
				break;
			case LoginState.ResourceDownloadStart:
				StartCoroutine(downloadResource());
				break;
			case LoginState.AssetStreamingStart:
				StartCoroutine(loadStreamingAsset());
				break;
			case LoginState.AssetBundleDownloadStart:
				StartCoroutine(downloadAssetBundle());
				break;
			case LoginState.StartFilesLoad:
				StartCoroutine(loadStart());
				break;
			case LoginState.FinishedFilesLoad:
				SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A48));

				if (TitleUIManager.Instance)
				{
					TitleUIManager.Instance.CompleteLoading();
				}
				break;
			// Enter comes from onResponseUserInfo; TownEnter comes from onResponseReJoinGameMap.
			case LoginState.Enter:
				//Character 
				if (CharacterUIManager.Instance != null)
				{
					CharacterUIManager.Instance.InitWindow();
				}
				if (SaveDataManager.Instance)
				{
					SaveDataManager.Instance.InAppPurchaseLoad();
				}
				break;
			case LoginState.TownEnter:
				GlobalLoadingPig.Show(false);
				if (OptionUIManager.IsVisible)
				{
					OptionUIManager.ShowUI(false);
				}
				CharacterManager.GamePause(false);
				if (SaveDataManager.Instance)
				{
					SaveDataManager.Instance.InAppPurchaseLoad();
				}
				break;
			case LoginState.AuthError:
				GoToTitle();
				break;
		}
	}

	public delegate void eventDisconnect();
	public event eventDisconnect EventDisConnect;
	/// <summary>
	/// Raises EventDisConnect first, then removes every listener before disconnecting, so the
	/// disconnect it triggers reaches no handler in this class.
	/// </summary>
	public void Disconnect()
	{
		if (EventDisConnect != null)
		{
			EventDisConnect();
		}
		if (sfs2x != null)
		{
			sfs2x.RemoveAllEventListeners();
			if (sfs2x.IsConnected)
			{
				sfs2x.Disconnect();
			}
		}
	}

	/// <summary>
	/// Every connect builds a new SmartFox client with a fresh set of listeners, so events from an
	/// earlier client can no longer reach this class.
	/// </summary>
	private void connect()
	{
		Disconnect();
		sfs2x = new SmartFox();
		sfs2x.AddEventListener(SFSEvent.CONNECTION, OnLoginEvent);
		sfs2x.AddEventListener(SFSEvent.LOGIN, OnLoginEvent);
		sfs2x.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginEvent);
		sfs2x.AddEventListener(SFSEvent.CONNECTION_LOST, OnLoginEvent);
		sfs2x.AddEventListener(SFSEvent.UDP_INIT, OnLoginEvent);
		sfs2x.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnEventReceive);
		// Makes the text for error code 2 the bare parameter, so on a login error errorMessage is
		// just the server's result code, which OnLoginEvent parses as a byte.
		SFSErrorCodes.SetErrorMessage(2, "{0}");
		showLog("[Connect], hostIP = ", mServerInfo.ip, ", hostPort = ", mServerInfo.port);
		if (!sfs2x.IsConnected)
		{
			sfs2x.Connect(mServerInfo.ip, mServerInfo.port);
		}
	}

	/// <summary>
	/// Sends the SmartFox login request; the reply comes back as a LOGIN or LOGIN_ERROR event in
	/// OnLoginEvent.
	/// </summary>
	private void gameLogin(bool isJoin, bool isRestoreAccount = false)
	{
		Constants.Log("GameLogin");
		// Without a live connection, login first goes back to the connect step.
		if (!sfs2x.IsConnected)
		{
			mLoginState = LoginState.InGameConnect;
			return;
		}

		ISFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", mServerInfo.updateKey);
		sfsObject.PutInt("2", isJoin ? 1 : 0);
		sfsObject.PutInt("3", APP_VERSION);
		sfsObject.PutByte("4", (byte)StoreType);
		// Keys "5", "7" and "9" are encrypted with the current session token, so they must be
		// built on the same connection they are sent over.
		sfsObject.PutByteArray("5", getLoginEncrypt(MDNManager.Instance.MDN));
		// Key "6" is present only when the user chose to restore data after a
		// SECESSION_DATA_CHOICE error.
		if (isRestoreAccount == true)
			sfsObject.PutByte("6", 1);
		sfsObject.PutByteArray("7", getLoginEncrypt(LoginManager.Instance.ProfileURL));
		sfsObject.PutByte("8", LoginManager.Instance.IsGuestMode ? (byte)1 : (byte)0);
		sfsObject.PutByteArray("9", getLoginEncrypt(LoginManager.Instance.UUID));
		sfsObject.PutByte("10", mServerInfo.isTossServer ? (byte)1 : (byte)0);
		sfsObject.PutInt("11", mServerInfo.userSessionKey);
		string accountKey = mServerInfo.accountKey;
		showLog("[Login], ID: ", accountKey, ", UpdateKey: ", mServerInfo.updateKey, ", 가입 여부: ", isJoin, ", AppVersion: ", APP_VERSION, ", store: ", StoreType, ", number: ", MDNManager.Instance.MDN);
		// The user name is the account key with an empty password; the zone name joins the zone
		// constant and zoneIndex, so index 2 gives the constant followed by "2".
		sfs2x.Send(new LoginRequest(accountKey, string.Empty, DRAGONSAGA_ZONE + mServerInfo.zoneIndex, sfsObject));
	}

	/// <summary>
	/// Checks every cached data file against its stored hash. A missing or differing file loses its
	/// version key, and any problem also removes "res_ver", so the next RESOURCE_VERSION request
	/// reports 0.
	/// </summary>
	private void fileCheck()
	{
		bool isAbnormal = false;

		if (!Directory.Exists(Constants.PersistentDataPath + "/Data/"))
		{
			Directory.CreateDirectory(Constants.PersistentDataPath + "/Data/");
			isAbnormal = true;
		}

		foreach (Constants.Resource.E_DataType item in Enum.GetValues(typeof(Constants.Resource.E_DataType)))
		{
			string resKey = Constants.Resource.GetEnumResKey(item);

			// A missing file clears only its version key; its hash key is left in place.
			if (!File.Exists(Constants.Resource.GetEnumResPath(item)))
			{
				Constants.Log("파일이 없음: ", item);
				PlayerPrefs.DeleteKey(resKey);
				isAbnormal = true;
			}
			else
			{
				string hashKey = Constants.Resource.GetEnumResHashKey(item);
				// Reads the whole file into memory before hashing it.
				using (FileStream fileStream = new FileStream(Constants.Resource.GetEnumResPath(item), FileMode.Open))
				{
					byte[] buffer = new byte[fileStream.Length];

					using (MemoryStream memoryStream = new MemoryStream())
					{
						int length;
						while ((length = fileStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							memoryStream.Write(buffer, 0, length);
						}

						// The stored hash comes from PlayerPrefs, so a file with no stored hash
						// compares against an empty string.
						if (MD5HAshCompare.EqulHash(memoryStream.ToArray(), PlayerPrefs.GetString(hashKey)))
						{
							Constants.Log("해쉬값 같음: ", item);
						}
						else
						{
							Constants.Log("해쉬값 다름: ", item, ": ", MD5HAshCompare.GetHash(memoryStream.ToArray()), "\n", PlayerPrefs.GetString(hashKey));
							PlayerPrefs.DeleteKey(resKey);
							isAbnormal = true;
						}
					}
				}
			}
		}

		if (isAbnormal)
		{
			PlayerPrefs.DeleteKey("res_ver");
		}
	}

	/// <summary>
	/// Routes to the download step when files are queued, otherwise straight to the streaming-asset
	/// step.
	/// </summary>
	private void resourceDownloadReady()
	{
		Constants.Log(Application.internetReachability);
		if (resDownloadQueue.Count > 0)
		{
			// The game connection is closed for the whole download; a later login opens a new one.
			Disconnect();

			// With no network only a message is shown and the state stays here; nothing retries by
			// itself.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A82));
			}
			else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				// On a mobile data connection the download starts only after the user confirms.
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A32),
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							mLoginState = LoginState.ResourceDownloadStart;
						});
			}
			else
			{
				mLoginState = LoginState.ResourceDownloadStart;
			}
		}
		else
		{
			mLoginState = LoginState.AssetStreamingStart;
		}
	}

	/// <summary>
	/// Downloads the queued resources one after another, then records the new resource version and
	/// moves on to streaming assets.
	/// </summary>
	private IEnumerator downloadResource()
	{
		Constants.Log("downloadResource");
		int maxCount = resDownloadQueue.Count;

		string ip = mServerInfo.ip;
		while (resDownloadQueue.Count > 0)
		{
			var mResourceVersion = resDownloadQueue.Dequeue();
			// Progress is passed as position and total; with 3 queued files the calls get 1/3, 2/3
			// and 3/3, because maxCount is fixed before the loop.
			yield return StartCoroutine(mResourceVersion.DownloadRes(maxCount - resDownloadQueue.Count, maxCount, !mServerInfo.isTossServer, ip));
		}
		resDownloadQueue.Clear();
		// Saved only after every download finished, so an interrupted download makes the next
		// login report the old version.
		PlayerPrefs.SetInt("res_ver", resVer);
		IsNewResource = false;
		Constants.Log("리소스 버전 정보 = ", PlayerPrefs.GetInt("res_ver", -1));
		mLoginState = LoginState.AssetStreamingStart;
	}

	/// <summary>
	/// Loads bundled streaming assets when the bundle mode asks for it, then always continues with
	/// file loading.
	/// </summary>
	private IEnumerator loadStreamingAsset()
	{
		Disconnect();

		if (BundlePatchManager.Instance.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
		{
			sb.Length = 0;
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A42));
			BundlePatchManager.Instance.Init();
			yield return StartCoroutine(BundlePatchManager.Instance.LoadStreamingAsset());
		}
		mLoginState = LoginState.StartFilesLoad;
	}

	/// <summary>
	/// Downloads asset bundles when bundle mode is on, notifies OnAssetBundleDownloadEnd, then
	/// continues with file loading.
	/// </summary>
	private IEnumerator downloadAssetBundle()
	{
		Disconnect();

		if (BundlePatchManager.Instance.IsAssetBundleMode)
		{
			sb.Length = 0;
			sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A42));
			BundlePatchManager.Instance.Init();
			yield return StartCoroutine(BundlePatchManager.Instance.DownloadPatchList());
		}

		if (OnAssetBundleDownloadEnd != null)
		{
			OnAssetBundleDownloadEnd();
		}

		mLoginState = LoginState.StartFilesLoad;
	}

	/// <summary>
	/// Runs every registered loading delegate on a worker thread while the main thread shows their
	/// progress text, and ends in FinishedFilesLoad or in a quit.
	/// </summary>
	private IEnumerator loadStart()
	{
		LoadingDelegate del = null;
		// The delegate whose target is the ItemDataManager instance is moved to the front, so item
		// data loads before every other delegate.
		foreach (var item in loadingEventList)
		{
			if (item.Target as ItemDataManager == ItemDataManager.Instance)
			{
				del = item;
			}
		}

		// When no delegate matched, del stays null and the list is left as it is.
		if (loadingEventList.Contains(del))
		{
			loadingEventList.Remove(del);
			loadingEventList.Insert(0, del);
		}

		// The first load creates the Managers prefab, then lets CharacterManager load its
		// resources with the iv before the threaded loading starts.
		if (CharacterManager.Instance == null)
		{
			BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/Etc/Managers").name = "Managers";
			yield return StartCoroutine(CharacterManager.Instance.LoadResource(iv));
		}

		bool isError = false;
		string errorMessge = string.Empty;
		sb.Length = 0;

		// The delegates receive sb by reference and write progress into it, and the main thread
		// reads it each frame.
		Thread LoadingThread = new Thread(delegate ()
		{
			try
			{
				for (int i = 0; loadingEventList.Count > i; i++)
				{
					loadingEventList[i](iv, ref sb);
				}
			}
			catch (System.Exception e)
			{
				isError = true;
				errorMessge = e.ToString();
			}
		});
		LoadingThread.Start();

		// The coroutine waits for the worker thread to finish, showing its latest progress text on
		// every frame.
		while (LoadingThread.IsAlive)
		{
			// A read that meets the worker's write (sb emptied, then appended) throws here; the
			// next frame reads it again.
			try
			{
				SetLoadingMessage(sb.ToString());
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			yield return null;
		}

		// On any exception the cached versions and hashes are wiped, so the next launch downloads
		// everything again; the app quits on the button or after 3 seconds.
		if (isError)
		{
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A47),
				NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
				delegate
				{
					Application.Quit();
				});
			Constants.LogError(errorMessge);
			PlayerPrefs.DeleteKey("res_ver");
			foreach (Constants.Resource.E_DataType item in Enum.GetValues(typeof(Constants.Resource.E_DataType)))
			{
				PlayerPrefs.DeleteKey(Constants.Resource.GetEnumResKey(item));
				PlayerPrefs.DeleteKey(Constants.Resource.GetEnumResHashKey(item));
			}
			AutoApplicationQuit(3f);
		}
		else
		{
			mLoginState = LoginState.FinishedFilesLoad;
		}
	}

	/// <summary>
	/// Sends an extension request, or serves it from cache or queues it for replay. A non-null
	/// handler is queued for the reply before the connection checks run, so a queued request still
	/// reaches it when reSendProtocol sends it again without a handler.
	/// </summary>
	public void Send(string cmd, Protocol.OnSFSEvent handler, SFSObject data, bool isLastJoinedRoom, bool isTownEnter, bool isShowLoading, bool isResponse = true, bool isUDP = false)
	{
		// After an auth error every request is ignored until GoToTitle resets the state.
		if (mLoginState == LoginState.AuthError)
		{
			return;
		}

		// Cached replies are used only while saveTime is nonzero; at 0 an entry for this command
		// is dropped.
		if (saveTime == 0 && saveDic.ContainsKey(cmd))
		{
			saveDic.Remove(cmd);
		}

		// An entry whose SaveTime has passed is discarded, so the request goes to the server.
		if (saveDic.ContainsKey(cmd))
		{
			SaveHelperClass saveHelper = saveDic[cmd];
			if (saveHelper.SaveTime <= Time.realtimeSinceStartup)
			{
				saveDic.Remove(cmd);
			}
		}

		// A live cached reply is delivered through broadCast with its stored handler, and nothing
		// is sent.
		if (saveDic.ContainsKey(cmd))
		{
			Constants.Log("저장된 내용으로 값을 전달합니다.");
			broadCast(cmd, saveDic[cmd].sfsObject, saveDic[cmd].handler);
			return;
		}

		// Each handler waits in FIFO order for one reply to this command; OnEventReceive pops them
		// in turn.
		if (handler != null)
		{
			if (!eventDic.ContainsKey(cmd))
			{
				eventDic.Add(cmd, new List<Protocol.OnSFSEvent>());
			}

			eventDic[cmd].Add(handler);
		}

		if (isShowLoading)
		{
			GlobalLoadingPig.Show(true);
		}

		// Only requests that expect a reply arm the timeout.
		if (isResponse)
		{
			StartServerCheck();
		}

		// While disconnected, the request is queued and a reconnect starts; a second call during
		// the reconnect only queues, because the state setter ignores the repeated InGameConnect.
		if (!sfs2x.IsConnected)
		{
			Constants.Log("연결이 끊어졌기에 따로 프로토콜을 저장합니다. 저장할 프로토콜 : ", Protocol.GetByKey(cmd).Value);
			lostConnectQueue.Enqueue(new LostHelperClass(cmd, isTownEnter, isResponse, data, handler));
			isReconnect = true;
			mLoginState = LoginState.InGameConnect;
		}
		else if (mLoginState != LoginState.TownEnter && isTownEnter)
		{
			// A town request made before town entry is queued and a reconnect starts; without
			// player data it is neither sent nor queued.
			if (SaveDataManager.Instance && SaveDataManager.Instance.m_PlayerData != null)
			{
				Constants.Log("마을 진입 전이기에 따로 프로토콜을 저장합니다. 저장할 프로토콜 : ", Protocol.GetByKey(cmd).Value);
				lostConnectQueue.Enqueue(new LostHelperClass(cmd, isTownEnter, isResponse, data, handler));
				isReconnect = true;
				mLoginState = LoginState.InGameConnect;
			}
		}
		else if (isChangedInternetState)
		{
			// A reachability change closes the connection before queuing, so the request goes out
			// on a new connection.
			Disconnect();
			Constants.Log("인터넷 상태가 바뀜, 저장할 프로토콜 : ", Protocol.GetByKey(cmd).Value);
			lostConnectQueue.Enqueue(new LostHelperClass(cmd, isTownEnter, isResponse, data, handler));
			isReconnect = true;
			mLoginState = LoginState.InGameConnect;
		}
		else
		{
			//송신할 때 초기화
			pingCount = 0;

			// Room-scoped requests target the last joined room; the others go to the zone.
			if (isLastJoinedRoom)
			{
				showLog("last room: ", sfs2x.LastJoinedRoom);
				sfs2x.Send(new ExtensionRequest(cmd, data, sfs2x.LastJoinedRoom, isUDP));
			}
			else
			{
				sfs2x.Send(new ExtensionRequest(cmd, data, null, isUDP));
			}
		}
	}

	/// <summary>
	/// Resets the ping interval to 59 ticks, that is 295 seconds, and restarts the count.
	/// </summary>
	public void InitPingPong()
	{
		maxPingPong = 59;
		pingCount = 0;
	}

	/// <summary>
	/// Sets the tick count between pings, in 5-second units.
	/// </summary>
	public void SetPingPong(int max)
	{
		maxPingPong = max;
	}

	/// <summary>
	/// Sends a ping after maxPingPong idle ticks of 5 seconds while in Enter or TownEnter with
	/// player data and outside the "Char_Create" level. Once IsActivePing is false the coroutine
	/// ends, and only a new StartCoroutine brings it back.
	/// </summary>
	private IEnumerator PingPong()
	{
		pingCount = 0;
		while (true)
		{
			if (IsActivePing)
			{
				if((NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.Enter || NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.TownEnter)
					&& SaveDataManager.Instance.m_PlayerData != null
					&& LoadingManager.loadedLevelName != "Char_Create")
				{
					pingCount++;
					if(pingCount >= maxPingPong)
					{
						Protocol.REQUEST_PING.Send(null);
						pingCount = 0;
					}
				}
			}
			else
			{
				yield break;
			}
			yield return new WaitForSeconds(5f);
		}
	}

	/// <summary>
	/// Replays the queued requests after a reconnect, or closes the title loading screen when
	/// nothing is queued and the level is "ManagerLoading".
	/// </summary>
	private void reSendProtocol()
	{
		int count = lostConnectQueue.Count;
		showLog("마지막에 보내려 했던 프로토콜의 개수 = ", count);
		if (count == 0)
		{
			if(LoadingManager.loadedLevelName == "ManagerLoading")
			{
				SetLoadingMessage(null);
				if (TitleUIManager.Instance)
				{
					TitleUIManager.Instance.CompleteLoading();
				}
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				// A queued town request needs town entry first: the map rejoin reply sets
				// TownEnter and calls this method again, which then dequeues the request.
				if (mLoginState != LoginState.TownEnter && lostConnectQueue.Peek().IsTownEnter)
				{
					SFSObject temp = SFSObject.NewInstance();
					temp.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
					Protocol.REJOIN_GAME_MAP.Send(onResponseReJoinGameMap, temp);
				}
				else
				{
					LostHelperClass lostHelper = lostConnectQueue.Dequeue();
					// Replayed without a handler, since the handler from the first Send is still
					// waiting in eventDic; loading is shown for every replayed request.
					Send(lostHelper.CMD, null, lostHelper.sfsObject, false, lostHelper.IsTownEnter, true, lostHelper.IsResponse);
				}
			}
		}
	}

	/// <summary>
	/// Caches the first reply per command with expiry saveTime seconds from now; an existing entry
	/// is kept, and saveTime goes back to 0 either way.
	/// </summary>
	private void saveSFSObject(string CMD, SFSObject sfsObject_, Protocol.OnSFSEvent handler)
	{
		Constants.Log("저장");
		if (!saveDic.ContainsKey(CMD))
		{
			Protocol protocol = Protocol.GetByKey(CMD);
			saveDic.Add(CMD, new SaveHelperClass(CMD, protocol.IsTownEnter, protocol.IsResponse, sfsObject_, handler, saveTime + Time.realtimeSinceStartup));
		}
		saveTime = 0;
	}

	/// <summary>
	/// Once a second, opens the timeout popup when a reply is awaited and the deadline has passed.
	/// For example, a check armed at Time.time 100 expires at 115, so the first check after 115
	/// opens the popup.
	/// </summary>
	private IEnumerator checkResponseTime()
	{
		while (true)
		{
			if (isServerResponse && limitTime < Time.time)
			{
				showLoadingError();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Stops the chain when server info is missing; otherwise moves on to the auth connection.
	/// </summary>
	private void sessionCheck()
	{
		if (mServerInfo == null)
		{
			Constants.LogError("IP정보가 없습니다");
			return;
		}
		mLoginState = LoginState.AuthConnect;
	}

	/// <summary>
	/// Deadline is 15 seconds from now, or 10 after the user chose to keep waiting.
	/// </summary>
	public void StartServerCheck()
	{
		limitTime = Time.time + (isWaitResponse ? reConnectingTime : connectingTime);
		isServerResponse = true;
	}

	/// <summary>
	/// Clears both the "awaiting" and the "user waited" flags, so the next wait gets the full 15
	/// seconds.
	/// </summary>
	public void EndServerCheck()
	{
		isWaitResponse = false;
		isServerResponse = false;
	}

	/// <summary>
	/// The popup offers a return to the title or waiting(); the flag blocks duplicates until one is
	/// picked.
	/// </summary>
	private void showLoadingError()
	{
		if (!isShowErrorPopup)
		{
			isShowErrorPopup = true;
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A45),
					NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
					NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A46),
					delegate
					{
						GoToTitle();
					},
					delegate
					{
						waiting();
					});
		}
	}

	/// <summary>
	/// Tears down the session and reloads the loading scene. Server info is kept only while
	/// IsNewResource is set, and every queue, handler and loading delegate is dropped.
	/// </summary>
	public void GoToTitle()
	{
		// Stops a pending delayed call so the title is not loaded twice.
		StopCoroutine("delayGoToTitle");
		Disconnect();
		mLoginState = LoginState.None;
		if (!IsNewResource)
		{
			mServerInfo.Reset();
		}
		isShowErrorPopup = false;
		isServerResponse = false;
		isWaitResponse = false;
		saveDic.Clear();
		lostConnectQueue.Clear();
		eventDic.Clear();
		// Loading delegates are removed too, so loadStart later runs only those added again after
		// this point.
		loadingEventList.Clear();
		if (TitleUIManager.Instance != null)
		{
			TitleUIManager.DestoryUI();
		}
		if (WebViewUIManager.Instance != null)
		{
			WebViewUIManager.DestoryUI();
		}
		//Destroy all asset
		List<GameObject> deleteObjList = new List<GameObject>();
		// Every scene root whose name is not in DontDestroyNameList is destroyed, with each root
		// collected once.
		GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
		for (int i = 0; objs.Length > i; i++)
		{
			GameObject obj = objs[i].transform.root.gameObject;
			if (!DontDestroyNameList.Contains(obj.name) && !deleteObjList.Contains(obj))
			{
				deleteObjList.Add(obj);
			}
		}
		for (int i = 0; deleteObjList.Count > i; i++)
		{
			GameObject.Destroy(deleteObjList[i]);
		}
		// The state is already None, so the login chain starts over from the loading scene.
		LoadingManager.LoadLevel("ManagerLoading");
	}

	/// <summary>
	/// Chosen from the timeout popup: a live connection gets a new 10-second deadline, otherwise
	/// the current step runs again through Re.
	/// </summary>
	private void waiting()
	{
		isShowErrorPopup = false;
		isWaitResponse = true;
		if (sfs2x != null && sfs2x.IsConnected)
		{
			StartServerCheck();
		}
		else
		{
			mLoginState = LoginState.Re;
		}
	}

	/// <summary>
	/// Handlers for the same protocol are combined into one multicast delegate, so every one of
	/// them runs on each reply.
	/// </summary>
	public void AddEvent(Protocol protocol, Protocol.OnSFSEvent handler)
	{
		if (!fixedEventDic.ContainsKey(protocol.Key))
		{
			fixedEventDic.Add(protocol.Key, handler);
		}
		else
		{
			fixedEventDic[protocol.Key] += handler;
		}
	}

	/// <summary>
	/// Removes all handlers for the protocol at once, not one of them.
	/// </summary>
	public void RemoveEvent(Protocol protocol)
	{
		if (fixedEventDic.ContainsKey(protocol.Key))
		{
			fixedEventDic.Remove(protocol.Key);
		}
	}

	/// <summary>
	/// Called on resume. With a live connection the game resumes; a lost connection in game
	/// reconnects at InGameConnect; earlier in login the current step runs again.
	/// </summary>
	public void ReConnect()
	{
		if (sfs2x != null)
		{
			if (!sfs2x.IsConnected)
			{
				if (mLoginState == LoginState.Enter || mLoginState == LoginState.TownEnter)
				{
					mLoginState = LoginState.InGameConnect;
				}
				else
				{
					mLoginState = LoginState.Re;
				}
			}
			else
			{
				networkHelper.GameResume();
			}
		}
		else if (mLoginState == LoginState.AuthConnect)
		{
			// Going through None makes the setter accept AuthConnect again, which re-runs the auth
			// connect step.
			mLoginState = LoginState.None;
			mLoginState = LoginState.AuthConnect;
		}
		else
		{
			networkHelper.GameResume();
		}
	}

	/// <summary>
	/// setLoadingString - 로딩창에서 보여질 메세지 세팅
	/// </summary>
	/// <param name="LoadingName"></param>
	/// <param name="count"></param>
	/// <param name="maxCount"></param>
	public void SetLoadingMessage(string LoadingName, int count, int maxCount)
	{
		// Percentage is truncated: count 3 of maxCount 8 gives 37.5, shown as "name (37%)".
		sb.Length = 0;
		sb.Append(LoadingName)
			.Append(" (")
				.Append((int)((float)count / maxCount * 100))
			.Append("%")
			.Append(")");
		SetLoadingMessage(sb.ToString());
	}

	/// <summary>
	/// Has no effect when no title UI exists.
	/// </summary>
	public void SetLoadingMessage(string message)
	{
		if (TitleUIManager.Instance)
		{
			TitleUIManager.Instance.UpdateLoadingText = message;
		}
	}

	/// <summary>
	/// Encrypts with a key derived from the current session token, so the client must be connected
	/// first.
	/// </summary>
	private ByteArray getLoginEncrypt(string str)
	{
		AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(sfs2x.SessionToken);
		return new ByteArray(aes.encrypt(Encoding.UTF8.GetBytes(str)));
	}

	/// <summary>
	/// Reverses getLoginEncrypt for values the server encrypted with the same session token.
	/// </summary>
	private string getLoginDecrypt(ByteArray array)
	{
		AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(sfs2x.SessionToken);
		return Encoding.UTF8.GetString(aes.decrypt(array.Bytes));
	}

	/// <summary>
	/// Uses the key and iv received with the resource version; returns null until both are set.
	/// </summary>
	public ByteArray GetEncrypterWithKeyIv(string str)
	{
		if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
		{
			return null;
		}

		AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(key, iv);
		return new ByteArray(aes.encrypt(Encoding.UTF8.GetBytes(str)));
	}

	/// <summary>
	/// Concatenates the arguments in sb, clearing whatever text it held.
	/// </summary>
	private void showLog(params object[] args)
	{
		sb.Length = 0;
		foreach (object item in args)
		{
			sb.Append(item);
		}
		Constants.Log(sb.ToString());
	}

	/// <summary>
	/// Repeats the message until the network is reachable, then returns to the title.
	/// </summary>
	public void ShowCheckInternet()
	{
		GlobalMessageBox.Show(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A82), Constants.Localize.OK,
		delegate
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				ShowCheckInternet();
			}
			else
			{
				GoToTitle();
			}
		});
	}

	/// <summary>
	/// Handles connection, login, UDP and login-error events. Every event first clears the response
	/// timer, and a successful login picks the follow-up for channel change, dungeon join or normal
	/// startup.
	/// </summary>
	private void OnLoginEvent(BaseEvent evt)
	{
		EndServerCheck();
		string type = evt.Type;
		if (type == SFSEvent.CONNECTION)
		{
			bool success = true;
			string error = string.Empty;
			// A missing "success" parameter counts as success.
			if (evt.Params.Contains("success"))
			{
				success = (bool)evt.Params["success"];
			}
			if (evt.Params.Contains("error"))
			{
				error = (string)evt.Params["error"];
			}
			if (success)
			{
				mLoginState = LoginState.InGameLogin;
			}
			else if (string.IsNullOrEmpty(error))
			{
				// A failure without error text shows the no-network prompt when offline; otherwise
				// the app quits after the message.
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					ShowCheckInternet();
				}
				else
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A107),
							NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
							delegate
							{
								Application.Quit();
							});
				}
			}
			else
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A49) + error);
			}
		}
		else if (type == SFSEvent.CONNECTION_LOST)
		{
			Constants.LogError("change to lobby because network was broken.");
		}
		else if (type == SFSEvent.LOGIN)
		{
			// Resets the failed-login count, so the limit of five applies to consecutive failures
			// only.
			loginCount = 0;
			if (IsChangeChannelJoin)
			{
				IsChangeChannelJoin = false;
				// A target from the join-by-name path is joined directly, and its values are
				// cleared once the request is sent.
				if (!string.IsNullOrEmpty(changeChannelName))
				{
					SendJoinChangeRoomWithName(changeChannelNo, changeChannelName);
					changeChannelName = string.Empty;
					changeChannelNo = 0;
				}
				else
				{
					// The friend path rejoins the map first; onResponseMultiReJoinGameMap then
					// joins the friend's room.
					SFSObject temp = SFSObject.NewInstance();
					temp.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
					Protocol.REJOIN_GAME_MAP.Send(new Protocol.OnSFSEvent(onResponseMultiReJoinGameMap), temp);
				}
			}
			else if (IsChangeDungeonJoin)
			{
				IsChangeDungeonJoin = false;
				SendJoinDungeonDaily(roomIndex, fCID);
			}
			else
			{
				// Stores the reachability this login happened under, so Send can detect the next
				// change.
				currentNetworkState = Application.internetReachability;

				sendTime = DateTime.UtcNow.Ticks;
				Protocol.SERVER_SYNC_TIME.Send(onResponseServerSyncTime);
				// fileCheck runs before "res_ver" is read, so missing or changed files make the
				// server see version 0.
				fileCheck();
				// A change between guest and regular login also resets the cached versions.
				if (PlayerPrefs.GetInt(key_GuestMode, 0) != (NonCreateSingleton<NetworkManager>.Instance.IsGuestMode ? 1 : 0))
				{
					ResetResVer();
				}
				SFSObject sfsObject = SFSObject.NewInstance();
				// A deleted "res_ver" reads as 0.
				short res_ver = (short)PlayerPrefs.GetInt("res_ver");
				sfsObject.PutShort("1", res_ver);
				Protocol.RESOURCE_VERSION.Send(onResponseResourceVersion, sfsObject);
			}
			// UDP is started after every successful login, whichever branch ran.
			sfs2x.InitUDP(sfs2x.CurrentIp, sfs2x.CurrentPort);
		}
		else if (type == SFSEvent.UDP_INIT)
		{
			if (((bool)evt.Params["success"]))
			{
				IsUDPReady = true;
			}
			else
			{
				IsUDPReady = false;
			}
			Constants.Log("IsUDPReady : ", IsUDPReady);
		}
		else if (type == SFSEvent.LOGIN_ERROR)
		{
			// The fifth consecutive failure ends in a quit prompt.
			if (++loginCount == 5)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A50),
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							Application.Quit();
						});
			}
			else
			{
				short code = (short)evt.Params["errorCode"];
				// Code 2 carries the server's result code as text, thanks to the template set in
				// connect.
				if (code == 2)
				{
					GlobalLoadingPig.Show(false);
					string msg = (string)evt.Params["errorMessage"];
					ResultCode result = ResultCode.GetByKey(byte.Parse(msg));

					if (result == ResultCode.APPVERSION_FAIL)
					{
						GlobalMessageBox.Show(result.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
							delegate
							{
								storeManager.OpenURL();
							});
					}
					else if (result == ResultCode.ALREADY_EXISTS)
					{
						GlobalMessageBox.Show(result.Message);
					}
					else if (result == ResultCode.LOGIN_BAD_USERNAME)
					{
						Constants.Log("유저정보가 존재하지 않습니다.");
						// An unknown user is signed up by running the login again with the join
						// flag.
						mLoginState = LoginState.InGameJoin;
					}
					else if (result == ResultCode.RETRY_AUTH)
					{
						GlobalMessageBox.Show(result.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
							delegate
							{
								mLoginState = LoginState.AuthError;
							});
					}
					else if (result == ResultCode.SERVER_IS_BUSY)
					{
						GlobalMessageBox.Show(result.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
							delegate
							{
								Application.Quit();
							});
					}
					else if (result == ResultCode.SECESSION_DATA_CHOICE)
					{
						GlobalMessageBox.Show(result.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51),
						delegate
						{
							// Logs in again on the same connection with the restore flag in key
							// "6"; the other button logs out.
							gameLogin(false, true);
						},
						delegate
						{
							LoginManager.Instance.Logout();
						});
					}
					else if (result == ResultCode.GUEST_LOGIN_FAIL)
					{
						GlobalMessageBox.Show(result.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
							delegate
							{
								Application.Quit();
							});
					}
					else
					{
						GlobalMessageBox.Show(result.Message, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
							delegate
							{
								Application.Quit();
							});
					}
				}
				else if (code == 6)
				{
					GlobalLoadingPig.Show(false);
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A52),
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							Application.Quit();
						});
				}
				else if (code == 7)
				{
					GlobalLoadingPig.Show(false);
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A53),
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							Application.Quit();
						});
				}
				else
				{
					GlobalLoadingPig.Show(false);
					// Any other code shows its result value and quits after the message.
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A54) + ResultCode.GetByKey(code).Value,
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							Application.Quit();
						});
				}
			}
		}
	}

	/// <summary>
	/// Dispatches a reply by command: permanent handlers first, then the oldest one-shot handler,
	/// otherwise broadCast without a handler.
	/// </summary>
	private void OnEventReceive(BaseEvent evt)
	{
		EndServerCheck();
		string cmd = evt.Params["cmd"] as string;
		SFSObject sfsObject = evt.Params["params"] as SFSObject;

		// A permanent handler for the command leaves the one-shot handlers for it queued.
		if (fixedEventDic.ContainsKey(cmd))
		{
			broadCast(cmd, sfsObject, fixedEventDic[cmd]);
		}
		else if (eventDic.ContainsKey(cmd) && eventDic[cmd].Count > 0)
		{
			// The oldest handler gets the reply; the order of replies has to match the order of
			// the sends.
			var tempDelegate = eventDic[cmd][0];
			// Replies are cached only while saveTime is nonzero.
			if (saveTime != 0f)
			{
				saveSFSObject(cmd, sfsObject, tempDelegate);
			}
			//Get Sender
			broadCast(cmd, sfsObject, tempDelegate);
			// Removed after the call, so a handler that sends the same command again queues behind
			// the remaining ones.
			eventDic[cmd].RemoveAt(0);
		}
		else
		{
			broadCast(cmd, sfsObject);
		}
	}

	/// <summary>
	/// Decodes the result code from key "0" and runs the shared failure handling before calling the
	/// handler.
	/// </summary>
	private void broadCast(string cmd, SFSObject sfsObject, Protocol.OnSFSEvent handler = null)
	{
		Protocol protocol = Protocol.GetByKey(cmd);
		if (protocol == null)
		{
			Constants.LogError("해당 프로토콜이 존재하지 않습니다 CMD : ", cmd);
			return;
		}

		// Left out of the dump log, so frequent room and chat traffic does not flood it.
		if (
			(protocol != Protocol.REQUEST_TOWN_ROOM_MOVE_USER)
			&& (protocol != Protocol.REQUEST_USERROOM_ALLSEND)
			&& (protocol != Protocol.REQUEST_TOWN_ROOM_ALLSEND)
			&& (protocol != Protocol.REQUEST_DUNGEONROOM_MOVE_USER)
			&& (protocol != Protocol.REQUEST_CHANNEL_CHAT_MSG)
			&& (protocol != Protocol.GUILD_CHAT_MSG)
			)
		{
			Constants.Log("<color=cyan>서버 => 클라 : ", protocol, "</color>", sfsObject.GetDump());
		}

		// Payloads without key "0" reach the handler as a failure with a null result code, so
		// handlers have to allow for a null rCode.
		if (sfsObject.ContainsKey("0"))
		{
			byte code = sfsObject.GetByte("0");
			ResultCode result = ResultCode.GetByKey(code);
			bool isSuccess = result == ResultCode.SUCCESS;
			if (!isSuccess)
			{
				// FAIL, SERVER_IS_BUSY and DUPLICATION_LOGIN end here without calling the handler;
				// every other failure still reaches it with isSuccess false.
				if (result == ResultCode.FAIL)
				{
					GlobalLoadingPig.Show(false);
					if (protocol == Protocol.BUY_DIA_SHOP_DIA)
					{
						SaveDataManager.Instance.InAppPurchaseSave();
					}
					GlobalMessageBox.Show(result.Message + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A768),
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							// Setting IsNewResource before GoToTitle keeps the current server info
							// through the reset.
							IsNewResource = true;
							GoToTitle();
						});
					return;
				}
				else if (result == ResultCode.SERVER_IS_BUSY)
				{
					GlobalLoadingPig.Show(false);
					GlobalMessageBox.Show(result.Message, Constants.Localize.OK,
						delegate
						{
							Application.Quit();
						});
					// Quits after 3 seconds even if the message box is not answered.
					AutoApplicationQuit(3f);
					return;
				}
				else if (result == ResultCode.DUPLICATION_LOGIN)
				{
					GlobalLoadingPig.Show(false);
					GlobalMessageBox.Show(result.Message, Constants.Localize.OK,
						delegate
						{
							Application.Quit();
						});
					AutoApplicationQuit(3f);
					return;
				}
			}

			// The handler runs before the full-inventory popup, the debug log flush and the
			// loading close.
			if (handler != null)
			{
				handler(isSuccess, sfsObject, result);
			}

			if (result == ResultCode.INVEN_STORAGE_IS_FULL && !StorageUIManager.IsVisible)
            {
				InventoryManager.Instance.ShowInvenFullPopup();
			}
			Constants.DSLog.ShowLog();
			if (protocol.IsCloseLoading)
			{
				GlobalLoadingPig.Show(false);
			}
		}
		else
		{
			if (handler != null)
			{
				handler(false, sfsObject, null);
			}
			Constants.DSLog.ShowLog();
		}

	}

	/// <summary>
	/// Started by name with a parameter, so it can be stopped by name.
	/// </summary>
	public void AutoApplicationQuit(float delayTime = 3f)
	{
		StartCoroutine("delayApplicationQuit", delayTime);
	}

	/// <summary>
	/// Counts realtimeSinceStartup deltas, so the delay runs even when time scale is 0, unlike
	/// WaitForSeconds.
	/// </summary>
	private IEnumerator delayApplicationQuit(float delayTime)
	{
		float prevTime = Time.realtimeSinceStartup;
		float curTime = prevTime;
		float deltaTime = 0f;
		// The loop ends on the first frame where the elapsed time exceeds delayTime.
		while (delayTime >= deltaTime)
		{
			yield return null;
			curTime = Time.realtimeSinceStartup;
			deltaTime += curTime - prevTime;
			prevTime = curTime;
		}
		Application.Quit();
	}

    /// <summary>
    /// Same timing as AutoApplicationQuit; GoToTitle stops this coroutine by name, so a manual
    /// return cancels it.
    /// </summary>
    public void AutoGoToTitle(float delayTime = 3f)
    {
        StartCoroutine("delayGoToTitle", delayTime);
    }

    private IEnumerator delayGoToTitle(float delayTime)
    {
        float prevTime = Time.realtimeSinceStartup;
        float curTime = prevTime;
        float deltaTime = 0f;
        while (delayTime >= deltaTime)
        {
            yield return null;
            curTime = Time.realtimeSinceStartup;
            deltaTime += curTime - prevTime;
            prevTime = curTime;
        }
        GoToTitle();
    }

    /// <summary>
    /// Applies the result of an item use. Each optional key updates one value (action point, its
    /// time, VIP time, inventory and storage sizes) and most show their own message, then the
    /// visible money window refreshes.
    /// </summary>
    public static void onResponseItemUseInven(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			ISFSObject resultSfsO = sfsObject.GetSFSObject("1");
			new CharUpdateData(resultSfsO);
			if (sfsObject.ContainsKey("2"))
			{
				int action = sfsObject.GetInt("2");
				Constants.DSLog.AddDebug("actionPoint", action);
				ActionPointManager.Instance.ActionPoint = action;

				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A258));

				InventoryUIManager.Instance.m_InventoryContentWindw.UpdateData();
			}
			if (sfsObject.ContainsKey("3"))
			{
				long actionTime = sfsObject.GetLong("3");
				Constants.DSLog.AddDebug("actionTime", actionTime);
				ActionPointManager.Instance.ActionPointTime = actionTime;
			}
			if (sfsObject.ContainsKey("4"))
			{
				// Gift items are parsed and only written to the debug log.
				ISFSArray array = sfsObject.GetSFSArray("4");
				for (int i = 0; i < array.Count; ++i)
				{
					DGiftItem itemData = new DGiftItem();
					SFSObjectUtil.setSFSObjectToObjectData(array.GetSFSObject(i), itemData);
					Constants.DSLog.AddDebug(itemData);
				}
			}

			if (sfsObject.ContainsKey("5"))
			{
				long VIP_dt = sfsObject.GetLong("5");
				Constants.DSLog.AddDebug("vip_dt", VIP_dt);
				SaveDataManager.Instance.SaveData.VIP_dt = VIP_dt;
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A259));
			}

			if (sfsObject.ContainsKey("6"))
			{
				byte totalInvenCount = sfsObject.GetByte("6");
				Constants.DSLog.AddDebug("totalInvenCount", totalInvenCount);
				SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = totalInvenCount;
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A256));
			}

			if (sfsObject.ContainsKey("7"))
			{
				byte totalStorageCount = sfsObject.GetByte("7");
				Constants.DSLog.AddDebug("totalStorageCount", totalStorageCount);
				SaveDataManager.Instance.SaveData.StorageCount = totalStorageCount;
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A257));
			}
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message);
		}

		if (isSuccess)
		{
			if (InventoryUIManager.IsVisible)
			{
				InventoryUIManager.Instance.m_MoneyInfoWindow.UpdateData();
			}
			else if (StorageUIManager.IsVisible)
			{
				StorageUIManager.Instance.m_MoneyInfoWindow.UpdateData();
			}
		}
	}

	/// <summary>
	/// Estimates the offset between the server clock and the local clock.
	/// </summary>
	private void onResponseServerSyncTime(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			// Round trip in ticks since SERVER_SYNC_TIME was sent.
			long tick = DateTime.UtcNow.Ticks - sendTime;
			long time = sfsObject.GetLong("1");
			Constants.DSLog.AddDebug("serverTime", time);
			// UtcNow minus the round trip equals the send time, so the offset is server time minus
			// local send time; sent at local T, stamped T+3 s by the server and received at T+0.4
			// s, it gives 3 seconds.
			delayTime = Constants.TimeStampToDateTimeUtc(time).Ticks - (DateTime.UtcNow.Ticks - tick);
			Constants.Log("송수신 딜레이(초): ", tick / (float)TimeSpan.TicksPerSecond);
			Constants.Log("총 딜레이(초): ", delayTime / (float)TimeSpan.TicksPerSecond);
		}
		else
		{
			Constants.LogError(rCode.Message);
		}
	}

	/// <summary>
	/// Completes a map rejoin: enters town, refreshes the world boss buff and event dungeon list,
	/// then replays the queued requests.
	/// </summary>
	private void onResponseReJoinGameMap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			// Set first, so reSendProtocol below sends queued town requests instead of asking for
			// another rejoin.
			mLoginState = LoginState.TownEnter;

			if (BuffManager.Instance)
			{
				if (sfsObject.ContainsKey("1"))
				{
					string string_ = sfsObject.GetUtfString("1");
					// The buff starts only with exactly five fields; any other count leaves the
					// buff as it was.
					string[] split = string_.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					if (split.Length == 5)
					{
						int RemainCount = int.Parse(split[0]);
						long Before_dt = long.Parse(split[1]);
						long AfterEnd_dt = long.Parse(split[2]);
						int DPS = int.Parse(split[3]);
						int After_dps = int.Parse(split[4]);
						BuffManager.Instance.StartWorldBossBuff(RemainCount, Before_dt, AfterEnd_dt, DPS, After_dps);
					}
				}
				else
				{
					BuffManager.Instance.StopWorldBossBuff();
				}
			}

			if (sfsObject.ContainsKey("2"))
			{
				ISFSArray infoList = sfsObject.GetSFSArray("2");
				SaveDataManager.Instance.SaveData.EventDungeonInfoDic.Clear();
				for (int i = 0; i < infoList.Count; i++)
				{
					DEventDungeonInfo itemData = new DEventDungeonInfo();
					SFSObjectUtil.setSFSObjectToObjectData(infoList.GetSFSObject(i), itemData);
					// A repeated event_seq keeps the first entry.
					if (SaveDataManager.Instance.SaveData.EventDungeonInfoDic.ContainsKey(itemData.event_seq) == false)
					{
						SaveDataManager.Instance.SaveData.EventDungeonInfoDic.Add(itemData.event_seq, itemData);
					}
				}
			}

			if(sfsObject.ContainsKey("14"))
            {
				Constants.Log("Multi Event Dungeon Active : true");
			}

			// Replays queued requests, or closes the title loading when nothing is queued.
			reSendProtocol();
		}
		else
		{
			Constants.LogError(rCode.Message);
		}
	}

	/// <summary>
	/// Takes the encryption key and iv, builds the download queue and picks the next step:
	/// download, replay after a reconnect, or carry on with loading.
	/// </summary>
	private void onResponseResourceVersion(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			ByteArray keyArray = sfsObject.GetByteArray("1");
			// Both values are decrypted with the session token of the current connection.
			key = getLoginDecrypt(keyArray);

			ByteArray ivArray = sfsObject.GetByteArray("2");
			iv = getLoginDecrypt(ivArray);

			if (sfsObject.ContainsKey("3") && sfsObject.ContainsKey("4"))
			{
				resVer = sfsObject.GetShort("3");

				Constants.DSLog.AddDebug("resVer", resVer);

				ISFSArray resourceVersionArray = sfsObject.GetSFSArray("4");
				// The queue is rebuilt only when keys "3" and "4" are both present; otherwise it
				// keeps whatever it held before.
				resDownloadQueue.Clear();
				for (int i = 0; i < resourceVersionArray.Count; i++)
				{
					DResourceVersion itemData = new DResourceVersion();
					SFSObjectUtil.setSFSObjectToObjectData(resourceVersionArray.GetSFSObject(i), itemData);
					// Server-only entries and entries whose Init fails are skipped; only changed
					// resources are queued.
					if (itemData.server_only == 1)
						continue;

					if (itemData.Init() == false)
						continue;

					if (itemData.isChangeResource())
					{
						resDownloadQueue.Enqueue(itemData);
					}
				}
				resDownloadQueue.TrimExcess();
			}

			// Records the mode these resources belong to, for the comparison at the next login.
			PlayerPrefs.SetInt(key_GuestMode, (IsGuestMode ? 1 : 0));

			if (resDownloadQueue.Count > 0)
			{
				IsNewResource = true;
				// New resources found during a reconnect cannot be loaded in game, so the user is
				// sent back to the title.
				if (isReconnect)
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A761),
						NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23),
						delegate
						{
							GoToTitle();
						});
				}
				else
				{
					mLoginState = LoginState.ResourceDownloadReady;
				}
			}
			else if (isReconnect)
			{
				// Nothing to download during a reconnect: the queued requests are sent again.
				isReconnect = false;
				reSendProtocol();
			}
			else
			{
				// A normal login with nothing to download still passes through
				// ResourceDownloadReady, which moves straight on to streaming assets.
				networkHelper.GameResume();
				mLoginState = LoginState.ResourceDownloadReady;
			}
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message);
		}
	}

	/// <summary>
	/// Asks the server for a friend's channel. Only one change runs at a time, and only in town
	/// while the multi event dungeon window is in its normal state.
	/// </summary>
	public void ConnectChangeChannelRoom(int friendCid, string friendCharName, int friendUid = 0)
	{
		if (!LoadingManager.LevelIsTown)
		{
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A883));
			return;
		}
		if (MultiEventDungeonUIManager.IsVisible == true && UIManagerBase<MultiEventDungeonUIManager>.Instance.mMultiEventDungeonWindow.mState != Window.MultiEventDungeonWindow.E_State.Normal)
		{
			GlobalMessageBox.Show(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A960));
			return;
		}

		// The flag stays set until a failure, OnJoinChannelRoom, or the next LOGIN clears it.
		if (IsChangeChannelJoin) return;
		IsChangeChannelJoin = true;

		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", friendCid);
		// Key "2" is sent only for a nonzero friend id.
		if (friendUid != 0) sendObj.PutInt("2", friendUid);
		sendObj.PutUtfString("3", friendCharName);
		Protocol.REQUEST_CHANGE_TOWN_ROOM.Send(null, sendObj);
	}

	/// <summary>
	/// Same guards and flag as ConnectChangeChannelRoom, asking for a channel by village name.
	/// </summary>
	public void ConnectChangeChannelRoomName(string villageName)
	{
		if (!LoadingManager.LevelIsTown)
		{
			GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A883));
			return;
		}
		if (MultiEventDungeonUIManager.IsVisible == true && UIManagerBase<MultiEventDungeonUIManager>.Instance.mMultiEventDungeonWindow.mState != Window.MultiEventDungeonWindow.E_State.Normal)
		{
			GlobalMessageBox.Show(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A960));
			return;
		}
		if (IsChangeChannelJoin) return;
		IsChangeChannelJoin = true;

		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutUtfString("1", villageName);
		Protocol.REQUEST_CHANGE_TOWN_ROOM_WITHNAME.Send(null, sendObj);
	}

	/// <summary>
	/// Sent after the next login, when the channel number and name were stored.
	/// </summary>
	private void SendJoinChangeRoomWithName(int changeChannelNo, string changeChannelName)
    {
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", changeChannelNo);
		sendObj.PutUtfString("2", changeChannelName);
		Protocol.REQUEST_JOIN_TOWN_ROOM_WITHNAME.Send(null, sendObj);
	}

	/// <summary>
	/// Points server info at the returned channel server and reconnects; the stored name and number
	/// then select the join-by-name path after LOGIN.
	/// </summary>
	public void OnChangeChannelRoomWithName(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
		if(isSuccess)
        {
			string addr = sfsobject.GetUtfString("1");
			int port = sfsobject.GetInt("2");
			int udpPort = sfsobject.GetInt("3");
			int servkey = sfsobject.GetInt("4");
			mServerInfo.SetData(addr, port, udpPort, servkey);
			// These must be set before reconnecting, because the LOGIN event reads them.
			changeChannelName = sfsobject.GetUtfString("5");
			changeChannelNo = sfsobject.GetInt("6");
			mLoginState = LoginState.InGameConnect;
		}
		else
        {
			IsChangeChannelJoin = false;
			GlobalMessageBox.Show(rCode.Message);
		}
    }

	/// <summary>
	/// Points server info at the friend's server and reconnects; the stored account name is used
	/// once the map rejoin succeeds.
	/// </summary>
	public void OnChangeChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			string addr = sfsobject.GetUtfString("1");
			int port = sfsobject.GetInt("2");
			int udpPort = sfsobject.GetInt("3");
			int servkey = sfsobject.GetInt("4");
			mServerInfo.SetData(addr, port, udpPort, servkey);
			// Read by onResponseMultiReJoinGameMap when it sends the room join.
			friendChannelJoinAccountName = sfsobject.GetUtfString("5");
			mLoginState = LoginState.InGameConnect;
		}
		else
		{
			IsChangeChannelJoin = false;
			GlobalMessageBox.Show(rCode.Message);
		}
	}

	/// <summary>
	/// Runs the normal rejoin handling, then joins the room of the stored friend account.
	/// </summary>
	private void onResponseMultiReJoinGameMap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		onResponseReJoinGameMap(isSuccess, sfsObject, rCode);
		if (isSuccess)
		{
			SFSObject sendObj = SFSObject.NewInstance();
			sendObj.PutUtfString("1", friendChannelJoinAccountName);
			Protocol.REQUEST_JOIN_TOWN_ROOM.Send(null, sendObj);
		}
	}

	/// <summary>
	/// Ends a channel change whatever the result, so a new one can start.
	/// </summary>
	public void OnJoinChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (IsChangeChannelJoin)
		{
			IsChangeChannelJoin = false;
		}
	}


	//MULTIEVENT DUNGEON

	//only call once at the parent user' click the accept button. need to change the server anyway
	public void SendDungeonDailyAcceptInvite(int roomIndex, int fCID, bool bchangeServer, string channelServKey, string strAccountKey)
	{
		// Stored so the join can be sent again after switching servers; keys "4" and "5" are sent
		// only with a server change.
		this.roomIndex = roomIndex;
		this.fCID = fCID;
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", roomIndex);
		sendObj.PutInt("2", fCID);
		sendObj.PutBool("3", bchangeServer);
		if(bchangeServer)
        {
			sendObj.PutUtfString("4", channelServKey);
			sendObj.PutUtfString("5", strAccountKey);
		}
		Protocol.REQUEST_DUNGEON_DAILY_ACCEPT_INVITE.Send(null, sendObj);
	}

	/// <summary>
	/// On success, points server info at the dungeon server and reconnects; nothing happens on
	/// failure.
	/// </summary>
	public void OnChangeDungeonRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			string addr = sfsobject.GetUtfString("1");
			int port = sfsobject.GetInt("2");
			int udpPort = sfsobject.GetInt("3");
			int servKey = sfsobject.GetInt("4");
			mServerInfo.SetData(addr, port, udpPort, servKey);
			mLoginState = LoginState.InGameConnect;
			// Set after the state change, which is still in time: connect only starts the
			// connection, and the LOGIN event that reads this flag comes later through Update.
			IsChangeDungeonJoin = true;
		}
	}

	/// <summary>
	/// Sent again automatically after logging in to the new server.
	/// </summary>
	public void SendJoinDungeonDaily(int roomIndex, int fCID)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", roomIndex);
		sendObj.PutInt("2", fCID);
		Protocol.REQUEST_JOIN_DUNGEON_DAILY.Send(null, sendObj);
	}

	/// <summary>
	/// Clears the dungeon-join flag whatever the result.
	/// </summary>
	public void OnJoinDungeonDaily(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (IsChangeDungeonJoin)
		{
			IsChangeDungeonJoin = false;
		}
	}

	/// <summary>
	/// Requests the account data; its reply moves the state to Enter.
	/// </summary>
	public void SendUserInfo()
	{
		Protocol.USER_INFO.Send(onResponseUserInfo);
	}

	/// <summary>
	/// Copies account fields into SaveData and option settings, then sets Enter, which builds the
	/// character window.
	/// </summary>
	private void onResponseUserInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			int ui = sfsObject.GetInt("1");
			SaveDataManager.Instance.SaveData.UserID = ui;

			byte blankSlot = sfsObject.GetByte("2");
			SaveDataManager.Instance.SaveData.BlankSlot = blankSlot;

			byte storageCount = sfsObject.GetByte("3");
			SaveDataManager.Instance.SaveData.StorageCount = storageCount;

			int cash = sfsObject.GetInt("4");
			SaveDataManager.Instance.SaveData.Cash = cash;

			int mainCharacterID = sfsObject.GetInt("5");
			SaveDataManager.Instance.SaveData.MainCharacterID = mainCharacterID;

			bool pushAlarm = sfsObject.GetByte("6") == 1;
			NonCreateSingleton<OptionManager>.Instance.PushAlarm = pushAlarm;

			long vip = sfsObject.GetLong("7");
			SaveDataManager.Instance.SaveData.VIP_dt = vip;
			
			byte mReviewState = sfsObject.GetByte("8");
			SaveDataManager.Instance.SaveData.mReviewState = Constants.ToEnum<SaveData.E_ReviewState>(mReviewState);
			
			byte optionImg = sfsObject.GetByte("9");
			NonCreateSingleton<OptionManager>.Instance.IsImageOn = optionImg == 1;
			
			// The storage list is cleared first; each received item then goes through
			// UpdateHelper.
			SaveDataManager.Instance.SaveData.StorageItemList.Clear();
			if (sfsObject.ContainsKey("10"))
			{
				ISFSArray item = sfsObject.GetSFSArray("10");
				for (int i = 0; i < item.Count; ++i)
				{
					DUserStorage itemData = new DUserStorage();
					SFSObjectUtil.setSFSObjectToObjectData(item.GetSFSObject(i), itemData);
					itemData.UpdateHelper();
				}
			}

			if (sfsObject.ContainsKey("11"))
			{
				// A value of 0 here means a jump character may be created.
				SaveDataManager.Instance.SaveData.IsCreateableJumpCharacter = sfsObject.GetByte("11") == 0;
			}

			if (sfsObject.ContainsKey("12"))
			{
				SaveDataManager.Instance.SaveData.JumpCharacterLevel = sfsObject.GetByte("12");
			}
			
			if (sfsObject.ContainsKey("13"))
			{
				SaveDataManager.Instance.SaveData.LoginBonusCount = sfsObject.GetByte("13");
			}
			
			if (sfsObject.ContainsKey("14"))
			{
				SaveDataManager.Instance.SaveData.SetDivisionRemainDT(sfsObject.GetLong("14"));
			}

			// Set only on success; a failed reply leaves the state where it was.
			mLoginState = LoginState.Enter;
		}
	}

	/// <summary>
	/// Registered in Start as a permanent handler; it ignores the notice until player data exists,
	/// then fetches the player's guild again.
	/// </summary>
	private void onGuildStatusChange(bool isSuccess_, SFSObject sfsObject_, ResultCode rCode_)
	{
		if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
		{
			return;
		}

		SFSObject sendData = SFSObject.NewInstance();
		// Request parameters for GUILD_MY: key "1" is 1 and key "2" is 0.
		sendData.PutByte("1", 1);
		sendData.PutInt("2", 0);

		Protocol.GUILD_MY.Send((bool isSuccess, SFSObject sfsObject, ResultCode rCode) =>
		{
			if (isSuccess)
			{
				if (sfsObject.ContainsKey("1"))
				{
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = sfsObject.GetInt("1");
				}

				if (sfsObject.ContainsKey("2"))
				{
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = Constants.ToEnum<Constants.GuildEnum.E_GuildPosition>(sfsObject.GetByte("2"));

					if (GuildUIManager.IsVisible)
					{
						GuildUIManager.Instance.m_GuildTabWindow.ShowRankTab();
					}
				}
			}
			else
			{
				// A failed fetch leaves the player without a guild: id 0 and position None.
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = 0;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = Constants.GuildEnum.E_GuildPosition.None;

				if (GuildUIManager.IsVisible)
				{
					GuildUIManager.Instance.m_GuildTabWindow.ShowRankTab();
				}
			}

		}, sendData);
	}

	/// <summary>
	/// Clears server info so the next login fetches it again.
	/// </summary>
	public void ResetServerInfo()
	{
		mServerInfo.Reset();
	}
}

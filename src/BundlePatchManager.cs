/*
 * Keeps the game's asset bundles current and loads assets out of them. A patch list, read from the
 * app's streaming assets or from a server URL built in Awake, fills a map from bundle name to
 * version and CRC. loadPatchBundles then pulls bundles through Unity's versioned cache with
 * DownloadAssetBundle, which retries on stalls and errors and registers each finished bundle with
 * BundleManager. The ResourcesLoad methods match an asset path to a bundle name by path segments
 * and load from that bundle when BundleManager holds it, otherwise from Resources. Several
 * coroutines share is3GorLTE to wait until a message box is dismissed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public sealed class BundlePatchManager : Singleton<BundlePatchManager>
{
	/// <summary>
	/// Only AssetBundle and StreamingAsset turn on bundle loading (see IsAssetBundleMode); the
	/// other values load everything from Resources.
	/// </summary>
	public enum E_AssetBundleType
	{
		None,
		AssetBundle,
		StreamingAsset,
		Animation
	}

	/// <summary>
	/// One patch-list entry. Version is the cache version for LoadFromCacheOrDownload and the value
	/// stored in PlayerPrefs after a download; a CRC of 0 makes the cache skip the CRC check.
	/// </summary>
	public struct BundleVersionData
	{
		private int version;

		private uint crc;

		public int Version => version;

		public uint CRC => crc;

		public BundleVersionData(int version, uint crc)
		{
			this.version = version;
			this.crc = crc;
		}
	}

	private const double MaximumCacheSizeGB = 2.0;

	private const double DiskErrorSizeMB = 30.0;

	public int Ccount;

	public E_AssetBundleType AssetBundleMode;

	public string ServerBaseURL = "ServerURL";

	public string BundleFolder = "BundleFolder";

	public string PatchURL = "patch_list.txt";

	[ReadOnly]
	private string serverURL = string.Empty;

	[ReadOnly]
	private string serverPatchURL = string.Empty;

	/// <summary>
	/// Keyed by bundle name. parsePatchList clears and refills it, so each read replaces the
	/// previous list.
	/// </summary>
	private Dictionary<string, BundleVersionData> bundleFile_Dic = new Dictionary<string, BundleVersionData>();
	public Action onDownloadEnd;

	private float progress;

	private bool isDone;

	/// <summary>
	/// Once the low-disk box has been answered with "no", this stays false, so later low-disk
	/// readings in any download no longer prompt or block.
	/// </summary>
	private bool isFirstDiskError = true;

	public int ConcurrentDownCount = 10;

	/// <summary>
	/// Used as a "message box still open" flag: set before a retry box is shown and cleared by its
	/// button callback, while the coroutine polls it each frame.
	/// </summary>
	private bool is3GorLTE;

	public Dictionary<string, BundleVersionData> BundleFile_Dic => bundleFile_Dic;
	public bool IsAssetBundleMode => AssetBundleMode == E_AssetBundleType.AssetBundle || AssetBundleMode == E_AssetBundleType.StreamingAsset;

	public float Progress => progress;

	/// <summary>
	/// Switches on LoadingManager.loadedLevelName rather than the level index; only the
	/// "ManagerLoading" scene changes the background music.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		switch (LoadingManager.loadedLevelName)
		{
		case "ManagerLoading":
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.StopBgm();
			}
			SoundManager.PlayBgmNativeS("Sky_City");
			break;
		}
	}

	private void Awake()
	{
		// Server URLs are built once here, so changing ServerBaseURL, BundleFolder or PatchURL
		// after Awake has no effect on downloads.
		serverURL = ServerBaseURL + BundleFolder + 20 + "/Android/";
		serverPatchURL = serverURL + PatchURL;
		Init();
		// Caps Unity's bundle cache at 2 GB, counted in MDNManager.GB units.
		Caching.maximumAvailableDiskSpace = (long)(2.0 * MDNManager.GB);
		Constants.Log("Cache MaximumAvailableDiskSpace: ", MDNManager.memoryFormatter(Caching.maximumAvailableDiskSpace));
	}

	public void Init()
	{
		if (IsAssetBundleMode)
		{
			Singleton<BundleManager>.Instance.UnloadAllAssetBundle();
		}
	}

	/// <summary>
	/// Names missing from the patch list are only reported. A bundle already held by BundleManager
	/// calls onDownloadEnd at once, without clearing it. Otherwise the download coroutine calls it
	/// later and then clears it.
	/// </summary>
	public void LoadAssetBundle(string bundleName)
	{
		if (bundleFile_Dic.ContainsKey(bundleName))
		{
			if (!Singleton<BundleManager>.Instance.Contains(bundleName))
			{
				StartCoroutine(DownloadAssetBundle(bundleName, bundleFile_Dic[bundleName]));
			}
			else
			{
				onDownloadEnd();
			}
		}
		else
		{
			NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A35) + bundleName);
			Constants.LogError("Bundle Name is Not Found");
		}
	}

	/// <summary>
	/// Keeps retrying until the bundle is loaded or a fatal error ends the coroutine. Each pass of
	/// the outer loop disposes the old request and starts a new one.
	/// </summary>
	private IEnumerator DownloadAssetBundle(string bundleName, BundleVersionData versionData)
	{
		progress = 0f;
		isDone = false;
		float time = 0f;
		int prevProgress = 0;
		bool loop = true;
		while (loop)
		{
			while (!Caching.ready)
			{
				yield return null;
			}
			// For version 5 the file name becomes "<name>_5.unity3d".
			yield return new WaitForSeconds(0.1f);
			string fileSuffix = "_" + versionData.Version + ".unity3d";
			string url;
			if (AssetBundleMode == E_AssetBundleType.StreamingAsset)
			{
				// Bundle names keep Constants.AssetBundle.ChText2 in place of '@'. Local files use
				// '@' itself, and server URLs use its URL escape %40.
				string localPath = Application.streamingAssetsPath + "/" + bundleName.Replace(Constants.AssetBundle.ChText2, "@") + fileSuffix;
				url = (Application.platform == RuntimePlatform.Android) ? localPath : ("file:///" + localPath);
			}
			else
			{
				url = serverURL + bundleName.Replace(Constants.AssetBundle.ChText2, "%40") + fileSuffix;
			}
			// Returns the cached copy when a bundle with this URL and version is already cached,
			// and otherwise downloads it and checks the CRC.
			using (WWW www = WWW.LoadFromCacheOrDownload(url, versionData.Version, versionData.CRC))
			{
				while (!www.isDone)
				{
					// Stall detection works in whole percent. Time only adds up while the percent
					// stays the same, so 60 seconds without any change counts as a timeout.
					int currentProgress = (int)(www.progress * 100f);
					if (prevProgress == currentProgress)
					{
						time += Time.deltaTime;
					}
					else
					{
						prevProgress = currentProgress;
						time = 0f;
					}
					if (time >= 60f)
					{
						is3GorLTE = true;
						Constants.LogError("시간초과");
						GlobalMessageBox.Show(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A36), Constants.Localize.OK, go => is3GorLTE = false, null, null);
						while (is3GorLTE)
						{
							yield return null;
						}
						time = 0f;
						break;
					}
					progress = www.progress;
					double freeMB = (double)MDNManager.Instance.FreeDiskSpaceInBytes() / (double)MDNManager.MB;
					// Below 30 MB free, the first time a two-button box appears: "yes" quits the
					// app, "no" clears isFirstDiskError. The loop under it holds the download
					// until that happens.
					if (freeMB < DiskErrorSizeMB)
					{
						if (isFirstDiskError)
						{
							GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnRed;
							GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
							GlobalMessageBox.Show(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A37), LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A38), LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A39), goYes => Application.Quit(), goNo => isFirstDiskError = false, null, null);
							yield return null;
						}
						while (isFirstDiskError)
						{
							yield return null;
						}
					}
					yield return null;
				}
				if (!string.IsNullOrEmpty(www.error))
				{
					Constants.LogError("error: ", www.error);
					Constants.LogError(www.url);
					string fatalMessage = null;
					// These three errors cannot be cured by retrying. The box's only button quits
					// the app, and the break ends the coroutine without setting isDone or calling
					// onDownloadEnd.
					if (www.error.Contains("A file of the same name is already loaded from another AssetBundle."))
					{
						GlobalMessageBox.ButtonColorOK = GlobalMessageBox.E_ButtonColor.BtnRed;
						fatalMessage = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A40) + bundleName;
					}
					else if (www.error.Contains("could not be loaded because it references scripts that are not compatible with the currently loaded ones."))
					{
						GlobalMessageBox.ButtonColorOK = GlobalMessageBox.E_ButtonColor.BtnRed;
						fatalMessage = bundleName + LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1300);
					}
					else if (www.error.Contains("CRC Mismatch."))
					{
						fatalMessage = bundleName + " 에셋번들의 CRC가 다운로드 받은 파일의 CRC와 다릅니다. ";
					}
					if (fatalMessage != null)
					{
						GlobalMessageBox.Show(fatalMessage, LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A38), go => Application.Quit(), null, null);
						break;
					}
					// Any other error asks the player to confirm. The continue then restarts the
					// outer loop, which waits for the cache again and builds a new request.
					is3GorLTE = true;
					GlobalMessageBox.Show(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A36), Constants.Localize.OK, go => is3GorLTE = false, null, null);
					while (is3GorLTE)
					{
						yield return null;
					}
					continue;
				}
				if (!www.isDone)
				{
					continue;
				}
				loop = false;
				// The stored version is what loadPatchBundles compares against to decide whether a
				// bundle needs downloading again.
				PlayerPrefs.SetInt(bundleName, versionData.Version);
				isDone = true;
				progress = 1f;
				// The bundle may have been registered by another path in the meantime, so it is
				// only added when BundleManager does not hold the name yet.
				if (!Singleton<BundleManager>.Instance.Contains(bundleName))
				{
					Singleton<BundleManager>.Instance.AddAssetBundle(www.assetBundle, bundleName);
				}
				if (onDownloadEnd != null)
				{
					// Cleared after the call, so a callback set for one request fires once and is
					// not reused by the next download.
					onDownloadEnd();
					onDownloadEnd = null;
				}
				// Refreshes the cache entry's last-used time for this URL and version.
				Caching.MarkAsUsed(url, versionData.Version);
			}
		}
	}

	/// <summary>
	/// AssetStreamingStart: the bundles that ship with the app in the streaming assets. Reads the
	/// patch list there and loads the character animation bundles, which CharacterManager reads
	/// (and unloads) next; every other bundle loads on demand through LoadAssetBundle.
	/// </summary>
	public IEnumerator LoadStreamingAsset()
	{
		string localPath = Application.streamingAssetsPath + "/" + PatchURL;
		string url = (Application.platform == RuntimePlatform.Android) ? localPath : ("file:///" + localPath);
		yield return StartCoroutine(readPatchList(url, false));
		yield return StartCoroutine(loadPatchBundles(false));
	}

	/// <summary>
	/// AssetBundleDownloadStart: the bundles on the patch server. Reads the server's patch list,
	/// downloads into the cache every bundle whose version differs from the one last stored (so no
	/// later scene load has to wait for it), and keeps the character animation bundles loaded for
	/// CharacterManager.
	/// </summary>
	public IEnumerator DownloadPatchList()
	{
		yield return StartCoroutine(readPatchList(serverPatchURL, true));
		yield return StartCoroutine(loadPatchBundles(true));
	}

	/// <summary>
	/// Fills bundleFile_Dic from the patch list at url: one bundle a line, "name,version,crc"
	/// (commas, tabs or spaces between; the CRC may be left out, 0 skips the check). Blank lines
	/// and lines starting with '#' are skipped. A failed download offers a retry, as a bundle
	/// download does; a local list that cannot be read leaves the list empty (every load then
	/// falls back to Resources).
	/// </summary>
	private IEnumerator readPatchList(string url, bool isRetry)
	{
		while (true)
		{
			// A new request is made on every retry. Only a request with no error is parsed.
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				parsePatchList(www.text);
				Constants.Log("[PatchList] ", bundleFile_Dic.Count, " bundles: ", www.url);
				yield break;
			}

			Constants.LogError("patch list error: ", www.error, ", ", www.url);
			// Without retry, a failed read leaves the map empty rather than keeping an older list.
			if (!isRetry)
			{
				bundleFile_Dic.Clear();
				yield break;
			}
			is3GorLTE = true;
			GlobalMessageBox.Show(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A36), Constants.Localize.OK, go => is3GorLTE = false, null, null);
			while (is3GorLTE)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Example lines: "Public/Animation 3 12345" gives version 3 and CRC 12345; "Foo,2" gives
	/// version 2 and CRC 0; "Foo,x" is logged and skipped. A repeated name keeps the values of its
	/// last line.
	/// </summary>
	private void parsePatchList(string text)
	{
		bundleFile_Dic.Clear();
		string[] lines = text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] parts = line.Split(new char[] { ',', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int version;
			if (parts.Length < 2 || !int.TryParse(parts[1], out version))
			{
				Constants.LogError("patch list line skipped: ", line);
				continue;
			}
			uint crc = 0;
			if (parts.Length > 2)
			{
				// A CRC that does not parse leaves crc at 0, which turns off the cache's CRC check
				// for that bundle.
				uint.TryParse(parts[2], out crc);
			}
			bundleFile_Dic[parts[0]] = new BundleVersionData(version, crc);
		}
	}

	/// <summary>
	/// Loads the listed animation bundles and, with cacheUpdates, downloads the other bundles whose
	/// stored version differs, unloading each again once it is in the cache. Ccount counts the
	/// bundles done; the title shows the progress.
	/// </summary>
	private IEnumerator loadPatchBundles(bool cacheUpdates)
	{
		List<string> keepList = new List<string>();
		List<string> cacheList = new List<string>();
		// Animation bundles always go to keepList, even without cacheUpdates. Other bundles go to
		// cacheList only when cacheUpdates is set and their stored version differs. The
		// PlayerPrefs default of -1 counts a never-downloaded bundle as changed.
		foreach (KeyValuePair<string, BundleVersionData> pair in bundleFile_Dic)
		{
			if (isAnimationBundle(pair.Key))
			{
				keepList.Add(pair.Key);
			}
			else if (cacheUpdates && PlayerPrefs.GetInt(pair.Key, -1) != pair.Value.Version)
			{
				cacheList.Add(pair.Key);
			}
		}

		int total = keepList.Count + cacheList.Count;
		Ccount = 0;
		for (int i = 0; i < total; i++)
		{
			// The keep bundles come first and the cache bundles follow. With 2 keep and 3 cache
			// bundles, total is 5, and i = 3 picks cacheList[1].
			bool keep = i < keepList.Count;
			string bundleName = keep ? keepList[i] : cacheList[i - keepList.Count];
			NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A34), i, total);
			if (!Singleton<BundleManager>.Instance.Contains(bundleName))
			{
				yield return StartCoroutine(DownloadAssetBundle(bundleName, bundleFile_Dic[bundleName]));
			}
			// Non-animation bundles are unloaded again, even when they were already loaded before,
			// leaving only the cached file on disk.
			if (!keep)
			{
				Singleton<BundleManager>.Instance.UnloadAssetBundle(bundleName);
			}
			Ccount++;
		}
		if (total > 0)
		{
			NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A34), total, total);
		}
	}

	/// <summary>
	/// True only when the name exactly equals a listed bundle name and that name starts with
	/// "Public/Animation".
	/// </summary>
	private static bool isAnimationBundle(string bundleName)
	{
		foreach (Constants.AssetBundle.AssetBundleNames names in Constants.AssetBundle.AssetBundleNames.GetValues())
		{
			if (names.Value == bundleName && names.Value.StartsWith("Public/Animation"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks for a bundle whose path segments line up with path and loads the asset by its full
	/// path. If the bundle is not loaded, or it lacks the asset, the asset comes from Resources.
	/// </summary>
	public T ResourcesLoad<T>(string path) where T : UnityEngine.Object
	{
		Constants.AssetBundle.AssetBundleNames assetBundleNames = null;
		T result = (T)null;
		if (IsAssetBundleMode)
		{
			UnityEngine.AssetBundle assetBundle = null;
			findAssetBundleName(path, out assetBundleNames);
			if (assetBundleNames != null)
			{
				assetBundle = Singleton<BundleManager>.Instance.GetAssetBundle(assetBundleNames.Value);
			}
			if (assetBundle != null)
			{
				result = assetBundle.LoadAsset<T>(path);
				if ((UnityEngine.Object)result == (UnityEngine.Object)null)
				{
					result = Resources.Load<T>(path);
				}
			}
			else
			{
				result = Resources.Load<T>(path);
			}
		}
		else
		{
			result = Resources.Load<T>(path);
		}
		return result;
	}

	/// <summary>
	/// Non-generic form of ResourcesLoad&lt;T&gt;, with the same bundle-then-Resources order, for a
	/// type known only at run time.
	/// </summary>
	public UnityEngine.Object ResourcesLoad(string path, System.Type type)
	{
		Constants.AssetBundle.AssetBundleNames assetBundleNames = null;
		UnityEngine.Object obj = null;
		if (AssetBundleMode == E_AssetBundleType.AssetBundle || AssetBundleMode == E_AssetBundleType.StreamingAsset)
		{
			UnityEngine.AssetBundle assetBundle = null;
			findAssetBundleName(path, out assetBundleNames);
			if (assetBundleNames != null)
			{
				assetBundle = Singleton<BundleManager>.Instance.GetAssetBundle(assetBundleNames.Value);
			}
			if (assetBundle != null)
			{
				obj = assetBundle.LoadAsset(path, type);
				if (obj == (UnityEngine.Object)null)
				{
					obj = Resources.Load(path, type);
				}
			}
			else
			{
				obj = Resources.Load(path, type);
			}
		}
		else
		{
			obj = Resources.Load(path, type);
		}
		return obj;
	}

	/// <summary>
	/// A path that neither the bundle nor Resources resolves logs the path and returns null instead
	/// of instantiating.
	/// </summary>
	public T ResourcesLoadAndInstantiate<T>(string path) where T : UnityEngine.Object
	{
		T val = ResourcesLoad<T>(path);
		if ((UnityEngine.Object)val == (UnityEngine.Object)null)
		{
			Constants.LogError("경로가 잘못되었습니다: ", path);
			return null;
		}
		return UnityEngine.Object.Instantiate(val);
	}

	/// <summary>
	/// When a matching bundle is loaded, this returns every asset of type T in the whole bundle,
	/// not just those under path. Resources.LoadAll is used only when no bundle is found.
	/// </summary>
	public T[] ResourcesLoadAll<T>(string path) where T : UnityEngine.Object
	{
		Constants.AssetBundle.AssetBundleNames assetBundleNames = null;
		T[] array = null;
		UnityEngine.Object[] array2 = null;
		if (AssetBundleMode == E_AssetBundleType.AssetBundle || AssetBundleMode == E_AssetBundleType.StreamingAsset)
		{
			UnityEngine.AssetBundle assetBundle = null;
			findAssetBundleName(path, out assetBundleNames);
			if (assetBundleNames != null)
			{
				assetBundle = Singleton<BundleManager>.Instance.GetAssetBundle(assetBundleNames.Value);
			}
			if (assetBundle != null)
			{
				array2 = assetBundle.LoadAllAssets<T>();
				if (array2 == null)
				{
					array2 = Resources.LoadAll(path, typeof(T));
				}
			}
			else
			{
				array2 = Resources.LoadAll(path, typeof(T));
			}
		}
		else
		{
			array2 = Resources.LoadAll(path, typeof(T));
		}
		if (array2 != null)
		{
			// The loaders return Object[], so the elements are copied into a typed T[] for the
			// caller.
			array = new T[array2.Length];
			Array.Copy(array2, array, array2.Length);
		}
		return array;
	}

	/// <summary>
	/// Loads by bundle name instead of asset path. On the Resources fallback, the bundle's name
	/// doubles as the folder path.
	/// </summary>
	public T[] ResourcesLoadAll<T>(Constants.AssetBundle.AssetBundleNames bundleName) where T : UnityEngine.Object
	{
		T[] array = null;
		UnityEngine.Object[] array2 = null;
		if (AssetBundleMode == E_AssetBundleType.AssetBundle || AssetBundleMode == E_AssetBundleType.StreamingAsset)
		{
			UnityEngine.AssetBundle assetBundle = null;
			if (bundleName != null)
			{
				assetBundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
			}
			if (assetBundle != null)
			{
				array2 = assetBundle.LoadAllAssets(typeof(T));
				if (array2 == null)
				{
					array2 = Resources.LoadAll(bundleName.Value, typeof(T));
				}
			}
			else
			{
				array2 = Resources.LoadAll(bundleName.Value, typeof(T));
			}
		}
		else
		{
			array2 = Resources.LoadAll(bundleName.Value, typeof(T));
		}
		if (array2 != null)
		{
			array = new T[array2.Length];
			Array.Copy(array2, array, array2.Length);
		}
		return array;
	}

	/// <summary>
	/// The result arrives through complete on a later frame, after the request finishes, together
	/// with typeof(T) so one callback can serve several types.
	/// </summary>
	public void ResourcesLoadAsync<T>(string path, Action<UnityEngine.Object, Type> complete) where T : UnityEngine.Object
	{
		Constants.AssetBundle.AssetBundleNames assetBundleNames = null;
		if (IsAssetBundleMode)
		{
			UnityEngine.AssetBundle bundle = null;
			findAssetBundleName(path, out assetBundleNames);
			if (assetBundleNames != null)
			{
				bundle = Singleton<BundleManager>.Instance.GetAssetBundle(assetBundleNames.Value);
			}
			if (bundle != null)
			{
				AssetBundleRequest req = bundle.LoadAssetAsync(path, typeof(T));
				StartCoroutine(LoadAsync(req, complete, typeof(T)));
			}
			else
			{
				ResourceRequest req2 = Resources.LoadAsync<T>(path);
				StartCoroutine(LoadAsync(req2, complete, typeof(T)));
			}
		}
		else
		{
			ResourceRequest req3 = Resources.LoadAsync<T>(path);
			StartCoroutine(LoadAsync(req3, complete, typeof(T)));
		}
	}

	private IEnumerator LoadAsync(AssetBundleRequest req, Action<UnityEngine.Object, Type> complete, Type type)
	{
		yield return req;
		complete(req.asset, type);
	}

	private IEnumerator LoadAsync(ResourceRequest req, Action<UnityEngine.Object, Type> complete, Type type)
	{
		yield return req;
		complete(req.asset, type);
	}

	/// <summary>
	/// Like the single-type form, but the asset is cast to T1 (null if it is not a T1) and onInit
	/// is passed back untouched for the callback to use.
	/// </summary>
	public void ResourcesLoadAsync<T1, T2>(string path, Action<T1, Action<T2>> complete, Action<T2> onInit) where T1 : UnityEngine.Object
	{
		Constants.AssetBundle.AssetBundleNames assetBundleNames = null;
		if (AssetBundleMode == E_AssetBundleType.AssetBundle || AssetBundleMode == E_AssetBundleType.StreamingAsset)
		{
			UnityEngine.AssetBundle bundle = null;
			findAssetBundleName(path, out assetBundleNames);
			if (assetBundleNames != null)
			{
				bundle = Singleton<BundleManager>.Instance.GetAssetBundle(assetBundleNames.Value);
			}
			if (bundle != null)
			{
				AssetBundleRequest req = bundle.LoadAssetAsync<T1>(path);
				StartCoroutine(LoadAsync(req, complete, onInit));
			}
			else
			{
				ResourceRequest req2 = Resources.LoadAsync<T1>(path);
				StartCoroutine(LoadAsync(req2, complete, onInit));
			}
		}
		else
		{
			ResourceRequest req3 = Resources.LoadAsync<T1>(path);
			StartCoroutine(LoadAsync(req3, complete, onInit));
		}
	}

	private IEnumerator LoadAsync<T1, T2>(AssetBundleRequest req, Action<T1, Action<T2>> complete, Action<T2> onInit) where T1 : UnityEngine.Object
	{
		yield return req;
		complete(req.asset as T1, onInit);
	}

	private IEnumerator LoadAsync<T1, T2>(ResourceRequest req, Action<T1, Action<T2>> complete, Action<T2> onInit) where T1 : UnityEngine.Object
	{
		yield return req;
		complete(req.asset as T1, onInit);
	}

	/// <summary>
	/// Compares the path and each candidate segment by segment, only over the shorter one. With
	/// path "Public/Animation/Run" and candidate "Public/Animation", both segments match, so the
	/// candidate is chosen. The first match in GetValues order wins. A path with no segments
	/// matches the first candidate.
	/// </summary>
	private void findAssetBundleName(string path, out Constants.AssetBundle.AssetBundleNames bundleName)
	{
		bundleName = null;
		foreach (Constants.AssetBundle.AssetBundleNames candidate in Constants.AssetBundle.AssetBundleNames.GetValues())
		{
			string[] array = path.Split(new string[1]
			{
				"/"
			}, StringSplitOptions.RemoveEmptyEntries);
			string[] array2 = candidate.Value.Split(new string[1]
			{
				"/"
			}, StringSplitOptions.RemoveEmptyEntries);
			int num = array.Length < array2.Length ? array.Length : array2.Length;
			int i;
			for (i = 0; i < num && !(array[i] != array2[i]); i++)
			{
			}
			if (i == num)
			{
				bundleName = candidate;
				break;
			}
		}
	}
}

/*
 * Generic base for single-instance UI screens, where each subclass T loads its own prefab and
 * keeps one static instance. ShowUI resolves the prefab path from T's UIType entry, then loads it
 * synchronously or asynchronously, optionally behind a white-screen fade. asyncLoad instantiates
 * the prefab, stores the instance and calls FindObject and then Init. Hiding or DestoryUI destroys
 * the instance, and OnDestroy clears the static state and destroys the registered windows.
 * IsVisible, IsHide and the pending callback are static, so each subclass keeps its own copy of
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Window;

public abstract class UIManagerBase<T> : MonoBehaviour where T : UIManagerBase<T>
{
	/// <summary>
	/// Static fields in a generic class belong to each closed type, so
	/// UIManagerBase&lt;BattleUIManager&gt; and UIManagerBase&lt;OptionUIManager&gt; hold separate
	/// instances and flags.
	/// </summary>
	private static T UIManager;

	#region 로컬프로퍼티
	static bool isAsyncLoadDone;
	
	static UIType thisType;

	/// <summary>
	/// Callback to run once showing or hiding finishes outside the white-screen path; it is set to
	/// null after it runs, so it fires only once.
	/// </summary>
	static Action onAsyncEnd;
	#endregion

	#region 비공개멤버
	protected GameObject myGameObject;

	private bool isApplicationQuit = false;
	#endregion

	#region 구현관련
	protected List<WindowObject> windowList = new List<WindowObject>();

	protected List<UICamera> uiCameraList = new List<UICamera>();
	#endregion

	protected bool isLog = true;
	protected bool isDelayTouch = true;

	public static T Instance
	{
		get { return UIManager; }
	}

	public static bool IsVisible { get; private set; }

	public static bool IsHide { get; private set; }

	static string prefabPath = string.Empty;
	protected static string PrefabPath
	{
		get
		{
			if(string.IsNullOrEmpty(prefabPath))
			{
				Type type = typeof(T);
				thisType = UIType.GetByType(type);
				if(thisType == null)
				{
					Constants.LogError("정의되지 않은 클래스 타입입니다.: ", type);
				}
				prefabPath = thisType.Value;
			}

			return prefabPath;
		}
	}

	protected bool IsDestory { get; private set; }

	/// <summary>
	/// Registers an instance that already exists instead of loading a prefab, and runs the same
	/// FindObject-then-Init sequence as asyncLoad.
	/// </summary>
	protected void SetThis(T manager)
	{
		UIManager = manager;

		IsVisible = true;
		IsHide = false;

		Instance.FindObject();

		Instance.Init();
	}

	void OnApplicationQuit()
	{       //나갈때 강제로 한번실행을시켜주면부드럽게어플리케이션이꺼짐

		this.OnDestroy();
		isApplicationQuit = true;       //한번되면OnDestroy()한번더실행되지않게하기위해
	}

	protected virtual void OnDestroy()
	{
		if(!isApplicationQuit)
		{
			IsVisible = false;
			IsHide = false;

			UIManager = null;

			Destroy();

			GCCollect.Collect();
		}
	}

	protected virtual void Awake()
	{
		myGameObject = gameObject;
		myGameObject.SetActive(true);

		UICamera[] cameras = GetComponentsInChildren<UICamera>();
		foreach(UICamera camera in cameras)
			uiCameraList.Add(camera);
	}

	protected virtual void Start()
	{
		// On the Windows editor or player, any sprite atlas whose shader name contains
		// "Transparent Colored" gets that shader looked up again through Shader.Find.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			UISprite[] sprites = GetComponentsInChildren<UISprite>();

			for(int i = 0; i < sprites.Length; ++i)
			{
				if(sprites[i].atlas.spriteMaterial.shader.name.Contains("Transparent Colored"))
				{
					sprites[i].atlas.spriteMaterial.shader = Shader.Find("Unlit/Transparent Colored");
				}
			}
		}

		if(thisType != null)
		{
			foreach(UICamera camera in uiCameraList)
			{
				camera.allowMultiTouch = thisType.IsMultiTouch;
			}
		}
	}

	public static void ShowUI(bool show = true, Action onFadeOutEnd = null)
	{
		// Returns at once when the screen is already in the requested state: showing while
		// visible, or hiding while neither visible nor hidden.
		if((show && IsVisible) || (!show && !IsVisible && !IsHide))
			return;

		if(show)
		{
			if(string.IsNullOrEmpty(prefabPath))
			{
				Type type = typeof(T);
				thisType = UIType.GetByType(type);
				if(thisType == null)
				{
					Constants.LogError("정의되지 않은 UI 타입입니다.: ", type);
					return;
				}

				prefabPath = thisType.Value;
			}

			// These four screens exclude each other: while any one of them is visible, a request
			// to show any of them is refused.
			if(thisType.CType == typeof(OptionUIManager) ||
				thisType.CType == typeof(EventDungeonUIManager) ||
				thisType.CType == typeof(LetterUIManager) ||
				thisType.CType == typeof(WorldBossUIManager))
			{
				if(UIManagerBase<OptionUIManager>.IsVisible ||
					UIManagerBase<EventDungeonUIManager>.IsVisible ||
					UIManagerBase<LetterUIManager>.IsVisible ||
					UIManagerBase<WorldBossUIManager>.IsVisible)
				{
					return;
				}
			}

			IsVisible = true;
			IsHide = false;

			// With async load and white screen, isAsyncLoadDone is reset here; the predicate
			// passed to the fade returns it, and it only becomes true when asyncLoad finishes.
			if(thisType.IsAsyncLoad && thisType.IsWhiteScreen)
			{
				isAsyncLoadDone = false;

				WhiteScreenManager.StartAnimation2(true, show, delegate{
						return isAsyncLoadDone;
				}, showUI, onFadeOutEnd);
			}
			else
			{
				onAsyncEnd = onFadeOutEnd;

				showUI(show);
			}
		}
		else
		{
			if(thisType.IsAsyncLoad && thisType.IsWhiteScreen)
			{
				WhiteScreenManager.StartAnimation(true, show, showUI, onFadeOutEnd);
			}
			else
			{
				onAsyncEnd = onFadeOutEnd;
				showUI(show);
			}
		}
	}

	public static void DestoryUI(Action onEnd = null, bool? IsVisible = null, T manager = null)
	{
		if((IsVisible.HasValue && !IsVisible.Value && IsVisible.HasValue) ||
			(!IsVisible.HasValue && !UIManagerBase<T>.IsVisible))
			return;

		GameObject go = null;
		if(manager != null)
		{
			manager.IsDestory = true;
			go = manager.gameObject;
		}
		else
		{
			UIManager.IsDestory = true;
			go = UIManager.gameObject;
		}

		// For white-screen types, both the destruction and onEnd are deferred to the fade's
		// callback; otherwise both happen at once below.
		if(thisType != null)
		{
			if(thisType.IsAsyncLoad && thisType.IsWhiteScreen)
			{
				WhiteScreenManager.StartAnimation(true, false, delegate(bool a)
				{
					UnityEngine.Object.Destroy(go);

					if(onEnd != null)
						onEnd();
				}, null);
				return;
			}
			else if(thisType.IsWhiteScreen)
			{
				WhiteScreenManager.StartAnimation(true, false, delegate(bool a)
				{
					UnityEngine.Object.Destroy(go);

					if(onEnd != null)
						onEnd();
				}, null);
				return;
			}
		}

		UnityEngine.Object.Destroy(go);

		if(onEnd != null)
			onEnd();
	}

	static void showUI(bool show)
	{
		if(show)
		{
			if(UIManager == null)
			{
				if(thisType.IsAsyncLoad)
				{
					Singleton<BundlePatchManager>.Instance.ResourcesLoadAsync<GameObject>(prefabPath, asyncLoad);
				}
				else
				{
					asyncLoad(Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(prefabPath), null);
				}
			}
		}
		else
		{
			if(UIManager != null)
			{
				// Destruction is delayed by the type's DestroyTime, but onAsyncEnd runs right
				// away, before the object is actually gone.
				UnityEngine.Object.Destroy(UIManager.gameObject, thisType.DestroyTime);

				if(onAsyncEnd != null)
				{
					onAsyncEnd();
					onAsyncEnd = null;
				}
			}
		}
	}

	static void asyncLoad(UnityEngine.Object obj, Type type)
	{
		// Instantiates the loaded prefab and takes the T component from the root of the clone.
		UIManager = UnityEngine.Object.Instantiate(obj as GameObject).GetComponent<T>();

		IsVisible = true;
		IsHide = false;

		Instance.FindObject();

		Instance.Init();

		// Set only after Init, so the white-screen predicate reports the screen as ready once it
		// is initialised.
		isAsyncLoadDone = true;

		if(onAsyncEnd != null)
		{
			onAsyncEnd();
			onAsyncEnd = null;
		}
	}

	protected abstract void FindObject();

	protected virtual void Init()
	{
		IsDestory = false;
		foreach(WindowObject window in windowList)
		{
			window.ShowWindow(false);
		}

		// Through DelayTouch, input from every UI camera of this screen is blocked for half a
		// second after it opens.
		if(isDelayTouch)
			StartCoroutine(DelayTouch());
	}

	protected virtual void Destroy()
	{
		foreach(WindowObject window in windowList)
		{
			window.Destroy();
		}
	}

	IEnumerator DelayTouch()
	{
		foreach(UICamera uiCamera in uiCameraList)
		{
			uiCamera.enabled = false;
		}

		yield return new WaitForSeconds(0.5f);

		foreach(UICamera uiCamera in uiCameraList)
		{
			uiCamera.enabled = true;
		}
	}

	public virtual void UpdateData()
	{
		foreach(WindowObject window in windowList)
		{
			if(window.IsShow)
				window.UpdateData();
		}
	}

	public virtual void HideUI(bool hide, bool changeIsHide = true)
	{
		// Hiding keeps the instance alive, and IsHide stays true, so a later ShowUI(false) still
		// gets past the early-exit check and destroys it.
		IsHide = hide;
		IsVisible = !hide;

		myGameObject.SetActive(!hide);
	}
}

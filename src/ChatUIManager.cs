/*
 * Persistent chat UI manager that owns the chat bar, chat base, info popup, friend-list popup and
 * town-user-list windows, plus the chat camera. Awake finds the camera and disables it before the
 * base setup, then keeps the object alive across scene loads. FindObject builds each window from
 * its named child panel and registers all five in windowList. On each scene load the camera is
 * turned on or off by scene name, and the town user list is shown only in a town.
 */
using UnityEngine;

public sealed class ChatUIManager : UIManagerBase<ChatUIManager>
{
	#region WindowObject
	Window.ChatBarWindow m_chatBarWindow;
	public Window.ChatBarWindow m_ChatBarWindow { get { return m_chatBarWindow; } }
	
	Window.ChatBaseWindow m_chatBaseWindow;
	public Window.ChatBaseWindow m_ChatBaseWindow { get { return m_chatBaseWindow; } }
	
	Window.ChatPopupInfoWindow m_chatPopupInfoWindow;
	public Window.ChatPopupInfoWindow m_ChatPopupInfoWindow { get { return m_chatPopupInfoWindow; } }
	
	Window.ChatPopupFriendListWindow m_chatPopupFriendListWindow;
	public Window.ChatPopupFriendListWindow m_ChatPopupFriendListWindow { get { return m_chatPopupFriendListWindow; } }
	
	Window.ChatTownUserListWindow m_chatTownUserListWindow;
	public Window.ChatTownUserListWindow m_ChatTownUserListWindow { get { return m_chatTownUserListWindow; } }
	#endregion

	#region Class
	UICamera chatCamera;
	public bool UseTouch
	{
		set
		{
			// Setting touch before the camera has been found is ignored.
			if(chatCamera == null)
			{
				return;
			}
			
			chatCamera.useTouch = value;
		}
	}
	#endregion

	protected override void Awake ()
	{
		// The camera must be found here, before setCameraEnable, which uses it directly.
		if(chatCamera == null)
			chatCamera = transform.FindChild("Camera").GetComponent<UICamera>();
		
		setCameraEnable(false);
	
		base.Awake ();
		DontDestroyOnLoad(gameObject);
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
	}
	
	protected override void FindObject ()
	{
		GameObject chatBarObj = null;
		GameObject chatBaseObj = null;
		GameObject chatPopupInfoObj = null;
		GameObject chatPopupFriendListObj = null;
		GameObject chatTownUserListObj = null;
		
		UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
		foreach(UIPanel panel in panels)
		{
			switch (panel.name)
			{
			case "UI Chat Bar":
				chatBarObj = panel.gameObject;
				break;
			case "UI Chat Base":
				chatBaseObj = panel.gameObject;
				break;
			case "UI Popup Info":
				chatPopupInfoObj = panel.gameObject;
				break;
			case "UI Popup FriendList":
				chatPopupFriendListObj = panel.gameObject;
				break;
			case "UI TownUserList":
				chatTownUserListObj = panel.gameObject;
				break;
			}
		}
		
		m_chatBarWindow  = new Window.ChatBarWindow(chatBarObj);
		m_chatBaseWindow = new Window.ChatBaseWindow(chatBaseObj);
		m_chatPopupInfoWindow = new Window.ChatPopupInfoWindow(chatPopupInfoObj);
		m_chatPopupFriendListWindow = new Window.ChatPopupFriendListWindow(chatPopupFriendListObj);
		m_chatTownUserListWindow = new Window.ChatTownUserListWindow(chatTownUserListObj);
		
		// windowList is cleared first, so a repeated FindObject call does not register the windows
		// twice.
		windowList.Clear();
		windowList.Add(m_chatBarWindow);
		windowList.Add(m_chatBaseWindow);
		windowList.Add(m_chatPopupInfoWindow);
		windowList.Add(m_chatPopupFriendListWindow);
		windowList.Add(m_chatTownUserListWindow);
	}

	protected override void Init ()
	{
		isDelayTouch = false;
		base.Init();
		
		// Only the chat bar and the town user list start visible.
		m_chatBarWindow.ShowWindow(true);
		m_chatTownUserListWindow.ShowWindow(true);
	}
	
	protected override void Destroy ()
	{
		base.Destroy ();
	}

	
	public override void UpdateData ()
	{
		base.UpdateData ();
	}
	
	public void SetUICameraMultitouch(bool isMulti)
	{
		foreach(UICamera uiCamera in uiCameraList)
		{
			uiCamera.allowMultiTouch = isMulti;
		}
	}
	
	public void SetNewWhisper(bool isNew)
	{
		// The new-whisper state is copied to both chat windows and to the battle notice window.
		m_ChatBarWindow.SetNewWhisper(isNew);
		m_ChatBaseWindow.SetNewWhisper(isNew);
		UIManagerBase<BattleUIManager>.Instance.m_BattleNoticeWindow.SetNewWhisper(isNew);
	}

	void OnLevelWasLoaded(int level)
	{
		// The camera stays off in the character-creation and manager-loading scenes and in any
		// scene whose name contains Direction.
		setCameraEnable(LoadingManager.loadedLevelName != "Char_Create" &&
						LoadingManager.loadedLevelName != "ManagerLoading" &&
						(LoadingManager.loadedLevelName.Contains("Direction") == false));
		
		m_ChatBaseWindow.AutoScroll(true);
		m_chatTownUserListWindow.ShowWindow(LoadingManager.LevelIsTown);
	}
	
	void setCameraEnable(bool isEnable)
	{
		chatCamera.enabled = isEnable;
		// Both the UICamera component and its Camera are toggled, so the chat UI neither renders
		// nor takes input through this camera.
		chatCamera.cachedCamera.enabled = isEnable;
	}
	
	void OnLocalize()
	{
		// Passes the localization refresh on to every registered window.
		for (int i = 0; i < windowList.Count; i++)
			windowList[i].OnLocalize();
	}
}

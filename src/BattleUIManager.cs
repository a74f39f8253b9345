/*
 * Keeps the battle HUD alive across scene loads: it finds each named UIPanel under its object,
 * wraps it in a window object kept in windowList, and shows or hides those windows for town,
 * battle, loading and league scenes as each level loads. The MainCamera, BattleCamera and
 * BattleUICamera setters chain, so switching the main camera also switches the battle camera, the
 * HUD camera, chat multitouch and, after a short real-time delay, the UI camera's input. In town
 * it polls for an event dungeon once a second and relays multi-dungeon activity to the notice
 * window. It also lets registered town objects disable each other's colliders while one of them is
 * pressed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Window;

public sealed class BattleUIManager : UIManagerBase<BattleUIManager> 
{
	/// <summary>
	/// Backing field for m_Joystick, filled lazily from the first UIJoystick found among the
	/// children.
	/// </summary>
	private UIJoystick joystick;
	
	/// <summary>
	/// UICamera component on battleCamera; it is fetched on first use and switched on only through
	/// SlowCameraOn.
	/// </summary>
	private UICamera battleUICamera;
	private Camera battleCamera;		// 내부 콤포넌트
	private Camera mainCamera;			// 배경 등등..보여질 카메라.
	
	//------------------------------------------------------------------------------------
	#region Window
	private BattleExpWindow m_battleExpWindow;
	private Window.BattleItemWindow m_battleItemWindow;
	private Window.BattleBuffWindow m_battleBuffWindow;
	private Window.BattleBossWindow m_battleBossWindow;
	private Window.BattleBtnAttackWindow m_battleAttackWindow;
	private Window.BattleCastingWindow m_battleCastingWindow;
	private Window.BattleComboWindow m_battleComboWindow;
	private Window.BattleMessageWindow m_battleMessageWindow;
	private Window.BattleQuestInfoWindow m_battleQuestInfoWindow;
	private Window.BattleQuestIconWindow m_battleQuestIconWindow;
	private Window.BattleSkillWindow m_battleSkillWindow;
	private Window.BattleStatusWindow m_battleStatusWindow;
	private Window.BattleComboTextWindow m_battleComboTextWindow;
	private Window.BattleGuideArrowWindow m_battleGuideArrowWindow;
	private Window.BattleStageNameWindow m_battleStageNameWindow;
	private Window.BattleNoticeWindow m_battleNoticeWindow;
	private Window.BattleHitCountWindow m_battleHitCountWindow;
	private Window.BattleAccompanyWindow m_battleAccompanyWindow;
	private Window.BattleAccompanyMultiWindow m_battleAccompanyMultiWindow;
	private Window.BattleWorldBossWindow m_battleWorldBossWindow;
	private Window.BattlePetWindow m_battlePetWindow;

	#endregion Window
	
	/// <summary>
	/// When true, OnLevelWasLoaded hides the status, buff and pet windows and the quest icon, and
	/// turns the auto button off.
	/// </summary>
	public bool IsLeagueMode = false; //PVP 용. 게임오버때 LeaguePVP 꺼질때 켬.
	
	public UIJoystick m_Joystick {
		get {
			// The result is cached once found; if no child has a UIJoystick, the search repeats on
			// every access and null is returned.
			if(joystick == null)
			{
				joystick = GetComponentInChildren<UIJoystick>();
			}
			
			return joystick;
		}
		set {joystick = value;}
	}
	//------------------------------------------------------------------------------
	public bool BattleUICamera{
		get{
			// This lookup needs battleCamera to be set already, which happens the first time
			// BattleCamera is read or written.
			if( battleUICamera == null ) battleUICamera = battleCamera.GetComponent<UICamera>();
			if( battleUICamera != null ) return battleUICamera.enabled;
			else return false;
		}
		set{
			if( battleUICamera == null ) battleUICamera = battleCamera.GetComponent<UICamera>();
			
			// Turning on is deferred by 0.1 s of real time and never happens in the ManagerLoading
			// or Char_Create scenes; turning off is immediate and cancels any pending start, so an
			// off right after an on leaves the UI camera disabled.
			if( value ){
				if( LoadingManager.loadedLevelName != "ManagerLoading" && 
					LoadingManager.loadedLevelName != "Char_Create")
					StartCoroutine( "SlowCameraOn", 0.1f);
			}
			else{
				battleUICamera.enabled = value;
				StopCoroutine("SlowCameraOn");
			}
		}
	}

	/// <summary>
	/// Last value passed to ShowMultiDungeonEventIcon, kept so it can be replayed when a town level
	/// loads.
	/// </summary>
	private bool isMultiDungeonEvent;

	public bool BattleCamera{
		get{
			// The child named "BattleCamera" is looked up once and cached.
			if( battleCamera == null ) battleCamera = transform.FindChild("BattleCamera").gameObject.GetComponent<Camera>();
			if( battleCamera != null ) return battleCamera.enabled;
			else return false;
		}
		set{
			if( battleCamera == null ) battleCamera = transform.FindChild("BattleCamera").gameObject.GetComponent<Camera>();
			
			// The HUD camera and the town user list follow the value in every scene, including
			// loading scenes where the battle camera itself stays off.
			HudUIManager.Instance.SetCamera(value);
			if (LoadingManager.LevelIsTown)
			{
				UIManagerBase<ChatUIManager>.Instance.m_ChatTownUserListWindow.ShowWindow(value);
			}

			// On: both cameras are enabled only outside the loading and character-creation scenes.
			// Off: the joystick is reset first, then the UI camera and battle camera are disabled.
			if( value ){
				if( LoadingManager.loadedLevelName != "ManagerLoading" && 
					LoadingManager.loadedLevelName != "Char_Create" )
				{
					battleCamera.enabled = value;
					BattleUICamera = value;
				}
			}
			else{
				m_Joystick.ResetJoystick();
				BattleUICamera = value;
				battleCamera.enabled = value;
			}

			// Multitouch on the chat UI camera follows the battle camera state.
			if (UIManagerBase<ChatUIManager>.Instance != null)
			{
				UIManagerBase<ChatUIManager>.Instance.SetUICameraMultitouch(value);
			}
		}
	}
	
	/// <summary>
	/// Returns null until BattleCamera has been accessed at least once.
	/// </summary>
	public Camera GetBattleCamera{
		get{ return battleCamera; }
	}
	
	/// <summary>
	/// Write-only switch: it locates the main camera through Camera.main, falls back to a tag
	/// search, then enables or disables it and cascades into BattleCamera. If no main camera is
	/// found, the battle camera is left unchanged as well.
	/// </summary>
	public bool MainCamera{
		set{
			if(mainCamera == null) {
				mainCamera = Camera.main;
			}
			
			if( mainCamera == null ){
				// 네트워크 로비에서 넘어옴.
				GameObject go = GameObject.FindWithTag("MainCamera");
				if( go ){
					mainCamera = go.GetComponent<Camera>();
				}
			}
			
			if( mainCamera != null ) {
				mainCamera.enabled = value;
				BattleCamera = value;
			}
		}
	}
	//------------------------------------------------------------------------------
	#region Property
	public BattleExpWindow m_BattleExpWindow {
		get { return m_battleExpWindow; }
	}
	
	public Window.BattleItemWindow m_BattleItemWindow {
		get { return m_battleItemWindow; }
	}
	
	public Window.BattleBuffWindow m_BattleBuffWindow {
		get { return m_battleBuffWindow; }
	}
	
	public Window.BattleBossWindow m_BattleBossWindow {
		get { return m_battleBossWindow; }
	}
	
	public Window.BattleBtnAttackWindow m_BattleAttackWindow {
		get { return m_battleAttackWindow; }
	}

	public Window.BattleCastingWindow m_BattleCastingWindow {
		get { return m_battleCastingWindow; }
	}
	
	public Window.BattleComboWindow m_BattleComboWindow {
		get { return m_battleComboWindow; }
	}
	
	public Window.BattleMessageWindow m_BattleMessageWindow {
		get { return m_battleMessageWindow; }
	}
	
	public Window.BattleQuestInfoWindow m_BattleQuestInfoWindow {
		get { return m_battleQuestInfoWindow; }
	}
	
	public Window.BattleQuestIconWindow m_BattleQuestIconWindow {
		get { return m_battleQuestIconWindow; }
	}
	
	public Window.BattleSkillWindow m_BattleSkillWindow {
		get { return m_battleSkillWindow; }
	}
	
	public Window.BattleStatusWindow m_BattleStatusWindow {
		get { return m_battleStatusWindow; }
	}
	
	public Window.BattleComboTextWindow m_BattleComboTextWindow {
		get { return m_battleComboTextWindow; }
	}
	
	public Window.BattleGuideArrowWindow m_BattleGuideArrowWindow {
		get { return m_battleGuideArrowWindow; }
	}
	
	public Window.BattleStageNameWindow m_BattleStageNameWindow {
		get { return m_battleStageNameWindow; }
	}
	
	public Window.BattleNoticeWindow m_BattleNoticeWindow {
		get { return m_battleNoticeWindow; }
	}
	
	public Window.BattleHitCountWindow m_BattleHitCountWindow {
		get { return m_battleHitCountWindow; }
	}
	
	public Window.BattleAccompanyWindow m_BattleAccompanyWindow {
		get { return m_battleAccompanyWindow; }
	}
	
	public Window.BattleAccompanyMultiWindow m_BattleAccompanyMultiWindow {
		get { return m_battleAccompanyMultiWindow; }
	}
	public Window.BattleWorldBossWindow m_BattleWorldBossWindow {
		get { return m_battleWorldBossWindow; }
	}

	public Window.BattlePetWindow m_BattlePetWindow {
		get { return m_battlePetWindow; }
	}
	#endregion Property
	//------------------------------------------------------------------------------

	protected override void Awake() {
		base.Awake();
		// Surviving scene loads is why OnLevelWasLoaded must reconfigure the windows for each new
		// scene.
		DontDestroyOnLoad(gameObject);
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
	}
	
	protected override void Init()
	{
		isDelayTouch = false;

		base.Init();

		// Only the core windows are shown here; quest, combo text, guide arrow, stage name, hit
		// count, accompany, world boss and pet windows are left to the per-scene logic.
		m_BattleItemWindow.ShowWindow(true);
		m_BattleBossWindow.ShowWindow(true);
		m_BattleAttackWindow.ShowWindow(true);
		m_BattleCastingWindow.ShowWindow(true);
		m_BattleComboWindow.ShowWindow(true);
		m_BattleMessageWindow.ShowWindow(true);
		m_BattleSkillWindow.ShowWindow(true);
		m_BattleStatusWindow.ShowWindow(true);
		m_BattleBuffWindow.ShowWindow(true);
		m_battleExpWindow.ShowWindow(true);
		m_BattleNoticeWindow.ShowWindow(true);
		m_battleStatusWindow.SetEvent(true);
		m_BattleBuffWindow.UpdateVIPBuff();

		// Paired with the unsubscribe in Destroy; if the manager does not exist yet, no
		// multi-dungeon notifications reach this object.
		if (MultiDungeonManager.Instance != null)
			MultiDungeonManager.Instance.OnNetworkDungeonActiveEvent += ShowMultiDungeonEventIcon;
	}
	
	protected override void Destroy() {
		base.Destroy();
		
		// Undoes the SetEvent(true) made in Init.
		m_battleStatusWindow.SetEvent(false);

		if (MultiDungeonManager.Instance != null)
			MultiDungeonManager.Instance.OnNetworkDungeonActiveEvent -= ShowMultiDungeonEventIcon;
	}

	/// <summary>
	/// Matches every UIPanel under this object by exact name. A name that is not found leaves its
	/// variable null, and the window is built with null. With duplicate names the last panel found
	/// wins. "Panel" is not wrapped at all; it is deactivated outside debug builds.
	/// </summary>
	protected override void FindObject()
	{
		GameObject casting = null;
		GameObject combo = null;
		GameObject massage = null;
		GameObject questicon = null;
		GameObject questinfo = null;
		GameObject battle = null;
		GameObject boss = null;
		GameObject item = null;
		GameObject skill = null;
		GameObject status = null;
		GameObject buff = null;
		GameObject comboText = null;
		GameObject guideLeft = null;
		GameObject guideRight = null;
		GameObject stageName = null;
		GameObject noticePanel=null;
		GameObject hitCountPanel = null;

		GameObject accompany = null;
		GameObject multiAccompany = null;
		GameObject worldBoss = null;
		GameObject worldBossScore = null;
		GameObject pet = null;
		GameObject AvatarUI = null;

		GameObject expPanel = null;

		foreach(UIPanel panel in gameObject.GetComponentsInChildren<UIPanel>())
		{
			switch(panel.name)
			{
				case "Exp":
					expPanel = panel.gameObject;
					break;
				case "CastingPanel":
					casting = panel.gameObject;
					break;
				case "ComboPanel":
					combo = panel.gameObject;
					break;
				case "MessagePanel":
					massage = panel.gameObject;
					break;
				case "Quest Icon Panel":
					questicon = panel.gameObject;
					break;
				case "Quest Info Panel":
					questinfo = panel.gameObject;
					break;
				case "UI Battle":
					battle = panel.gameObject;
					break;
				case "BossPanel":
					boss = panel.gameObject;
					break;
				case "UI Item":
					item = panel.gameObject;
					break;
				case "UI Skill":
					skill = panel.gameObject;
					break;
				case "UI Status":
					status = panel.gameObject;
					break;
				case "UI Buff":
					buff = panel.gameObject;
					break;
				case "ComboTextPanel":
					comboText = panel.gameObject;
					break;
				case "GuideLeftPanel":
					guideLeft = panel.gameObject;
					break;
				case "GuideRightPanel":
					guideRight = panel.gameObject;
					break;
				case "Stage Name Panel":
					stageName = panel.gameObject;
					break;
				case "Panel":
					if( Debug.isDebugBuild == false )
						panel.gameObject.SetActive(false);
					break;
				case "Notice Panel":
					noticePanel = panel.gameObject;
					break;
				case "HitCountPanel":
					hitCountPanel = panel.gameObject;
					break;
				case "UI Accompany":
					accompany = panel.gameObject;
					break;
				case "Multi Grid" :
					multiAccompany = panel.gameObject;
					break;
				case "WorldBossPanel" :
					worldBoss = panel.gameObject;
					break;
				case "WorldBossScore Panel" :
					worldBossScore = panel.gameObject;
					break;
				case "UI Pet":
					pet = panel.gameObject;
					break;
				case "uiPos":
					AvatarUI = panel.gameObject;
					break;
			}
		}
		
		// Windows are created anew on each call. AvatarUI is shared by both accompany windows, and
		// the guide arrow and world boss windows each take two panels.
		m_battleItemWindow = new Window.BattleItemWindow( item );
		m_battleBossWindow = new Window.BattleBossWindow( boss );
		m_battleAttackWindow = new Window.BattleBtnAttackWindow( battle );
		m_battleCastingWindow = new Window.BattleCastingWindow( casting );
		m_battleComboWindow = new Window.BattleComboWindow( combo );
		m_battleMessageWindow = new Window.BattleMessageWindow( massage );
		m_battleQuestInfoWindow = new Window.BattleQuestInfoWindow( questinfo );
		m_battleQuestIconWindow = new Window.BattleQuestIconWindow( questicon );
		m_battleSkillWindow = new Window.BattleSkillWindow( skill );
		m_battleStatusWindow = new Window.BattleStatusWindow( status );
		m_battleBuffWindow = new Window.BattleBuffWindow( buff );
		m_battleComboTextWindow = new Window.BattleComboTextWindow( comboText );
		m_battleGuideArrowWindow = new Window.BattleGuideArrowWindow( guideLeft, guideRight );
		
		m_battleExpWindow = new BattleExpWindow( expPanel );

		m_battleStageNameWindow = new Window.BattleStageNameWindow( stageName );
		m_battleNoticeWindow = new Window.BattleNoticeWindow(noticePanel);
		m_battleHitCountWindow = new Window.BattleHitCountWindow(hitCountPanel);

		m_battleAccompanyWindow = new Window.BattleAccompanyWindow(accompany, AvatarUI);
		m_battleAccompanyMultiWindow = new Window.BattleAccompanyMultiWindow(multiAccompany, AvatarUI);
		m_battleWorldBossWindow = new Window.BattleWorldBossWindow(worldBoss, worldBossScore);
		m_battlePetWindow = new Window.BattlePetWindow(pet);

		// Cleared first so a repeated FindObject does not leave stale windows in the list; the
		// order of the list is the order OnLocalize visits the windows.
		windowList.Clear();
		windowList.Add( m_battleItemWindow );
		windowList.Add( m_battleBossWindow );
		windowList.Add( m_battleAttackWindow );
		windowList.Add( m_battleCastingWindow );
		windowList.Add( m_battleComboWindow );
		windowList.Add( m_battleMessageWindow );
		windowList.Add( m_battleQuestInfoWindow );
		windowList.Add( m_battleQuestIconWindow );
		windowList.Add( m_battleSkillWindow );
		windowList.Add( m_battleStatusWindow );
		windowList.Add( m_battleBuffWindow );
		windowList.Add( m_battleComboTextWindow );
		windowList.Add( m_battleGuideArrowWindow );
		windowList.Add( m_battleExpWindow );
		windowList.Add( m_battleStageNameWindow );
		windowList.Add( m_battleNoticeWindow );
		windowList.Add( m_battleHitCountWindow );
		windowList.Add(m_battleAccompanyWindow);
		windowList.Add( m_battleAccompanyMultiWindow );
		windowList.Add(m_battleWorldBossWindow);
		windowList.Add( m_battlePetWindow );
	}
	
	public override void UpdateData(){
		base.UpdateData();
	}

	/// <summary>
	/// Cached on each level load; it gates onMonoTouchedInTown and ShowMultiDungeonEventIcon.
	/// </summary>
	private bool isTown;
	void OnLevelWasLoaded (int level)
	{
		isTown = LoadingManager.LevelIsTown;

		UIButtonAdvanced[] buttons = GetComponentsInChildren<UIButtonAdvanced>();
		for (int i = 0 ; i < buttons.Length ; ++i )
		{
			// Button colours are refreshed for every scene before any window is configured.
			buttons[i].UpdateColor(true, true);
		}

		m_battleStatusWindow.ResetPauseBtn();
		m_battleCastingWindow.ShowWindow(false);
		// Loading and character-creation scenes turn the battle camera off and clear skill buff
		// icons; none of the town or battle branches run there.
		if( LoadingManager.loadedLevelName == "ManagerLoading" || LoadingManager.loadedLevelName == "Char_Create" )
		{
			BattleCamera = false;

			m_BattleBuffWindow.UIResetSkillbuff();
		}
		else
		{
			// The boss and world boss windows are hidden when their managers do not exist in the
			// new scene.
			if( EnemyManager.Instance == null )
				m_BattleBossWindow.ShowWindow(false);

			if(NonCreateSingleton<WorldBossManager>.Instance == null)
				m_BattleWorldBossWindow.ShowWindow(false);

			if( isTown )
			{
				m_BattleAttackWindow.SetBtnAutoActive(false);

				// These subscriptions are made only on a town load that directly follows
				// Char_Create.
				if( LoadingManager.preLoadedLevelName == "Char_Create" )
				{
					//WWW로 펫정보를 받아와서 UI에 바로 나타나지 않으므로, 분기를 돌려서 UI 세팅 한번 더 해줌, 
					PetManager.Instance.AddPetDataChangeEvent(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, m_BattleBuffWindow.UpdatePetBuff, false);
					CharacterManager.Instance.m_CharacterStatus.OnActiveBuffSkillDuration += m_battleBuffWindow.SetSkillBuffTime;
				}
				
				// Polling runs only while in town; the battle branch stops it by name.
				StartCoroutine("CheckEventDungeon");

				m_battleComboWindow.ShowWindow(false);
				m_battleStatusWindow.SetTownMode();
				m_battleStageNameWindow.ShowWindow(false);
				m_battleNoticeWindow.NoticeTown(true);
				m_battleHitCountWindow.ShowWindow(false);
				
				m_battleQuestIconWindow.DisplayMissionIcon(false);
				m_battleExpWindow.Reset();

				m_battleQuestIconWindow.ResetPosition();
				
				// The login check UI opens whenever a login bonus count is pending. While the
				// login bonus UI is shown the battle camera stays off; otherwise the camera is
				// turned on only when no DirectionSetting exists, and the tutorial is shown.
				if( SaveDataManager.Instance.SaveData.LoginBonusCount > 0 )
				{
					UIManagerBase<LoginCheckUIManager>.ShowUI(true, null);
				}

				if( SaveDataManager.Instance.m_PlayerData.m_LoginBonus.IsLoginBonus )
				{
					BattleCamera = false;
					UIManagerBase<LoginBonusUIManager>.ShowUI(true, null);
				}
				else
				{
					if( DirectionSetting.Instance == null )
					{
						BattleCamera = true;
					}
					TutorialManager.Instance.ShowTutorial();
				}

				// Replays the flag stored while away from town, now that isTown lets the notice
				// window be updated.
				ShowMultiDungeonEventIcon(isMultiDungeonEvent);
			}
			else
			{
				StopCoroutine("CheckEventDungeon");
				
				m_battleComboWindow.ShowWindow(true);
				m_battleNoticeWindow.NoticeTown(false);
				m_battleStatusWindow.SetBattleMode();
			}
		}

		// The multi-accompany window is visible only in multi event dungeons, whether in town or
		// battle.
		if (LoadingManager.IsMultiEventDungeon == true)
		{
			m_battleAccompanyMultiWindow.ShowWindow(true);
		}
		else
		{
			m_battleAccompanyMultiWindow.ShowWindow(false);
		}

		m_BattleAttackWindow.UpdateData();
		
		m_battleQuestInfoWindow.ShowWindow(false);
		m_battleStatusWindow.ShowWindow(!IsLeagueMode);
		m_battleBuffWindow.ShowWindow(!IsLeagueMode);
		// The pet window also needs at least one linked pet.
		m_battlePetWindow.ShowWindow(!IsLeagueMode && NonCreateSingleton<PetManager>.Instance.GetLinkPetCount() > 0);

		// Runs after the town and battle branches, so in intro direction scenes, world boss scenes
		// or league mode it overrides them by hiding the quest icon and disabling the auto button.
		if(LoadingManager.loadedLevelName.Contains("Direction_Intro") || NonCreateSingleton<WorldBossManager>.Instance || IsLeagueMode)
		{
			m_battleQuestIconWindow.CustomShowWindow(false);
			m_BattleAttackWindow.SetBtnAutoActive(false);
		}
		else
			m_battleQuestIconWindow.CustomShowWindow(true);
	}
	
	/// <summary>
	/// Maps each registered object to the Collider it had at registration time.
	/// </summary>
	private Dictionary<GameObject, Collider> monoClickDic = new Dictionary<GameObject, Collider>();
	public void AddMonoClick(GameObject go)
	{
		if(go)
		{
			// The dictionary entry is added once per object, while the press handler is attached
			// on each call.
			UIEventListener.Get(go).onPress += onMonoTouchedInTown;
			if(monoClickDic.ContainsKey(go) == false)
				monoClickDic.Add(go, go.GetComponent<Collider>());
		}
	}

	/// <summary>
	/// In town, pressing one registered object disables the colliders of all the others, and
	/// releasing it enables them again; for example, with A, B and C registered, pressing A turns
	/// off B and C. A missing collider logs a warning naming the pressed object.
	/// </summary>
	private void onMonoTouchedInTown(GameObject go, bool isPressed)
	{
		if(isTown)
		{
			foreach(var data in monoClickDic)
			{
				if(data.Key != go)
				{
					if(data.Value)
						data.Value.enabled = !isPressed;
					else
						Constants.LogWarning("Collider does NOT existed: ", go.name);
				}
			}
		}
	}

	#region 코루틴 함수
	
	/// <summary>
	/// 메세지 라인이 사라지는 코루틴
	/// </summary>
	private IEnumerator AutoRemoveMessageLine( UILabel messageLabel ){
		// Waits autoRemoveIdleTime, then fades the label's alpha linearly to zero over
		// autoRemoveTime; with autoRemoveTime 1, alpha is 0.75 after 0.25 s. The label is only
		// made transparent, not removed. A negative time is replaced with 0.1 s.
		if(autoRemoveTime < 0){
						autoRemoveTime = 0.1f;
		}
		float deltaTime = 0.0f;
		float alpha = 1f;
		yield return new WaitForSeconds(autoRemoveIdleTime);
		while(true){
						alpha = 1-(deltaTime/autoRemoveTime);
						if(alpha < 0)
							alpha = 0;
						messageLabel.color = new Color(messageLabel.color.r,messageLabel.color.g,messageLabel.color.b,alpha);
						if(deltaTime >= autoRemoveTime){
										break;
						}
						deltaTime += Time.deltaTime;
						yield return null;
		}
	}
	
	/// <summary>
	/// Public, so both times can be set in the inspector; the idle time is the delay before fading
	/// starts.
	/// </summary>
	public float autoRemoveIdleTime = 1f;
	public float autoRemoveTime = 1f;

	/// <summary>
	/// 실시간 기준으로 delayTime이 지난 뒤 UI 카메라를 켠다.
	/// </summary>
	/// <param name="delayTime">Delay time.</param>
	private IEnumerator SlowCameraOn( float delayTime )
	{
		// Real time is used so the delay still elapses when Time.timeScale is zero. With a delay
		// of 0.1 s and 0.03 s frames, the accumulated time reaches 0.12 on the fourth frame and
		// the loop ends.
		float prevTime = Time.realtimeSinceStartup;
		float curTime = prevTime;
		
		float deltaTime = 0f;
		while(delayTime >= deltaTime){
			yield return null;
			curTime = Time.realtimeSinceStartup;
			deltaTime += curTime-prevTime;
			prevTime = curTime;
		}
		// Uses the UICamera cached by the BattleUICamera setter.
		battleUICamera.enabled = true;
	}

	IEnumerator CheckEventDungeon()
	{
		// Runs until stopped by name when a non-town level loads; the wait uses scaled time.
		while(true)
		{
			bool isEvent = SaveDataManager.Instance.SaveData.IsCheckCurrentEventDungeonSeq();

			m_battleNoticeWindow.ShowEventDungeon(isEvent);
			yield return new WaitForSeconds(1f);
		}
	}
	
	public void ShowMultiDungeonEventIcon(bool isShow)
	{
		// The flag is always stored, but the icon changes only in town; outside town it is applied
		// at the next town load.
		isMultiDungeonEvent = isShow;
		
		if (isTown == true)
		{
			m_battleNoticeWindow.ShowMultiEventDungeon(isShow);
		}
	}
	#endregion
	
	void OnLocalize ()
	{
		// Forwards localization to each window in windowList order.
		for( int i = 0; i < windowList.Count; i++ )
			windowList[i].OnLocalize();
	}

}

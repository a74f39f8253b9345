/*
 * Runs the league screen as one reusable scene instance. The static ShowUI checks the equipped
 * weapon and the visibility flags, then starts a white-screen fade and hands it showUI. showUI
 * instantiates or reactivates the prefab, binds its panels to window objects in FindObject and
 * starts them in Init. Init asks the server for either the previous league result or the current
 * league table, and the response handlers fill the info, character and popup windows. Each frame
 * LateUpdate turns the transforms in tfList into a polyline and keeps the depth masks aligned with
 * their UI anchors. Hiding runs Destroy and then Init2, which leaves the object inactive for
 * reuse.
 */
using static Protocol;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using Window;

using static Constants;

public class LeagueUIManager : UIManagerBase<LeagueUIManager>
{
    public const string LeaguePrefabPath = "Public/UI/League/League List 01";
    public const string MatchPrefabPath = "Public/UI/League/Match List 01";

    /// <summary>
    /// Collider on the League Title Anchor. FindObject disables it, and other code reaches it only
    /// through NoTouchCol.
    /// </summary>
    private Collider noTouchCol;
    public Material lineMaterial;

    public GameObject DepthMask;

    /// <summary>
    /// Screen-space points rebuilt on every LateUpdate from tfList; the 7 is only an initial
    /// capacity, not a limit.
    /// </summary>
    List<Vector2> vecList = new List<Vector2>(7);
    /// <summary>
    /// World transforms whose positions, seen through m_Camera, become the points of the line; a
    /// single null entry empties the whole list on the next LateUpdate.
    /// </summary>
    public List<Transform> tfList = new List<Transform>();

    /// <summary>
    /// UI anchors inside the character info and league info panels; LateUpdate copies their screen
    /// positions onto the depth masks below.
    /// </summary>
    private Transform LeftTopTF;
	private Transform RightBotTF;
	private Transform BottomTF;

	/// <summary>
	/// Depth mask instances created from the DepthMask prefab and placed on the Vectrosity layer;
	/// LateUpdate repositions them over the anchors above.
	/// </summary>
	private Transform leftTop;
	private Transform rightBot;
	private Transform bot;

    private VectorLine line;

    /// <summary>
    /// The UI camera under the Camera child. Positions are projected to screen space with it, while
    /// the line itself is drawn by the camera that Init hands to VectorLine.
    /// </summary>
    private Camera m_Camera;

    private MoneyInfoWindow m_moneyInfoWindow;
    private TabBarWindow m_tabBarWindow;
    private LeagueTabWindow m_leagueTabWindow;
    private LeagueTitleWindow m_leagueTitleWindow;
    private LeaguePopupWindow m_leaguePopupWindow;
    private LeagueInfoWindow m_leagueInfoWindow;
    private LeagueCharacterInfoWindow m_characterInfoWindow;
    private LeagueRuleWindow m_leagueRuleWindow;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; null means no league prefab instance exists.
    /// </summary>
    private static LeagueUIManager UIManager = null;
    public static LeagueUIManager Instance
    {
        get { return LeagueUIManager.UIManager; }
    }

    /// <summary>
    /// Becomes true as soon as ShowUI accepts a show request and stays true until the screen is
    /// hidden or destroyed; ShowUI uses it to ignore repeated requests.
    /// </summary>
    public static bool IsVisible { get; private set; }

    /// <summary>
    /// Set by HideUI when the screen is hidden temporarily, left as it is when HideUI gets
    /// changeIsHide false, and reset by ShowUI, showUI and OnDestroy.
    /// </summary>
    public static bool IsHide { get; private set; }

    public Collider NoTouchCol
    {
        get { return noTouchCol; }
    }

    public VectorLine Line
    {
        get { return line; }
    }

    public MoneyInfoWindow m_MoneyInfoWindow
    {
        get { return m_moneyInfoWindow; }
    }

    public TabBarWindow m_TabBarWindow
    {
        get { return m_tabBarWindow; }
    }

    public LeagueTabWindow m_LeagueTabWindow
    {
        get { return m_leagueTabWindow; }
    }

    public LeagueTitleWindow m_LeagueTitleWindow
    {
        get { return m_leagueTitleWindow; }
    }

    public LeaguePopupWindow m_LeaguePopupWindow
    {
        get { return m_leaguePopupWindow; }
    }

    public LeagueInfoWindow m_LeagueInfoWindow
    {
        get { return m_leagueInfoWindow; }
    }

    public LeagueCharacterInfoWindow m_CharacterInfoWindow
    {
        get { return m_characterInfoWindow; }
    }

    public LeagueRuleWindow m_LeagueRuleWindow
    {
        get { return m_leagueRuleWindow; }
    }

    /// <summary>
    /// The base always receives true for changeIsHide; the parameter here only decides whether the
    /// static IsHide flag follows hide. Exiting to the PvP screen passes false, so IsVisible drops
    /// to false while IsHide keeps its earlier value. Showing again refreshes the windows through
    /// UpdateData.
    /// </summary>
    public override void HideUI(bool hide, bool changeIsHide = true)
    {
        base.HideUI(hide, true);

        IsVisible = !hide;

        if (changeIsHide)
            IsHide = hide;

        if (false == hide)
        {
            UpdateData();
        }
    }

    /// <summary>
    /// Creates the screen ahead of use without showing it. Instantiating the prefab runs Awake,
    /// which stores the instance, so the second check finds it, binds the panels and deactivates
    /// the object through Init2. If an instance already exists, FindObject and Init2 run on it
    /// again.
    /// </summary>
    public static void PreLoad()
    {
        if (LeagueUIManager.UIManager == null)
        {
            BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>(PrefabPath);
        }

        if (LeagueUIManager.UIManager != null)
        {
            LeagueUIManager.UIManager.FindObject();
            LeagueUIManager.UIManager.Init2();
        }
    }

    /// <summary>
    /// Runs only the base initialisation, not the league Init, so it sends no server request and
    /// creates no line. It then deactivates the object, which stays hidden until showUI reactivates
    /// it.
    /// </summary>
    public void Init2()
    {
        base.Init();

        gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Fires when showUI reactivates a preloaded instance, so the window texts follow the current
	/// language each time the screen is reopened.
	/// </summary>
	void OnEnable()
	{
        OnLocalize();
	}

    void Awake()
    {
        // The static instance is set before the base Awake runs. Because Unity calls Awake during
        // instantiation, PreLoad and showUI can use UIManager right after loading the prefab.
        LeagueUIManager.UIManager = this;
        base.Awake();
    }

    void OnDestroy()
    {
        // Clearing the flags together with the instance means a later ShowUI starts from a hidden
        // state and loads a fresh prefab.
        LeagueUIManager.IsVisible = false;
        LeagueUIManager.IsHide = false;

        LeagueUIManager.UIManager = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Set only when Init requests the previous league result instead of the table.
    /// </summary>
    public bool IsFIrstGetTable { get; set; }

    protected override void Init()
    {
        base.Init();

        m_TabBarWindow.ShowWindow(true);
        m_MoneyInfoWindow.ShowWindow(true);
        m_LeagueTitleWindow.ShowWindow(true);
        m_LeagueTabWindow.Init();

        // Vectrosity lines are drawn by the camera tagged MainCamera at depth 5; LateUpdate
        // converts UI positions into that camera's space.
        VectorLine.SetCamera(GameObject.FindWithTag("MainCamera").GetComponent<Camera>(), true);
        VectorLine.GetCamera().depth = 5;

        // Created with seven points and width 20, then narrowed to 10; LateUpdate resizes it to
        // however many points tfList yields.
        line = new VectorLine("arrow", new Vector2[7], lineMaterial, 20f, LineType.Continuous, Joins.Weld);
        line.lineWidth = 10f;

        // A finished league is reported only once: the flag is cleared before the result is
        // requested, so the next Init requests the table instead. This branch sends no table
        // request.
        if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeagueFinished == true)
        {
            IsFIrstGetTable = true;
            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeagueFinished = false;

            Protocol.LEAGUE_RESULT.Send(new OnSFSEvent(onResponseLeagueResult));
        }
        else
        {
            SendLeagueTable();
        }

        // Battle cameras are switched off while the league screen is up; Destroy switches them
        // back on.
        if (UIManagerBase<BattleUIManager>.Instance != null)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
        }
        
        m_moneyInfoWindow.SetEvent(true);
    }

    /// <summary>
    /// Undoes Init: it removes the line, re-enables the battle cameras unless the base reports
    /// destruction, and detaches the money window events. showUI follows it with Init2, which
    /// deactivates the object, so LateUpdate no longer runs against the removed line.
    /// </summary>
    protected override void Destroy()
    {
        base.Destroy();

        VectorLine.Destroy(ref line);

        if (UIManagerBase<BattleUIManager>.Instance != null && false == IsDestory)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
        }

        m_moneyInfoWindow.SetEvent(false);
    }

    /// <summary>
    /// Panels are matched by exact name. A missing panel leaves its variable null, and the window
    /// below is then built on null. The money window and the tab bar window share the "UI Tab Bar"
    /// panel.
    /// </summary>
    protected override void FindObject()
    {
        GameObject go_Menu = null;
        GameObject go_Tab = null;
        GameObject go_ChaInfo = null;
        GameObject go_LeagueInfo = null;
        GameObject go_Title = null;
        GameObject go_PopupShadow = null;
        GameObject go_Rule = null;

        UIPanel[] panelArray = gameObject.GetComponentsInChildren<UIPanel>() as UIPanel[];
        foreach(UIPanel panel in panelArray)
        {
            switch(panel.name)
            {
                case "UI Tab Bar":
                {
                    go_Menu = panel.gameObject;
                    break;
                }
                case "UI Tab":
                {
                    go_Tab = panel.gameObject;
                    break;
                }
                case "UI Character Info":
                {
                    go_ChaInfo = panel.gameObject;
                    break;
                }
                case "UI League Info":
                {
                    go_LeagueInfo = panel.gameObject;
                    break;
                }
                case "UI League Title":
                {
                    go_Title = panel.gameObject;
                    break;
                }
                case "UI Popup Shadow":
                {
                    go_PopupShadow = panel.gameObject;
                    break;
                }
                case "UI League Rule":
                {
                    go_Rule = panel.gameObject;
                    break;
                }
            }
        }

        m_moneyInfoWindow = new MoneyInfoWindow(go_Menu);
        m_tabBarWindow = new TabBarWindow(go_Menu);
        m_leagueTabWindow = new LeagueTabWindow(go_Tab);
        m_leagueTitleWindow = new LeagueTitleWindow(go_Title);
        m_characterInfoWindow = new LeagueCharacterInfoWindow(go_ChaInfo);
        m_leagueInfoWindow = new LeagueInfoWindow(go_LeagueInfo);
        m_leaguePopupWindow = new LeaguePopupWindow(go_PopupShadow);
        m_leagueRuleWindow = new LeagueRuleWindow(go_Rule);

        // The list order sets the order OnLocalize uses. Clearing it first keeps a repeated
        // FindObject from adding the windows twice.
        windowList.Clear();
        windowList.Add(m_moneyInfoWindow);
        windowList.Add(m_tabBarWindow);
        windowList.Add(m_leagueTabWindow);
        windowList.Add(m_leagueTitleWindow);
        windowList.Add(m_leagueInfoWindow);
        windowList.Add(m_CharacterInfoWindow);
        windowList.Add(m_leaguePopupWindow);
        windowList.Add(m_leagueRuleWindow);

        m_tabBarWindow.onClickedExit = onClickedExit;

        noTouchCol = transform.FindChild("Camera").FindChild("League Title Anchor").GetComponent<Collider>();
        noTouchCol.enabled = false;

        CharacterManager.Instance.CreateUIPlayer(true);

        m_Camera = transform.FindChild("Camera").GetComponent<Camera>();
		
		RightBotTF = go_ChaInfo.transform.FindChild ("Character Info").FindChild ("RightBot");
		BottomTF = go_LeagueInfo.transform.FindChild ("League Info").FindChild ("Bottom");
		LeftTopTF = go_LeagueInfo.transform.FindChild ("League Info").FindChild ("LeftTop");

		leftTop 	= Instantiate<GameObject> (DepthMask).transform; 
		rightBot 	= Instantiate<GameObject> (DepthMask).transform; 
		bot 		= Instantiate<GameObject> (DepthMask).transform; 

		// Each mask goes on the Vectrosity layer so the line camera renders it. It is then
		// parented under its anchor and given a positive x and y scale, with z set to 1.
		leftTop.gameObject.layer 	= VectorLine.vectorLayer;
		rightBot.gameObject.layer 	= VectorLine.vectorLayer;
		bot.gameObject.layer 		= VectorLine.vectorLayer;

		leftTop.parent 	= LeftTopTF;
		rightBot.parent = RightBotTF;
		bot.parent 		= BottomTF;

		leftTop.localScale 	= new Vector3 (Mathf.Abs (leftTop.localScale.x), 		Mathf.Abs (leftTop.localScale.y), 1f);
		rightBot.localScale = new Vector3 (Mathf.Abs (rightBot.localScale.x), 		Mathf.Abs (rightBot.localScale.y), 1f);
		bot.localScale 		= new Vector3 (Mathf.Abs (bot.localScale.x), 			Mathf.Abs (bot.localScale.y), 1f);

		leftTop 	= Instantiate<GameObject> (DepthMask).transform; 
		rightBot 	= Instantiate<GameObject> (DepthMask).transform; 
		bot 		= Instantiate<GameObject> (DepthMask).transform; 

		leftTop.gameObject.layer 	= VectorLine.vectorLayer;
		rightBot.gameObject.layer 	= VectorLine.vectorLayer;
		bot.gameObject.layer 		= VectorLine.vectorLayer;

		leftTop.parent 	= LeftTopTF;
		rightBot.parent = RightBotTF;
		bot.parent 		= BottomTF;
    }

    /// <summary>
    /// Rebuilds the line every frame. With three live transforms, vecList gets three screen points
    /// and the line is resized to them and drawn. If any entry is null, tfList is emptied and the
    /// loop stops; the count check below then finds zero and switches the line off instead of
    /// drawing partial points.
    /// </summary>
    void LateUpdate()
    {
        vecList.Clear();

        foreach(Transform tf in tfList)
        {
            if(tf == null)
            {
                tfList.Clear();
                break;
            }

            Vector2 vec = m_Camera.WorldToScreenPoint(tf.position);
            vecList.Add(vec);
        }

		Camera cam = VectorLine.GetCamera ();

		// Without a Vectrosity camera the masks are not placed, and the line is neither drawn nor
		// deactivated this frame.
		if (cam == null)
			return;

		Vector3 pos;

		// Each anchor is projected through the UI camera into screen space and then back into
		// world space through the line camera. Its z is pinned to 10 so every mask sits at the
		// same depth, and its scale is forced positive again.
		pos 		= cam.ScreenToWorldPoint (m_Camera.WorldToScreenPoint (LeftTopTF.position));
		pos.z 		= 10;
		leftTop.position = pos;
		leftTop.localScale 	= new Vector3 (Mathf.Abs (leftTop.localScale.x), 		Mathf.Abs (leftTop.localScale.y), 1f);

		pos 		= cam.ScreenToWorldPoint (m_Camera.WorldToScreenPoint (RightBotTF.position));
		pos.z 		= 10;
		rightBot.position = pos;
		rightBot.localScale = new Vector3 (Mathf.Abs (rightBot.localScale.x), 		Mathf.Abs (rightBot.localScale.y), 1f);

		pos 		= cam.ScreenToWorldPoint (m_Camera.WorldToScreenPoint (BottomTF.position));
		pos.z 		= 10;
		bot.position = pos;
		bot.localScale 		= new Vector3 (Mathf.Abs (bot.localScale.x), 			Mathf.Abs (bot.localScale.y), 1f);

        if (tfList.Count > 0)
        {
            line.Resize(vecList.ToArray());
            line.Draw();
        }
        else if (line.active)
        {
            line.active = false;
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    /// <summary>
    /// Opening and closing both go through here. Opening needs an equipped weapon; without one a
    /// message appears and nothing else happens. IsVisible is set before the fade starts, so a
    /// second show request during the fade returns early. A hide request while the screen is not
    /// visible does nothing. The real work is done by showUI, passed to the fade as its callback
    /// together with onFadeOutEnd.
    /// </summary>
    public static void ShowUI(bool show, Action onFadeOutEnd = null)
    {
        if(show)
        {
            if (false == SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Weapon))
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A319),
                                      string.Empty,
                                      null);
                return;
            }

            if(!LeagueUIManager.IsVisible)
            {
                LeagueUIManager.IsVisible = true;
                LeagueUIManager.IsHide = false;
            }
            else
            {
                return;
            }
        }
        else
        {
            if(!LeagueUIManager.IsVisible)
            {
                return;
            }
        }

        WhiteScreenManager.StartAnimation(true, show, 0.5f, 1, 0.5f, showUI, onFadeOutEnd);
    }

    /// <summary>
    /// With no instance, the prefab is loaded and isLoaded stays false, so FindObject binds its
    /// panels. A preloaded instance is only reactivated, because its panels are already bound. Both
    /// paths then run Init and UpdateData.
    /// </summary>
    private static void showUI(bool show)
    {
        bool isLoaded = false;

        if (show)
        {
            if (null == UIManager)
            {
                BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>(PrefabPath);
            }
            else
            {
                isLoaded = true;
                UIManager.gameObject.SetActive(true);
            }
        }

        if (null != UIManager)
        {
            if (show)
            {
                LeagueUIManager.IsVisible = true;
                LeagueUIManager.IsHide = false;

                if (isLoaded == false)
                {
                    UIManager.FindObject();
                }

                UIManager.Init();

                UIManager.UpdateData();
            }
            else
            {
                // Hiding tears down with Destroy and then Init2, so the instance is left inactive
                // for the next showUI instead of being destroyed.
                LeagueUIManager.IsVisible = false;
                LeagueUIManager.IsHide = false;

                UIManager.Destroy();
                UIManager.Init2();
            }
        }
        else
        {
            // Reached when loading the prefab produced no instance.
            Constants.LogError("UI is null");
        }
    }

    /// <summary>
    /// Inside a league stage scene, exit loads the town and hides the screen. Elsewhere, with the
    /// PvP test issue running, the screen is hidden without touching IsHide and the PvP screen
    /// opens; otherwise the screen is simply hidden. The town music restarts in both of those
    /// cases, and the click sound plays on every path.
    /// </summary>
    private void onClickedExit(GameObject go)
    {
        if (LoadingManager.loadedLevelName.Contains("LeagueStage"))
        {
            LoadingManager.Instance.LoadTown();
            ShowUI(false);
        }
        else
        {
            if (Issue.PVP_TEST.IsRun)
            {
                HideUI(true, false);
                PvPUIManager.ShowUI(true);
            }
            else
            {
                ShowUI(false);
            }
            SoundManager.Instance.PlayBgm("BGM/BGM_Town_01");
        }

        SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
    }

    public void SendLeagueTable()
    {
        LEAGUE_TABLE.Send(new OnSFSEvent(onResponseLeagueTable));
    }

    /// <summary>
    /// Reads the season count, closing time and grade from keys "1" to "3", and the optional array
    /// under "4" as DLeagueChar rows. When "4" is absent, the info window receives null instead of
    /// an empty list.
    /// </summary>
    private void onResponseLeagueTable(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            Int32 leagueTimes = sfsObject.GetInt("1"); // league 시즌 몇회차인지
            Int64 closedTime = sfsObject.GetLong("2");

            Byte leagueGrade = sfsObject.GetByte("3");

            Constants.DSLog.AddDebug("leagueTimes", leagueTimes);
            Constants.DSLog.AddDebug("closedTime", closedTime);
            Constants.DSLog.AddDebug("leagueGrade", leagueGrade);
            
            if(sfsObject.ContainsKey("4"))
            {
                ISFSArray sfsArray = sfsObject.GetSFSArray("4");
                List<DLeagueChar> listResultChar = null; ;

                if (null == listResultChar)
                {
                    listResultChar = new List<DLeagueChar>(sfsArray.Count);
                }

                for(Int32 i=0; i<sfsArray.Count; ++i)
                {
                    DLeagueChar oj = new DLeagueChar();
                    // Fields of each array element are copied onto a fresh DLeagueChar, and the
                    // debug log is shown after every row.
                    SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), oj);
                    Constants.DSLog.AddDebug(oj);

                    listResultChar.Add(oj);
                    Constants.DSLog.ShowLog();
                }

                m_LeagueInfoWindow.SetLeagueTableData(listResultChar, leagueTimes, closedTime, leagueGrade);
            }
            else
            {
                m_LeagueInfoWindow.SetLeagueTableData(null, leagueTimes, closedTime, leagueGrade);
            }

            m_LeagueInfoWindow.ShowWindow(true);
            // Setting None before League makes the mode change on every response, even when the
            // window was already listing the league.
            m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.None;
            m_LeagueInfoWindow.e_ListMode = LeagueInfoWindow.E_ListMode.League;
            m_CharacterInfoWindow.ShowWindow(true);
            m_CharacterInfoWindow.e_InfoMode = LeagueCharacterInfoWindow.E_InfoMode.League;
            m_LeagueTabWindow.ShowWindow(true);
            // The title panel is hidden once the table is shown.
            m_LeagueTitleWindow.ShowWindow(false);
        }
        else
        {
            // A missing league is not reported to the player; the table windows stay as they were.
            if (rCode != ResultCode.CHAR_LEAGUE_NOT_FOUND)
            {
                GlobalMessageBox.Show(rCode.Message,
                                      string.Empty,
                                      null);
            }
        }
    }

    /// <summary>
    /// Reads the previous league number, the grades and the ranking from keys "1" to "4", and
    /// reward items from the optional array under "5". Unlike the table handler, a missing array
    /// yields an empty list. SetData takes nextGrade before finishRanking, which differs from the
    /// key order.
    /// </summary>
    private void onResponseLeagueResult(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            Int32 preLeagueResultNo = sfsObject.GetInt("1");
            Constants.DSLog.AddDebug("preLeagueNo", preLeagueResultNo);
            Byte preGrade = sfsObject.GetByte("2");
            Constants.DSLog.AddDebug("preGrade", preGrade);
            Byte finishRanking = sfsObject.GetByte("3");
            Constants.DSLog.AddDebug("finishRanking", finishRanking);
            Byte nextGrade = sfsObject.GetByte("4");
            Constants.DSLog.AddDebug("nextGrade", nextGrade);

            List<DGiftItem> listItem = new List<DGiftItem>();
            if(sfsObject.ContainsKey("5"))
            {
                ISFSArray sfsArray = sfsObject.GetSFSArray("5");
                

                for(Int32 i=0; i<sfsArray.Count; ++i)
                {
                    DGiftItem oj = new DGiftItem();
                    SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), oj);
                    Constants.DSLog.AddDebug(oj);
                    listItem.Add(oj);
                }
            }

            m_LeaguePopupWindow.SetData(preLeagueResultNo, preGrade, nextGrade, finishRanking, listItem);
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message,
                                  string.Empty,
                                  null);
        }
    }

    /// <summary>
    /// Forwards localisation to every window that FindObject bound, in windowList order.
    /// </summary>
    private void OnLocalize()
    {
        for (int i = 0; i < windowList.Count; i++)
        {
            windowList[i].OnLocalize();
        }
    }
}

using UnityEngine;
using EFFECT_TYPE = Constants.Effect.E_Type;

public class TrialTowerUIManager : UIManagerBase<TrialTowerUIManager>
{
    /// <summary>
    /// Stays null until FindObject assigns it. Init, Destroy and HideUI call into it with no null
    /// check, so FindObject must have run first.
    /// </summary>
    private Window.TrialTowerExitWindow m_trialTowerExitWindw = null;
    public Window.TrialTowerExitWindow m_TrialTowerExitWindow { get { return m_trialTowerExitWindw; } }

    private Window.TrialTowerTabWindow m_trialTowerTabWindow = null;
    public Window.TrialTowerTabWindow m_TrialTowerTabWindow { get { return m_trialTowerTabWindow; } }

    private Window.TrialTowerFloorWindow m_trialTowerFloorWindow = null;
    public Window.TrialTowerFloorWindow m_TrialTowerFloorWindow { get { return m_trialTowerFloorWindow; } }

    private Window.TrialTowerFloorInfoWindow m_trialTowerFloorInfoWindow = null;
    public Window.TrialTowerFloorInfoWindow m_TrialTowerFloorInfoWindow { get { return m_trialTowerFloorInfoWindow; } }

    public int TrialTowerSeq { get; set; }

    /// <summary>
    /// Assigned in FindObject only when a panel named "UI Menu" is found. UpdateIcon calls
    /// SetActive on it directly, so without that panel it would still be null there.
    /// </summary>
    [HideInInspector]
    public GameObject skillNewMark = null;
    [HideInInspector]
    public GameObject achieveNewMark = null;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Shows the exit, tab and floor windows but not the floor info popup. It then hooks the action
    /// point events and turns off the battle cameras, and both are undone in Destroy.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        m_trialTowerExitWindw.ShowWindow(true);
        m_trialTowerTabWindow.ShowWindow(true);
        m_trialTowerFloorWindow.ShowWindow(true);

        // Subscribes the exit window to ActionPointManager's time and bar events. Destroy removes
        // them with SetEvent(false). Each extra call with true adds the handlers again, so they
        // would then fire more than once.
        m_trialTowerExitWindw.SetEvent(true);
        if (UIManagerBase<BattleUIManager>.Instance != null)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
        }

        // Arriving from a trial tower dungeon, the leftover stage objects are torn down here. This
        // is the same teardown as resetStage, plus the PVP reset.
        if (LoadingManager.IsTrialTowerDungeon)
        {
            // The whole stage cleanup depends on StageManager still existing; without it only the
            // battle UI and pet steps below run.
            if (StageManager.Instance)
            {
                Destroy(StageManager.Instance.gameObject);

                GameObject blockmanager = GameObject.Find("BlockManager");
                if (blockmanager)
                    Destroy(blockmanager);

                // The leading slash makes Find match only a root-level object named Direct.
                GameObject direct = GameObject.Find("/Direct");
                if (direct)
                    Destroy(direct);

                // Only the Rigidbody is removed. The player object itself is kept for the tower
                // screen.
                if (CharacterManager.Instance.Player)
                    Destroy(CharacterManager.Instance.Player.GetComponent<Rigidbody>());

                // The stage map root is found by the name of the loaded level.
                GameObject stagemap = GameObject.Find(LoadingManager.loadedLevelName);
                if (stagemap)
                    Destroy(stagemap);

                if (EnemyManager.Instance)
                    EnemyManager.Instance.DestroyAllMonster();

                Destroy(GameObject.FindWithTag("AIPlayer"));
                // Clears the PVP flag left over from the previous stage. Like the Rigidbody
                // removal above, it is skipped when Player is null.
                if (CharacterManager.Instance.Player)
                    CharacterManager.Instance.Player.GetComponent<PlayerAttack>().IsPVP = false;
            }

            if (UIManagerBase<InfinityTowerBattleUIManager>.Instance)
                Destroy(UIManagerBase<InfinityTowerBattleUIManager>.Instance.gameObject);

            PetManager.Instance.InitChangePet();
        }

        // The tower BGM starts on every Init, whichever branch ran above.
        SoundManager.Instance.PlayBgm("BGM/BGM_League_02");
    }

    protected override void Destroy()
    {
        base.Destroy();

        m_trialTowerExitWindw.SetEvent(false);
        // The battle cameras are switched back on only when the inherited IsDestory flag is false.
        if (UIManagerBase<BattleUIManager>.Instance != null && IsDestory == false)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
        }
    }

    /// <summary>
    /// Child panels are matched by exact name, and the true argument includes inactive ones. A
    /// panel with any other name is ignored. If two share a name, the last one found wins. A
    /// missing name leaves its variable null, and that null goes to the window constructor.
    /// </summary>
    protected override void FindObject()
    {
        GameObject uiExit = null;
        GameObject uiTab = null;
        GameObject uiFloor = null;
        GameObject uiFloorInfo = null;

        UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
        foreach (UIPanel obj in panels)
        {
            switch (obj.name)
            {
                case "Exit UI":
                    {
                        uiExit = obj.gameObject;
                    }
                    break;
                case "Tab UI":
                    {
                        uiTab = obj.gameObject;
                    }
                    break;
                case "Floor UI":
                    {
                        uiFloor = obj.gameObject;
                    }
                    break;
                case "FloorInfo Popup":
                    {
                        uiFloorInfo = obj.gameObject;
                    }
                    break;
                // The menu panel is handled here rather than wrapped in a window. Its three button
                // labels are localized and the two new-mark objects cached. The FindChild chains
                // expect the Achieve, Inven and Skill children to exist.
                case "UI Menu" :
                    {
                        obj.transform.FindChild("Achieve").FindChild("Label").GetComponent<UILabel>().text
                            = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A493);

                        obj.transform.FindChild("Inven").FindChild("Label").GetComponent<UILabel>().text
                            = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A182);

                        obj.transform.FindChild("Skill").FindChild("Label").GetComponent<UILabel>().text
                            = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A436);

                        achieveNewMark = obj.transform.FindChild("Achieve").FindChild("New Mark").gameObject;
                        skillNewMark = obj.transform.FindChild("Skill").FindChild("New Mark").gameObject;
                    }
                    break;
            }
        }

        m_trialTowerExitWindw = new Window.TrialTowerExitWindow(uiExit);
        m_trialTowerTabWindow = new Window.TrialTowerTabWindow(uiTab);
        m_trialTowerFloorWindow = new Window.TrialTowerFloorWindow(uiFloor);
        m_trialTowerFloorInfoWindow = new Window.TrialTowerFloorInfoWindow(uiFloorInfo);

        // Clearing first stops a repeated FindObject from leaving duplicate entries in windowList.
        windowList.Clear();
        windowList.Add(m_trialTowerExitWindw);
        windowList.Add(m_trialTowerTabWindow);
        windowList.Add(m_trialTowerFloorWindow);
        windowList.Add(m_trialTowerFloorInfoWindow);
    }

    public override void UpdateData()
    {
        base.UpdateData();

        resetStage();
    }

    /// <summary>
    /// The changeIsHide argument is not passed on; the base call always receives true.
    /// </summary>
    public override void HideUI(bool hide, bool changeIsHide = true)
    {
        base.HideUI(hide, true);
        // When the UI is shown again, the level, gold, cash, action point figures and new marks
        // are refreshed.
        if (!hide)
        {
            m_trialTowerExitWindw.UpdateData();
            UpdateIcon();
        }
    }

    public void UpdateIcon()
    {
        // The NONE category is what is passed to the achievement new-state check.
        achieveNewMark.SetActive(AchievementManager.Instance.IsBrandNew(Constants.AchievementEnum.E_Category.NONE));
        skillNewMark.SetActive(SkillDataManager.Instance.IsBrandNew());
    }

    /// <summary>
    /// Refreshes the new marks, then runs the stage teardown that Init uses. This version does not
    /// check IsTrialTowerDungeon and does not clear the player's PVP flag. The
    /// InfinityTowerBattleUIManager removal and the pet reset run even when no StageManager exists.
    /// </summary>
    private void resetStage()
    {
        // Reset Stage
        UpdateIcon();
        
        if (StageManager.Instance)
        {
            Destroy(StageManager.Instance.gameObject);

            GameObject blockmanager = GameObject.Find("BlockManager");
            if (blockmanager)
                Destroy(blockmanager);

            GameObject direct = GameObject.Find("/Direct");
            if (direct)
                Destroy(direct);

            if (CharacterManager.Instance.Player)
                Destroy(CharacterManager.Instance.Player.GetComponent<Rigidbody>());

            GameObject stagemap = GameObject.Find(LoadingManager.loadedLevelName);
            if (stagemap)
                Destroy(stagemap);

            if (EnemyManager.Instance)
                EnemyManager.Instance.DestroyAllMonster();

            Destroy(GameObject.FindWithTag("AIPlayer"));
        }

        if (UIManagerBase<InfinityTowerBattleUIManager>.Instance)
            Destroy(UIManagerBase<InfinityTowerBattleUIManager>.Instance.gameObject);

        PetManager.Instance.InitChangePet();
    }
}

namespace Window
{
    /// <summary>
    /// Wraps the top bar of the tower screen: level, gold, cash, action point count, bar and refill
    /// timer, plus the exit button. It is built from the "Exit UI" panel.
    /// </summary>
    public class TrialTowerExitWindow : WindowObject
    {
        private GameObject uiExit;
        private UILabel label_Level = null;
        private UILabel label_Gold = null;
        private UILabel label_Cash = null;
        private UILabel label_ACPTime = null;
        private UILabel label_ACP = null;
        private Transform acpBarTf = null;
        private float acpBarLength = 0;
        /// <summary>
        /// Reused by UpdateBar to build the "current/max" text.
        /// </summary>
        private System.Text.StringBuilder sb = new System.Text.StringBuilder(4);

        public TrialTowerExitWindow(GameObject uiExit)
        {
            this.uiExit = uiExit;

            // The Mission Exit child must exist here, since its click handler is bound at
            // construction.
            UIEventListener.Get(uiExit.transform.FindChild("Mission Exit").gameObject).onClick = onClickedExitButton;

            // Without the true argument, only labels on active objects are found, and missing ones
            // stay null. UpdateTime and UpdateBar check their labels for null, but UpdateData uses
            // the level, gold and cash labels directly.
            UILabel[] labels = uiExit.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                switch (label.name)
                {
                    case "Label Level":
                        {
                            label_Level = label;
                            break;
                        }
                    case "Label Gold":
                        {
                            label_Gold = label;
                            break;
                        }
                    case "Label Cash":
                        {
                            label_Cash = label;
                            break;
                        }
                    case "Label Action Point Time":
                        {
                            label_ACPTime = label;
                            break;
                        }
                    case "Label Action Point":
                        {
                            label_ACP = label;
                            break;
                        }
                    // This caption is localized once and not kept, since nothing updates it later.
                    case "Label Level Text":
                        {
                            label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A148);

                            break;
                        }
                }
            }

            // The sprite's starting x scale is kept as the full bar length, and UpdateBar scales
            // against it. If the sprite is not found, the length stays 0 and the bar is never
            // touched.
            acpBarTf = uiExit.transform.FindChild("Action Bar").FindChild("Action").FindChild("Sprite (Action Point)");
            if (acpBarTf != null)
            {
                acpBarLength = acpBarTf.localScale.x;
            }
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiExit.SetActive(show);

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            label_Level.text = SaveDataManager.Instance.m_PlayerLevel.ToString();
            label_Gold.text = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold.ToString();
            label_Cash.text = SaveDataManager.Instance.SaveData.Cash.ToString();
            UpdateTime();
            UpdateBar();
        }

        /// <summary>
        /// Does nothing when ActionPointManager has no instance, so a manager created later is not
        /// subscribed by this call.
        /// </summary>
        public void SetEvent(bool isAdd)
        {
            if (ActionPointManager.Instance == null)
                return;

            if (isAdd)
            {
                ActionPointManager.Instance.UpdateTime += UpdateTime;
                ActionPointManager.Instance.UpdateBar += UpdateBar;
            }
            else
            {
                ActionPointManager.Instance.UpdateTime -= UpdateTime;
                ActionPointManager.Instance.UpdateBar -= UpdateBar;
            }
        }

        private void UpdateTime()
        {
            if (ActionPointManager.Instance == null)
                return;

            if (label_ACPTime != null)
                label_ACPTime.text = ActionPointManager.Instance.IncTime;
        }

        private void UpdateBar()
        {
            if (ActionPointManager.Instance == null)
                return;

            // Resetting Length empties the builder so it can be reused on each update.
            sb.Length = 0;
            sb.Append(ActionPointManager.Instance.CurrentAP).Append("/").Append(ActionPointManager.Instance.MaxAP);
            if (label_ACP != null)
                label_ACP.text = sb.ToString();

            if (acpBarTf != null)
            {
                // At zero AP the sprite is hidden rather than scaled to zero width.
                bool isActive = ActionPointManager.Instance.CurrentAP > 0;

                acpBarTf.gameObject.SetActive(isActive);
                if (isActive)
                {
                    // The bar scales x by current over max AP. For example, with a full length of
                    // 200, CurrentAP 30 and MaxAP 120, the x scale is 200 × 0.25 = 50. AP at or
                    // above max gives the full length. If MaxAP is 0, any positive AP takes that
                    // full-length branch, so the division is never reached.
                    acpBarTf.localScale = new Vector3(
                        ActionPointManager.Instance.CurrentAP >= ActionPointManager.Instance.MaxAP ? acpBarLength :
                            acpBarLength * ((float)ActionPointManager.Instance.CurrentAP/(float)ActionPointManager.Instance.MaxAP),
                         acpBarTf.localScale.y,
                        acpBarTf.localScale.z);
                }
            }
        }

        /// <summary>
        /// Plays the click sound and town BGM, and turns off the battle auto button.
        /// </summary>
        private void onClickedExitButton(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
            SoundManager.Instance.PlayBgm("BGM/BGM_Town_01");
            if (UIManagerBase<BattleUIManager>.Instance != null)
                UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetBtnAutoActive(false);
            // In a town scene it swaps the trial tower UI for the dungeon UI: DestoryUI is given a
            // callback that shows DungeonUIManager. Elsewhere it loads the town scene instead.
            if (LoadingManager.LevelIsTown)
            {
                Constants.LogError("NowScene is Town and TrialTowerUI move to DungeonUI");
                if (UIManagerBase<BattleUIManager>.Instance != null)
                    UIManagerBase<BattleUIManager>.Instance.m_BattleQuestIconWindow.UpdateData();
                UIManagerBase<TrialTowerUIManager>.DestoryUI(() => { UIManagerBase<DungeonUIManager>.ShowUI(true); });
            }
            else
            {
                LoadingManager.Instance.LoadTown();
            }
        }
    }
}

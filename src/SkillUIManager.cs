/*
 * Runs the skill screen. It builds the skill, tab, info, equip, confirm, combo, combo tab and
 * reset windows from named child panels, and on opening it picks either the skill/equip view or
 * the combo view. FindObject wires the windows and collider groups. Init shows the chosen view,
 * hides a visible mission or trial tower UI and switches battle cameras off, while Destroy brings
 * those back and tells MultiTownManager the player returned to town. Other scripts reach the
 * windows through the internal properties on UIManagerBase<SkillUIManager>.Instance, and
 * colliderEnable switches input on the collider groups gathered here.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class SkillUIManager : UIManagerBase<SkillUIManager> {

	/// <summary>
	/// Colliders under the equip, skill and tab anchors, switched together by colliderEnable code
	/// 1.
	/// </summary>
	private List<Collider> skillColliderList = new List<Collider>();
	/// <summary>
	/// Colliders under the skill info anchor, switched by colliderEnable code 2.
	/// </summary>
	private List<Collider> infoColliderList = new List<Collider>();

	internal Window.SkillWindow m_SkillWindow {
		get { return m_skillWindow; }
	}
	internal Window.SkillTabWindow m_SkillTabWindow {
		get { return m_skillTabWindow; }
	}
	internal Window.SkillInfoWindow m_SkillInfoWindow {
		get { return m_skillInfoWindow; }
	}
	internal Window.SkillEquipWindow m_SkillEquipWindow {
		get { return m_skillEquipWindow; }
	}
	internal Window.SkillConfirmWindow m_SkillConfirmWindow {
		get { return m_skillConfirmWindow; }
	}
	internal Window.ComboWindow m_ComboWindow {
		get { return m_comboWindow; }
	}
	internal Window.ComboTabWindow m_ComboTabWindow {
		get { return m_comboTabWindow; }
	}
	internal Window.SkillResetWindow m_SkillResetWindow {
		get { return m_skillResetWindow; }
	}
	private Window.SkillWindow m_skillWindow;
	private Window.SkillTabWindow m_skillTabWindow;
	private Window.SkillInfoWindow m_skillInfoWindow;
	private Window.SkillEquipWindow m_skillEquipWindow;
	private Window.SkillConfirmWindow m_skillConfirmWindow;
	private Window.ComboWindow m_comboWindow;
	private Window.ComboTabWindow m_comboTabWindow;
	private Window.SkillResetWindow m_skillResetWindow;
	
	/// <summary>
	/// Both lists are refilled in FindObject from every active object in the scene that carries the
	/// UICombo or UISkill tag, not only from children of this manager.
	/// </summary>
	List<GameObject> comboUIList = new List<GameObject>(); 
	public List<GameObject> ComboUIList { 
		get { return comboUIList; }
	}
	List<GameObject> skillUIList = new List<GameObject>();
	public List<GameObject> SkillUIList { 
		get { return skillUIList; }
	}


#region init, reset, destroy 
	protected override void Awake() {
		base.Awake();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}

	protected override void Init() {
		base.Init();
		
		// The tab bar is shown in both views.
		m_skillTabWindow.ShowWindow(true);

		// A visible mission or trial tower UI is hidden first. Destroy undoes this by checking
		// IsHide.
		if(MissionUIManager.IsVisible == true)
			MissionUIManager.Instance.HideUI(true, true);
		if(UIManagerBase<TrialTowerUIManager>.IsVisible == true)
			UIManagerBase<TrialTowerUIManager>.Instance.HideUI(true, true);

		// 마을에 있을때는 조합이 없음
		if(LoadingManager.LevelIsTown || MissionUIManager.IsHide || UIManagerBase<TrialTowerUIManager>.IsHide)
		{
			m_skillWindow.ShowWindow(true);
			m_skillEquipWindow.ShowWindow(true);
		}
		else
		{
			m_comboWindow.ShowWindow(true);
			m_comboTabWindow.ShowWindow(true);
			m_skillTabWindow.ChapterComboEvent();
		}
		
		// Battle cameras are off while this screen is open. Destroy turns them back on only when
		// no other UI was restored.
		if(UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}
		
		if(StageManager.Instance != null)
		{
			// Inside a stage, the UICamera on this manager's Camera child is enabled so that its
			// widgets receive input.
			transform.FindChild("Camera").GetComponent<UICamera>().enabled = true;
		}

		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_SKILL);
	}

	protected override void Destroy() {
		base.Destroy();
		
		// mainCamera stays true only if neither the mission UI nor the trial tower UI was brought
		// back. Restoring either one clears it and leaves the battle cameras off, as does
		// IsDestory being true.
		bool mainCamera = true;
		if(MissionUIManager.IsHide == true)
		{
			MissionUIManager.Instance.HideUI(false, true);
			mainCamera = false;
		}
		if(UIManagerBase<TrialTowerUIManager>.IsHide == true)
		{
			UIManagerBase<TrialTowerUIManager>.Instance.HideUI(false, true);
			mainCamera = false;
		}

		if(UIManagerBase<BattleUIManager>.Instance != null 
			&& mainCamera == true
			&& IsDestory == false)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}

		// In a stage, the time pause, the player and enemy pause and the BGM pause are lifted.
		// Outside a stage, the battle status window's open flag is cleared instead.
		if(StageManager.Instance != null)
		{
			StageManager.Instance.TimePause = false;
			CharacterManager.Instance.PlayerAndEnemyPause(false);
			SoundManager.Instance.PauseBGM(false);
		}
		else
		{
			//조합에서 분리		
			UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.isBattleinOpen = false;
		}

		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}

	protected override void FindObject() {
		// Three anchors feed the skill collider list and one feeds the info list, and other
		// anchors are ignored. The lists are appended to without clearing, so a second call adds
		// the same colliders again.
		foreach(UIAnchor anchor in GetComponentsInChildren<UIAnchor>()) {
			switch(anchor.name) {
			case "Equip Anchor":
				skillColliderList.AddRange(anchor.GetComponentsInChildren<Collider>());
				break;
			case "Skill Anchor":
				skillColliderList.AddRange(anchor.GetComponentsInChildren<Collider>());
				break;
			case "Tab Anchor":
				skillColliderList.AddRange(anchor.GetComponentsInChildren<Collider>());
				break;
			case "Skill Info Anchor":
				infoColliderList.AddRange(anchor.GetComponentsInChildren<Collider>());
				break;
			}
		}

		GameObject skillEquipUI = null;
		GameObject skillUI = null;
		GameObject skillConfirmUI = null;
		GameObject skillInfoUI = null;
		GameObject tabUI = null;
		GameObject tabBarUI = null;
		GameObject comboUI = null;
		GameObject comboTabUI = null;
		GameObject skillResetUI = null;

		// Panels are matched by exact name. A missing name leaves its variable null, and that null
		// is passed to the window constructor. A repeated name keeps the last panel found.
		foreach(UIPanel panel in base.gameObject.GetComponentsInChildren<UIPanel>()) {
			switch(panel.name) {
			case "UI Equip":
				skillEquipUI = panel.gameObject;
				break;
			case "UI Skill":
				skillUI = panel.gameObject;
				break;
			case "UI Skill Confirm":
				skillConfirmUI = panel.gameObject;
				break;
			case "UI Skill Info":
				skillInfoUI = panel.gameObject;
				break;
			case "UI Tab":
				tabUI = panel.gameObject;
				break;
			case "UI Tab Bar":
				tabBarUI = panel.gameObject;
				break;
			case "UI Combo":
				comboUI = panel.gameObject;
				break;
			case "UI Combo Tab":
				comboTabUI = panel.gameObject;
				break;
			case "UI Skill Reset":
				skillResetUI = panel.gameObject;
				break;
			}
		}

		m_skillWindow = new Window.SkillWindow(skillUI);
		m_skillTabWindow = new Window.SkillTabWindow(tabBarUI, tabUI);
		m_skillInfoWindow = new Window.SkillInfoWindow(skillInfoUI);
		m_skillEquipWindow = new Window.SkillEquipWindow(skillEquipUI);
		m_skillConfirmWindow = new Window.SkillConfirmWindow(skillConfirmUI);
		m_comboWindow = new Window.ComboWindow(comboUI);
		m_comboTabWindow = new Window.ComboTabWindow(comboTabUI);
		m_skillResetWindow = new Window.SkillResetWindow(skillResetUI);

		// windowList is rebuilt from empty, so it holds exactly these eight windows in this order.
		windowList.Clear();
		windowList.Add(m_skillWindow);
		windowList.Add(m_skillTabWindow);
		windowList.Add(m_skillInfoWindow);
		windowList.Add(m_skillEquipWindow);
		windowList.Add(m_skillConfirmWindow);
		windowList.Add(m_comboWindow);
		windowList.Add(m_comboTabWindow);
		windowList.Add(m_skillResetWindow);

		SkillUIList.Clear();
		ComboUIList.Clear();

		SkillUIList.AddRange(GameObject.FindGameObjectsWithTag("UISkill"));
		ComboUIList.AddRange(GameObject.FindGameObjectsWithTag("UICombo"));
	}

	public override void UpdateData() {
		base.UpdateData();
	}

	/// <summary>
	/// Code 2 switches the info colliders. Code 1 and every other value fall to default and switch
	/// the skill colliders, so colliderEnable(false, 5) disables the equip, skill and tab
	/// colliders.
	/// </summary>
	public void colliderEnable(bool enable, int code) {
		switch(code) {
		default:
		case 1:
			foreach(Collider collider in skillColliderList) {
				collider.enabled = enable;
			}
			break;
		case 2:
			foreach(Collider collider in infoColliderList) {
				collider.enabled = enable;
			}
			break;
		}
	}
#endregion
}

using UnityEngine;
using Window;

/// <summary>
/// The achievement screen that the HUD's medal button opens: one list of achievements per
/// category, each showing its progress and, once its goal is reached, a button that takes its
/// reward. Opening it asks the server for the character's rows (ACHIEVE_LIST).
/// </summary>
public sealed class AchievementUIManager : UIManagerBase<AchievementUIManager>
{
	public const string PrefabBarPath = "Public/UI/Achievement/Achievement Bar";

	private AchievementWindow m_achievementWindow;
	internal AchievementWindow m_AchievementWindow
	{
		get { return m_achievementWindow; }
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// The battle UI's cameras are off while the screen is up; the list is drawn at once from the
	/// rows already known and again when ACHIEVE_LIST's reply is in.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		m_achievementWindow.ShowWindow(true);

		if (BattleUIManager.Instance != null)
		{
			BattleUIManager.Instance.MainCamera = false;
			BattleUIManager.Instance.BattleCamera = false;
		}

		AchievementManager.Instance.OnAchievementChanged += onAchievementChanged;
		AchievementManager.Instance.Reload(onAchievementChanged);
	}

	protected override void Destroy()
	{
		base.Destroy();

		if (AchievementManager.Instance != null)
			AchievementManager.Instance.OnAchievementChanged -= onAchievementChanged;

		if (BattleUIManager.Instance != null && !IsDestory)
		{
			BattleUIManager.Instance.MainCamera = true;
			BattleUIManager.Instance.BattleCamera = true;
		}
	}

	protected override void FindObject()
	{
		GameObject uiAchievement = null;

		foreach (UIPanel panel in gameObject.GetComponentsInChildren<UIPanel>())
		{
			switch (panel.name)
			{
				case "Back Button":
					UIEventListener.Get(panel.transform.GetChild(0).gameObject).onClick = onClickedButtonExit;
					break;
				case "Achievement":
					uiAchievement = panel.gameObject;
					break;
			}
		}

		m_achievementWindow = new AchievementWindow(uiAchievement);

		windowList.Clear();
		windowList.Add(m_achievementWindow);
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}

	private void onAchievementChanged()
	{
		if (m_achievementWindow != null && m_achievementWindow.IsShow)
			m_achievementWindow.UpdateData();
	}

	private void onClickedButtonExit(GameObject go)
	{
		UIManagerBase<AchievementUIManager>.ShowUI(false);
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
	}
}

/*
 * Turns one DFriendAccInfo into a selectable row: SetData passes only that type on to setData,
 * which fills the labels and picks the mode through mMode, whose setter redraws the selection
 * mark, lock label and button. The row keeps the friend in info, and the Get properties read from
 * it. Download fetches the picture at most once per setData. A click hands the row to the
 * accompany window found on whichever screen is showing. init must run before setData, because
 * setData writes to the labels init finds.
 */
using System;
using UnityEngine;

/// <summary>
/// One friend row of the accompany list (prefab "Public/UI/Mission/Mission Friend Bar"): the
/// friend's picture, job, level and name, and the cash a paid companion costs. A click selects the
/// friend in the accompany window of the screen that shows the list; a friend still locked
/// (unlock_dt in the future) cannot be chosen.
/// </summary>
public class AccompanyFriendBarInfo : DraggableHelperNamespace.BaseDraggableBar
{
	public enum E_Mode
	{
		AccompanyAble,
		Selected,
		Locked,
	}

	private DFriendAccInfo info;

	private E_Mode mode = E_Mode.AccompanyAble;

	private UILabel labelName;
	private UILabel labelLevel;
	private UILabel labelJob;
	private UILabel labelCash;
	private UILabel labelLock;
	private UISprite spriteJob;
	private GameObject goImage;
	private GameObject goSelect;
	private GameObject goCash;
	private ButtonAdvancedHelper btnSelect;

	/// <summary>
	/// Set by setData when the friend has a picture URL and cleared by Download, so a row is
	/// fetched only once until new data arrives.
	/// </summary>
	private bool isDownload;

	/// <summary>
	/// Each assignment redraws, even when the value is unchanged.
	/// </summary>
	public E_Mode mMode
	{
		get { return mode; }
		set
		{
			mode = value;
			updateMode();
		}
	}

	/// <summary>
	/// These read as 0 or empty until setData has run.
	/// </summary>
	public int GetFUID
	{
		get { return info == null ? 0 : info.fuid; }
	}

	public int GetFCID
	{
		get { return info == null ? 0 : info.fcid; }
	}

	public string GetFriendURL
	{
		get { return info == null ? string.Empty : info.img_url; }
	}

	public int GetNeedCash
	{
		get { return info == null ? 0 : info.need_cash; }
	}

	protected override void init()
	{
		Transform tf = transform;
		labelName = tf.FindChild("Label Name").GetComponent<UILabel>();
		labelLevel = tf.FindChild("Label Level").GetComponent<UILabel>();
		labelJob = tf.FindChild("Label Job").GetComponent<UILabel>();
		labelLock = tf.FindChild("Label Lock").GetComponent<UILabel>();
		spriteJob = tf.FindChild("Sprite Job").GetComponent<UISprite>();
		goImage = tf.FindChild("Texture Image").gameObject;
		goSelect = tf.FindChild("Select").gameObject;
		goCash = tf.FindChild("Cash").gameObject;
		labelCash = goCash.transform.FindChild("Label Cash").GetComponent<UILabel>();
		btnSelect = new ButtonAdvancedHelper(tf.FindChild("Btn Select").gameObject);
		btnSelect.onClick = onClickedSelect;
		// At this point no data is set yet, so only the button text is written; the job label is
		// refreshed here only once info exists.
		OnLoclize();
	}

	public override void SetData<T>(T data, int flag)
	{
		base.SetData<T>(data, flag);
		// Data of any other type reaches only the base and leaves the row's labels and mode as
		// they were.
		if (typeof(T) == typeof(DFriendAccInfo))
		{
			setData(data as DFriendAccInfo);
		}
	}

	private void setData(DFriendAccInfo data)
	{
		info = data;
		labelName.text = data.name;
		labelLevel.text = "Lv." + data.level;
		JobSystem.BaseJob job = JobSystem.BaseJob.GetJob((Constants.ChainComboEnum.E_Class)data.job);
		// An unknown job code gives an empty job label.
		labelJob.text = job == null ? string.Empty : job.GetJobName();
		spriteJob.spriteName = JobSystem.BaseJob.GetClassRule((Constants.ChainComboEnum.E_Class)data.job, "Icon ");
		goCash.SetActive(data.need_cash > 0);
		labelCash.text = data.need_cash.ToString();

		TimeSpan left;
		bool isLocked = Constants.TimeStampLeftUtc(data.unlock_dt, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out left);
		// New data always drops a Selected mark: the row comes back as Locked or AccompanyAble,
		// depending on the unlock time against the corrected server time.
		mMode = isLocked ? E_Mode.Locked : E_Mode.AccompanyAble;
		isDownload = !string.IsNullOrEmpty(data.img_url);
	}

	private void updateMode()
	{
		// Before init, goSelect is null, so a mode set then is only stored and drawn later.
		if (goSelect == null)
		{
			return;
		}
		goSelect.SetActive(mode == E_Mode.Selected);
		labelLock.gameObject.SetActive(mode == E_Mode.Locked);
		btnSelect.SetButtonEnable(mode != E_Mode.Locked);
	}

	/// <summary>Texts in the current language.</summary>
	public void OnLoclize()
	{
		if (btnSelect == null)
		{
			return;
		}
		btnSelect.ButtonText = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A606);
		if (info != null)
		{
			JobSystem.BaseJob job = JobSystem.BaseJob.GetJob((Constants.ChainComboEnum.E_Class)info.job);
			labelJob.text = job == null ? string.Empty : job.GetJobName();
		}
	}

	/// <summary>Sent by the list's table when dragging ends: fetches the friend's picture once.</summary>
	private void Download()
	{
		if (!isDownload || info == null)
		{
			return;
		}
		isDownload = false;
		if (NonCreateSingleton<LoginManager>.Instance != null)
		{
			NonCreateSingleton<LoginManager>.Instance.ImageFromURL(info.img_url, goImage);
		}
	}

	private void onClickedSelect(GameObject go)
	{
		// This also covers a disabled button that still reports a click.
		if (mode == E_Mode.Locked || info == null)
		{
			return;
		}
		Window.AccompanyWindow window = findWindow();
		if (window == null)
		{
			return;
		}
		SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
		// Only this row is marked; other rows are not unmarked here.
		window.CurrentInfo = this;
		mMode = E_Mode.Selected;
	}

	/// <summary>The accompany window of the screen that holds this row.</summary>
	private Window.AccompanyWindow findWindow()
	{
		// The screens are tried in order: mission, then tag match, then world boss. The world boss
		// check does not test the window for null or IsShow, so its window may come back null,
		// which the caller rejects.
		if (MissionUIManager.IsVisible && MissionUIManager.Instance != null && MissionUIManager.Instance.m_AccompanyWindow != null && MissionUIManager.Instance.m_AccompanyWindow.IsShow)
		{
			return MissionUIManager.Instance.m_AccompanyWindow;
		}
		if (UIManagerBase<TagMatchUIManager>.IsVisible && TagMatchUIManager.Instance != null && TagMatchUIManager.Instance.m_AccompanyWindow != null && TagMatchUIManager.Instance.m_AccompanyWindow.IsShow)
		{
			return TagMatchUIManager.Instance.m_AccompanyWindow;
		}
		if (UIManagerBase<WorldBossUIManager>.IsVisible && UIManagerBase<WorldBossUIManager>.Instance != null)
		{
			return UIManagerBase<WorldBossUIManager>.Instance.m_AccompanyWindow;
		}
		return null;
	}
}

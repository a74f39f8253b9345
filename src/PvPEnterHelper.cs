/*
 * Drives one PvP entry panel: a schedule with start and end labels, a title, and an entry button
 * whose label and enabled state depend on whether the current time falls inside a given window.
 * The owner sets the entry type after adding the component, then passes timestamps to SetDate.
 * SetDate computes the open flag, refreshes the button and, while the window is open, starts a
 * coroutine that closes it once the end passes. Clicking the button tears down the PvP UI and then
 * runs the completion callback for that type.
 */
using System;
using System.Collections;
using UnityEngine;

public class PvPEnterHelper : MonoBehaviour
{
	public enum E_EnterType
	{
		League,
		TagMatch,
		Guild
	}

	private E_EnterType enterType;

	private ButtonAdvancedHelper btnEntrance;

	private UILabel labelStart;

	private UILabel labelEnd;

	private UILabel labelTitle;

	/// <summary>
	/// Runs after PvPUIManager is destroyed on entry. It stays null for Guild, so a Guild entry
	/// only closes the PvP UI.
	/// </summary>
	private System.Action onEnd;

	private bool isEnable;

	/// <summary>
	/// Reads labelTitle, which Awake assigns, so set this only after the component exists on its
	/// object.
	/// </summary>
	public E_EnterType mEnterType
	{
		set
		{
			enterType = value;
			switch (enterType)
			{
			case E_EnterType.League:
				labelTitle.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1093);
				onEnd = delegate
				{
					LeagueUIManager.ShowUI(true, null);
					SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
				};
				break;
			case E_EnterType.TagMatch:
				labelTitle.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1094);
				onEnd = delegate
				{
					UIManagerBase<TagMatchUIManager>.ShowUI(true, null);
					SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
				};
				break;
			case E_EnterType.Guild:
				labelTitle.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1095);
				break;
			}
		}
	}

	private void Awake()
	{
		Transform child = base.gameObject.transform.GetChild(0);
		btnEntrance = new ButtonAdvancedHelper(child.FindChild("Btn Entrance").gameObject);
		btnEntrance.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1099);
		// A League entry is refused with a message while no weapon is equipped; the other types go
		// straight through.
		btnEntrance.onClick = delegate
		{
			if (enterType == E_EnterType.League && !SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A319), string.Empty, null, null, null);
			}
			else
			{
				UIManagerBase<PvPUIManager>.DestoryUI(onEnd);
			}
		};
		Transform schedule = child.FindChild("Schedule");
		labelStart = schedule.FindChild("Label (Start)").GetComponent<UILabel>();
		labelEnd = schedule.FindChild("Label (End)").GetComponent<UILabel>();
		labelTitle = child.FindChild("Label (Title)").GetComponent<UILabel>();
		labelStart.text = string.Empty;
		labelEnd.text = string.Empty;
		// The button starts disabled, and Guild never enables it because updateButton does nothing
		// for that type.
		btnEntrance.SetButtonEnable(false);
	}

	private void OnDestroy()
	{
		StopCoroutine("checkDate");
	}

	public void SetDate(long startDT, long endDT)
	{
		// A zero for either bound means no schedule, so the labels stay empty and the button keeps
		// its current state.
		if (startDT == 0L || endDT == 0L)
		{
			return;
		}
		string startText;
		Constants.TimeStampUtcToString(startDT, 0L, out startText, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1097));
		string endText;
		Constants.TimeStampUtcToString(endDT, 0L, out endText, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1098));
		labelStart.text = startText;
		labelEnd.text = endText;
		// Both sides are compared in ticks, with DelayTime added to the local UTC clock. The
		// window includes both its start and its end.
		long nowTicks = DateTime.UtcNow.Ticks + NonCreateSingleton<NetworkManager>.Instance.DelayTime;
		long startTicks = Constants.TimeStampToDateTimeUtc(startDT, 10000L).Ticks;
		long endTicks = Constants.TimeStampToDateTimeUtc(endDT, 10000L).Ticks;
		isEnable = startTicks <= nowTicks && nowTicks <= endTicks;
		updateButton();
		// Stopped by name before any restart so that at most one checker runs; a date outside the
		// window leaves none running.
		StopCoroutine("checkDate");
		if (isEnable)
		{
			StartCoroutine("checkDate", endTicks);
		}
	}

	private IEnumerator checkDate(long endTicks)
	{
		// Polls once a minute, so the button can close up to 60 seconds after the end time.
		while (DateTime.UtcNow.Ticks + NonCreateSingleton<NetworkManager>.Instance.DelayTime <= endTicks)
		{
			yield return new WaitForSeconds(60f);
		}
		isEnable = false;
		updateButton();
	}

	private void updateButton()
	{
		switch (enterType)
		{
		case E_EnterType.League:
			btnEntrance.SetButtonEnable(isEnable);
			btnEntrance.ButtonText = Constants.Localize.GetText((!isEnable) ? Constants.Localize.E_LocalizeKey.A1099 : Constants.Localize.E_LocalizeKey.A1096);
			break;
		case E_EnterType.TagMatch:
			// Tag match keeps the button clickable outside the window and only swaps the label:
			// A610 when closed, A1096 when open.
			btnEntrance.SetButtonEnable(true);
			btnEntrance.ButtonText = Constants.Localize.GetText((!isEnable) ? Constants.Localize.E_LocalizeKey.A610 : Constants.Localize.E_LocalizeKey.A1096);
			break;
		case E_EnterType.Guild:
			break;
		}
	}
}

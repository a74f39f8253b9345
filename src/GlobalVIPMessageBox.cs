/*
 * Shows a VIP popup with a localized message and the remaining VIP time read from saved data,
 * closed by one Okay button. ShowVIPPopup and the Okay handler switch it on and off through the
 * UIManagerBase ShowUI call, and each plays a sound. FindObject caches the time label and
 * localizes the message and button text, and Init refreshes the time through UpdateData.
 */
using UnityEngine;

using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

public class GlobalVIPMessageBox : UIManagerBase<GlobalVIPMessageBox>
{
	//=========================================
	// 변수
	//=========================================
	private UILabel labelRamainTime = null;

	//=========================================
	// Life Cycle
	//=========================================
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	//=========================================
	// UI Function
	//=========================================
	protected override void FindObject()
	{
		foreach(UILabel label in base.GetComponentsInChildren<UILabel>())
		{
			switch(label.name)
			{
			case "Label Ramain Time": {
				labelRamainTime = label;
			} break;
			case "Label Message": {
				label.text = NGUILocalization.instance.Get(E_LocalizeKey.A528);
			} break;
			}
		}
		
		foreach(UIButtonAdvanced button in base.GetComponentsInChildren<UIButtonAdvanced>())
		{
			switch(button.name)
			{
			case "Btn Okay": {
				UIEventListener.Get(button.gameObject).onClick = onClickedYes;
				button.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A23);
			} break;
			}
		}
	}

	protected override void Init()
	{
		isDelayTouch = false;
		base.Init();
		UpdateData();
	}

	protected override void Destroy()
	{
		base.Destroy();
	}

	public override void UpdateData()
	{
		base.UpdateData();

		string remainTime;
		// SaveData's VIP_dt timestamp is converted to text using the localized A756 string, and
		// the result replaces the label text on every UpdateData call.
		Constants.TimeStampUtcToString(SaveDataManager.Instance.SaveData.VIP_dt, 0L, out remainTime, NGUILocalization.instance.Get(E_LocalizeKey.A756));
		labelRamainTime.text = remainTime;
	}

	//==========================
	// Delegate Function
	//==========================
	private void onClickedYes(GameObject go)
	{
		// Play Sound!
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);

		ShowUI( false );
	}

	public static void ShowVIPPopup()
	{
		// Play Sound!
		SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);

		// Show UI
		ShowUI( true );
	}
}

/*
 * Runs a dialog around OptionManager.AutoTargeting that has two layouts. ShowWindow(true) gives a
 * Yes/No confirmation, and Yes flips the setting, refreshes the controller sprite on whichever
 * options window is open, refreshes the battle buff window, and then closes this dialog.
 * ShowTypeWindow reuses the same object as an information panel with only an OK button, and shows
 * just the panel that matches the current setting. OK closes the whole options UI instead of only
 * this dialog.
 */
using UnityEngine;

namespace Window
{
	public class ControllerOption : WindowObject 
	{
		private GameObject uiObject = null;

		/// <summary>
		/// These two panels are toggled by ShowTypeWindow and UpdateData; ShowWindow leaves their
		/// visibility as it was.
		/// </summary>
		private GameObject goTypeA = null;
		private GameObject goTypeC = null;

		private GameObject btnYes = null;
		private GameObject btnNo = null;
		private GameObject btnOK = null;

		// Labels
		private UILabel labelTypeADescription1 = null;
		/// <summary>
		/// The TypeB label fields are filled from the "Type C" child, not from a child named "Type
		/// B".
		/// </summary>
		private UILabel labelTypeADescription2 = null;
		private UILabel labelTypeATitle = null;
		private UILabel labelTypeBDescription1 = null;
		private UILabel labelTypeBDescription2 = null;
		private UILabel labelTypeBTitle = null;

		/// <summary>
		/// Labels and buttons are resolved by fixed child names, and their localized texts are set
		/// once here.
		/// </summary>
		public ControllerOption(GameObject uiObject)
		{
			this.uiObject = uiObject;
			Transform uiTransform = uiObject.transform;

			// Type A
			{
				this.goTypeA = uiTransform.FindChild("Type A").gameObject;
				Transform goTransform = goTypeA.transform;

				this.labelTypeADescription1 = goTransform.FindChild ("Label Description 01").GetComponent<UILabel> ();
				this.labelTypeADescription1.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A515);

				this.labelTypeADescription2 = goTransform.FindChild ("Label Description 02").GetComponent<UILabel> ();
				this.labelTypeADescription2.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A516);

				this.labelTypeATitle = goTransform.FindChild ("Label Title").GetComponent<UILabel> ();
				this.labelTypeATitle.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A517);
			}

			// Type C
			{
				// The labels under "Type C" are stored in the labelTypeB fields.
				this.goTypeC = uiTransform.FindChild("Type C").gameObject;
				Transform goTransform = goTypeC.transform;

				this.labelTypeBDescription1 = goTransform.FindChild ("Label Description 01").GetComponent<UILabel> ();
				this.labelTypeBDescription1.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A518);

				this.labelTypeBDescription2 = goTransform.FindChild ("Label Description 02").GetComponent<UILabel> ();
				this.labelTypeBDescription2.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A519);

				this.labelTypeBTitle = goTransform.FindChild ("Label Title").GetComponent<UILabel> ();
				this.labelTypeBTitle.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A520);
			}

			// No
			this.btnNo = uiTransform.FindChild("btnNo").gameObject;
			{
				Transform buttonTransform = this.btnNo.transform;

				buttonTransform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51);
				// The No background's sprite name is the string form of the BtnRed enum member.
				buttonTransform.FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();
				UIEventListener.Get(this.btnNo).onClick = this.onClickedNo;
			}

			// Yes
			this.btnYes = uiTransform.FindChild("btnYes").gameObject;
			{
				Transform buttonTransform = this.btnYes.transform;

				buttonTransform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);
				UIEventListener.Get(this.btnYes).onClick = this.onClickedYes;
			}

			// OK
			this.btnOK = uiTransform.FindChild("btnOK").gameObject;
			{
				Transform buttonTransform = this.btnOK.transform;

				buttonTransform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);
				UIEventListener.Get(this.btnOK).onClick = this.onClickedOK;
				// OK starts hidden; only ShowTypeWindow makes it visible.
				this.btnOK.SetActive(false);
			}
		}

		public override void Destroy()
		{
			
		}

		/// <summary>
		/// Opening resets the confirm layout: Yes and No shown, OK hidden, and the titles restored,
		/// which undoes what ShowTypeWindow changed.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			this.uiObject.SetActive(show);
			if (show)
			{
				this.btnOK.SetActive(false);
				this.btnYes.SetActive(true);
				this.btnNo.SetActive(true);

				this.labelTypeATitle.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A517);
				this.labelTypeBTitle.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A520);
			}
			base.ShowWindow(show);
		}

		/// <summary>
		/// ShowWindow(true) must run first, because it resets the buttons and titles that the lines
		/// below then override.
		/// </summary>
		public void ShowTypeWindow()
		{
			this.ShowWindow(true);

			this.btnOK.SetActive(true);
			this.btnYes.SetActive(false);
			this.btnNo.SetActive(false);

			this.labelTypeATitle.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A825);
			this.labelTypeBTitle.text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A826);

			bool isAutoTargeting = OptionManager.Instance.AutoTargeting;
			// With auto-targeting on, Type A is shown and Type C hidden; with it off, the reverse.
			this.goTypeA.SetActive (isAutoTargeting);
			this.goTypeC.SetActive (!isAutoTargeting);
		}

		/// <summary>
		/// Shows Type C when auto-targeting is on and Type A when it is off.
		/// </summary>
		public override void UpdateData()
		{
			bool isAutoTargeting = OptionManager.Instance.AutoTargeting;
			this.goTypeA.SetActive (!isAutoTargeting);
			this.goTypeC.SetActive (isAutoTargeting);
		}
			
		#region UI Event

		private void onClickedYes(GameObject go)
		{
			// The setting is flipped rather than set to a fixed value, so each confirmation
			// switches to the other mode.
			OptionManager.Instance.AutoTargeting = !OptionManager.Instance.AutoTargeting;
            
            // The town window is checked first, so at most one of the two options windows is
            // refreshed.
            if (OptionUIManager.Instance.m_TownOption.IsShow)
            {
                OptionUIManager.Instance.m_TownOption.UpdateController();
            }
            else if (OptionUIManager.Instance.m_BattleOptionWindow.IsShow)
            {
                OptionUIManager.Instance.m_BattleOptionWindow.UpdateController();
            }

			// The buff window is refreshed every time, through BattleUIManager.Instance, whichever
			// options window is open.
			BattleUIManager.Instance.m_BattleBuffWindow.UpdateData ();

			SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");

			// Only this dialog closes; the options window underneath stays open.
			this.ShowWindow(false);
		}

		private void onClickedNo(GameObject go)
		{
			SoundManager.Instance.PlayEffect ("Effect/UI/button(server)");

			this.ShowWindow(false);
		}

		/// <summary>
		/// Unlike Yes and No, OK hides the entire options UI.
		/// </summary>
		private void onClickedOK(GameObject go)
		{
			SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");

			OptionUIManager.ShowUI (false);
		}

		#endregion
	}			
}

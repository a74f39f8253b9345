/*
 * Drives the battle options panel, including its alarm and controller buttons, two volume sliders
 * and the give-up and back buttons. The constructor finds child buttons and scroll bars by their
 * GameObject names and binds handlers to them. Volume changes go straight into OptionManager. The
 * alarm button only flips OptionManager.PushAlarm and its sprite; the push registration with the
 * game server is synced on close, by comparing against a snapshot taken when the window opened.
 */
using UnityEngine;
using static Constants;
using static Constants.Localize;

namespace Window
{
	public class BattleOptionWindow : WindowObject
	{
		/// <summary>
		/// These widget fields are filled in the constructor by child-name lookup and stay null if
		/// no child with the matching name exists.
		/// </summary>
		private GameObject uiObject = null;
		private UISprite alarmSprite = null;
		private UISprite controlSprite = null;
		private UIScrollBar bgmScroll = null;
		private UIScrollBar effectScroll = null;

		// Stored before opening this window
		private bool prevPushAlarm = false;


		/// <summary>
		/// Everything is wired once here, so the prefab's child names must match the case strings
		/// exactly.
		/// </summary>
		public BattleOptionWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			
			// Buttons whose names are not listed are ignored; assigning onClick with = replaces
			// any handler already set on that listener.
			foreach (UIButtonAdvanced buttonObject in uiObject.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch(buttonObject.name)
				{
				case("Btn GiveUp") :
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedGiveUp;
					break;
				case("Btn Back") :
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedBack;
					// Only the Back button gets a localized label here; the other buttons keep
					// their prefab text or sprites.
					buttonObject.transform.FindChild("Label").GetComponent<UILabel> ().text = NGUILocalization.instance.Get (E_LocalizeKey.A23);
					break;
				case("Btn Alarm") :
					// GetComponentInChildren also checks the button's own GameObject first, so
					// this picks the first UISprite found there or below; updatePush swaps its
					// spriteName.
					this.alarmSprite = buttonObject.gameObject.GetComponentInChildren<UISprite>();
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedAlarm;
					break;
				case("Btn Controller") :
					this.controlSprite = buttonObject.gameObject.GetComponentInChildren<UISprite>();
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedController;
					break;
				}
			}

			foreach (UIScrollBar scrollBar in uiObject.GetComponentsInChildren<UIScrollBar>())
			{
				switch(scrollBar.name)
				{
				case("Gage Bgm") :
					this.bgmScroll = scrollBar;
					// onChange is assigned, not added, so this handler replaces any earlier one.
					this.bgmScroll.onChange = this.onBgmChanged;
					break;
				case("Gage SoundEffect") :
					this.effectScroll = scrollBar;
					this.effectScroll.onChange = this.onEffectChanged;
					break;
				}
			}

			// The snapshot is taken again on every ShowWindow(true), so this value matters only if
			// the window closes before it is ever shown.
			this.prevPushAlarm = OptionManager.Instance.PushAlarm;

			Transform titleObjects = uiObject.transform.FindChild("Title Name");
			titleObjects.FindChild("Label Title Alarm").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A511);
			titleObjects.FindChild("Label Title Bgm").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A512);
			titleObjects.FindChild("Label Title Controller").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A513);
			titleObjects.FindChild("Label Title Sound Effect").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A514);
		}

		public override void Destroy()
		{

		}

		/// <summary>
		/// Activation happens first, then the snapshot or push sync, then the base call.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);

			if (show)
			{
				// The snapshot is refreshed on each open, so change detection covers only the
				// current session of the window.
				this.prevPushAlarm = OptionManager.Instance.PushAlarm;
				this.bgmScroll.scrollValue = OptionManager.Instance.BGMVolume;
				this.effectScroll.scrollValue = OptionManager.Instance.EffectVolume;
			}
			// If close
			else if (this.prevPushAlarm != OptionManager.Instance.PushAlarm)
			{
				// Reached only on close when the flag differs from the snapshot; for example,
				// opening with alarm off and toggling twice ends at off again, so no server call
				// is made.
				if (OptionManager.Instance.PushAlarm)
				{
					PushNotification.Instance.RegisterGameServer(null);
				}
				else
				{
					PushNotification.Instance.UnRegisterGameServer();
				}
			}

			base.ShowWindow(show);
		}

		/// <summary>
		/// Both sprites are re-read from OptionManager, so they pick up changes made by other
		/// windows.
		/// </summary>
		public override void UpdateData()
		{
			this.updatePush();
			this.UpdateController();
		}

		private void onBgmChanged(UIScrollBar sb)
		{
			// The slider value is written through unchanged, with no scaling.
			OptionManager.Instance.BGMVolume = sb.scrollValue;
		}

		private void onEffectChanged(UIScrollBar sb)
		{
			OptionManager.Instance.EffectVolume = sb.scrollValue;
		}


		/// <summary>
		/// Opens the give-up window over this one; this window stays active.
		/// </summary>
		private void onClickedGiveUp(GameObject go)
		{
			OptionUIManager.Instance.m_GiveUpOption.ShowWindow(true);
		}

		private void onClickedBack (GameObject go)
		{
            // The game is unpaused before the league battle windows are shown again.
            CharacterManager.GamePause(false);
            if (UIManagerBase<LeagueBattleUIManager>.IsVisible)
            {
                UIManagerBase<LeagueBattleUIManager>.Instance.m_BattleWindow.ShowWindow(true);
                UIManagerBase<LeagueBattleUIManager>.Instance.m_BattleBuffWindow.ShowWindow(true);
            }

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
            BattleUIManager.Instance.BattleCamera = true;
			OptionUIManager.ShowUI (false);
		}

		private void onClickedAlarm(GameObject go)
		{
			// Only the local setting changes here; the server is updated later in
			// ShowWindow(false).
			OptionManager.Instance.PushAlarm = !OptionManager.Instance.PushAlarm;
			this.updatePush();
		}

		private void onClickedController(GameObject go)
		{
			OptionUIManager.Instance.m_ControllerOption.ShowWindow(true);
		}


		private void updatePush()
		{
			this.alarmSprite.spriteName = OptionManager.Instance.PushAlarm ? "Base Alarm On" : "Base Alarm Off";
		}

		public void UpdateController()
		{
			// When AutoTargeting is true the "B" sprite is shown, otherwise the "A" sprite.
			this.controlSprite.spriteName = OptionManager.Instance.AutoTargeting ? "Base Controller B" : "Base Controller A";
		}
	}
}

/*
 * Popup that lets the user choose how to donate before the donation popup opens. SetGiveType fixes
 * the mode, Gold or GuildPoint, and relabels the second button. Each give button maps the mode to
 * a GuildGivePopupWindow type, shows that popup and hides this one. The close button only hides
 * it.
 */
using UnityEngine;
using static Constants;
using Window;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Requests;
using static Constants.Localize;

namespace Window
{
	// 길드 스킬 or 길드 레벨업시 보석 기부, 길드포인트 기부를 
	// 선택할 수 있는 팝업창
	public class GiveSelectPopupWindow : WindowObject
	{
		public enum GiveType { GuildPoint, Gold }

		GameObject uiSelect;

		ButtonAdvancedHelper btnGiveDia, btnGivePoint, btnClose;

		/// <summary>
		/// Stays Gold until SetGiveType is called.
		/// </summary>
		GiveType giveType = GiveType.Gold;

		public GiveSelectPopupWindow(GameObject uiSelect)
		{
			this.uiSelect = uiSelect;
			Transform tf = uiSelect.transform;

			btnGiveDia = new ButtonAdvancedHelper (tf.FindChild ("Btn GiveDia").gameObject);
			btnGivePoint = new ButtonAdvancedHelper (tf.FindChild ("Btn GivePoint").gameObject);
			btnClose = new ButtonAdvancedHelper(tf.FindChild ("Btn Close").gameObject);

			btnGiveDia.ButtonText = _getText (E_LocalizeKey.A1177);
			btnClose.ButtonText = _getText (E_LocalizeKey.A137);

			btnGiveDia.onClick = onClickGiveDia;
			btnGivePoint.onClick = onClickGivePoint;
			btnClose.onClick = onClickClose;
		}

		public override void Destroy ()
		{
		}

		public override void ShowWindow (bool show)
		{
			uiSelect.SetActive (show);
			base.ShowWindow (show);
		}

		public override void UpdateData ()
		{
		}

		/// <summary>
		/// Only the second button follows the type: Gold gets the GiveGold image and one text, and
		/// GuildPoint gets the other. The gem button keeps its fixed label. Call this before
		/// ShowWindow so the labels match what the click handlers will do.
		/// </summary>
		public void SetGiveType(GiveType type)
		{
			this.giveType = type;
			btnGivePoint.ButtonImage = giveType == GiveType.Gold ? "GiveGold" : "GiveGuildPoint";
			btnGivePoint.ButtonText = giveType == GiveType.Gold ? _getText(E_LocalizeKey.A1175) : _getText(E_LocalizeKey.A1176);
		}

		#region EventFunc
		/// <summary>
		/// Gold type maps to a gem-to-gold donation, otherwise to a gem-to-guild-point donation. The
		/// give popup opens before this one closes.
		/// </summary>
		private void onClickGiveDia(GameObject go)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildGivePopupWindow.SetGiveType(
				giveType == GiveType.Gold ? GuildGivePopupWindow.GiveType.DiaToGold : GuildGivePopupWindow.GiveType.DiaToPoint);
			UIManagerBase<GuildUIManager>.Instance.m_GuildGivePopupWindow.ShowWindow (true);
			ShowWindow (false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
		}
		
		/// <summary>
		/// Gold type maps to a gold donation, otherwise to a guild point donation.
		/// </summary>
		private void onClickGivePoint(GameObject go)
		{
			UIManagerBase<GuildUIManager>.Instance.m_GuildGivePopupWindow.SetGiveType(
				giveType == GiveType.Gold ? GuildGivePopupWindow.GiveType.Gold : GuildGivePopupWindow.GiveType.GuildPoint);
			UIManagerBase<GuildUIManager>.Instance.m_GuildGivePopupWindow.ShowWindow (true);
			ShowWindow (false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
		}
		
		private void onClickClose(GameObject go)
		{
			// Hides the popup without opening the give popup.
			ShowWindow (false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
		}
		#endregion
	}
}

/*
 * Binds a friend list panel's exit button and its empty-list label by name, giving the label its
 * localized text once in the constructor. Exit hides the panel by deactivating its root object,
 * and UpdateData and Destroy are empty.
 */
using UnityEngine;

namespace Window
{
	/// <summary>
	/// パーティー確認画面
	/// </summary>
	public class PartyFriendListWindow : WindowObject
	{
		//=====================================================================
		// field
		//=====================================================================

		private GameObject uiObject;
		private ButtonAdvancedHelper btnExit;
		private GameObject goLabelNoFriend;

		//=====================================================================
		// public functions
		//=====================================================================

		public PartyFriendListWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			// button
			foreach (var it in uiObject.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch (it.name)
				{
					case "btnExit":     this.btnExit = new ButtonAdvancedHelper(it.gameObject); break;
				}

				if(this.btnExit != null)
					break;
			}

			// label
			bool alreadyTitle = false;
			foreach (var it in uiObject.GetComponentsInChildren<UILabel>())
			{
				switch (it.name)
				{
					case "labelNoFriend":
                        // The text is set during the scan, so it is already in place whenever the
                        // label is later shown.
                        it.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A774);
						this.goLabelNoFriend = it.gameObject;
						break;
					case "labelTitleInfo": alreadyTitle = true; break;
				}

				// A GameObject converts to bool as a Unity null check, so the loop ends once both
				// the no-friend label and the title label have been seen.
				if (this.goLabelNoFriend && alreadyTitle)
					break;
			}

			// event handler
			this.btnExit.onClick = onClickedBtnExit;
		}


		//=====================================================================
		// implements WindowObject
		//=====================================================================

		public override void ShowWindow(bool show)
		{
			this._goSetActive(this.uiObject, show);

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}

		public override void Destroy()
		{
		}


		//=====================================================================
		// event functions
		//=====================================================================

		// 閉じる
		private void onClickedBtnExit(GameObject go)
		{
			// Hides by deactivating the root object through ShowWindow.
			this.ShowWindow(false);
		}
	}
}

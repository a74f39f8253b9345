/*
 * Binds a friend info panel's add-friend and exit buttons by name; exit hides the panel by
 * deactivating its root, while add-friend only writes a log line. The label scan only stops at the
 * title label and stores nothing.
 */
using UnityEngine;

namespace Window
{
	/// <summary>
	/// パーティー確認画面
	/// </summary>
	public class PartyFriendInfoWindow : WindowObject
	{
		//=====================================================================
		// field
		//=====================================================================

		// UI
		private GameObject uiObject;
		private ButtonAdvancedHelper btnAddFriend;
		private ButtonAdvancedHelper btnExit;

		//=====================================================================
		// public functions
		//=====================================================================

		public PartyFriendInfoWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			// button
			foreach (var it in uiObject.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch (it.name)
				{
					// Both buttons must be found, because their handlers are assigned
					// unconditionally after the loops.
					case "btnAddFriend":  this.btnAddFriend = new ButtonAdvancedHelper(it.gameObject); break;
					case "btnExit":       this.btnExit = new ButtonAdvancedHelper(it.gameObject); break;
				}
			}

			// label
			bool alreadyTitle = false;
			foreach (var it in uiObject.GetComponentsInChildren<UILabel>())
			{
				switch (it.name)
				{
					case "labelTitleFriendInfo": alreadyTitle = true; break;
				}

				// The loop ends at the first title label and keeps no reference to it.
				if (alreadyTitle)
					break;
			}

			// event handler
			this.btnAddFriend.onClick = onClickedBtnAddFriend;
			this.btnExit.onClick = onClickedBtnExit;
		}


		//=====================================================================
		// implements WindowObject
		//=====================================================================

		public override void ShowWindow(bool show)
		{
			// Shows or hides by toggling the root object before calling the base class.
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

		// フレンド追加
		private void onClickedBtnAddFriend(GameObject go)
		{
			// Logs only; no friend request is sent.
			Constants.Log("onClickedBtnAddFriend");
		}

		// 閉じる
		private void onClickedBtnExit(GameObject go)
		{
			this.ShowWindow(false);
		}
	}
}

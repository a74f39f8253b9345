/*
 * Binds a party entry panel's five buttons, three labels and a dungeon image sprite by searching
 * its child components for fixed names. Only the exit button has an effect, hiding the panel by
 * deactivating its root object; the arrow, room creation and quick start handlers only write a log
 * line. UpdateData and Destroy are empty, so nothing here fills the labels or the sprite.
 */
using UnityEngine;

namespace Window
{
	/// <summary>
	/// パーティー確認画面
	/// </summary>
	public class PartyEnterWindow : WindowObject
	{
		//=====================================================================
		// field
		//=====================================================================

		// UI
		private GameObject uiObject;
		private ButtonAdvancedHelper btnL;
		private ButtonAdvancedHelper btnR;
		private ButtonAdvancedHelper btnCreateRoom;
		private ButtonAdvancedHelper btnExit;
		private ButtonAdvancedHelper btnQuickStart;
		private UILabel labelAcp;
		private UILabel labelDungeonCreateDate;
		private UILabel labelDungeonName;
		private UISprite spriteDungeonImage;

		//=====================================================================
		// public functions
		//=====================================================================

		public PartyEnterWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			// button
			foreach (var it in uiObject.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch (it.name)
				{
					case "btnArrowLeft":    this.btnL = new ButtonAdvancedHelper(it.gameObject); break;
					case "btnArrowRight":   this.btnR = new ButtonAdvancedHelper(it.gameObject); break;
					case "btnCreateRoom":   this.btnCreateRoom = new ButtonAdvancedHelper(it.gameObject); break;
					case "btnExit":         this.btnExit = new ButtonAdvancedHelper(it.gameObject); break;
					case "btnQuickStart":   this.btnQuickStart = new ButtonAdvancedHelper(it.gameObject); break;
				}

				// The button search ends once all five are found; a name that is missing leaves
				// its field null, and the handler assignments below need all five.
				if (this.btnL != null && this.btnR != null && this.btnCreateRoom != null && this.btnExit != null && this.btnQuickStart != null)
					break;
			}

			// label
			bool alreadyTitleParty = false;
			foreach (var it in uiObject.GetComponentsInChildren<UILabel>())
			{
				switch (it.name)
				{
					case "labelAcp":                this.labelAcp = it; break;
					case "labelDungeonCreateDate":  this.labelDungeonCreateDate = it; break;
					case "labelDungeonName":        this.labelDungeonName = it; break;
					case "labelTitleParty":         alreadyTitleParty = true; break;
				}

				// The label loop keeps going until it has also passed the title label, which is
				// only checked for and not stored.
				if (this.labelAcp != null && this.labelDungeonCreateDate != null && this.labelDungeonName != null && alreadyTitleParty)
					break;
			}

			// sprite
			foreach (var it in uiObject.GetComponentsInChildren<UISprite>())
			{
				switch (it.name)
				{
					case "spriteDungeonImage":    this.spriteDungeonImage = it; break;
				}

				// Stops at the first sprite with that name.
				if (this.spriteDungeonImage != null)
					break;
			}

			// event handler
			this.btnL.onClick = onClickedBtnL;
			this.btnR.onClick = onClickedBtnR;
			this.btnCreateRoom.onClick = onClickedBtnCreateRoom;
			this.btnExit.onClick = onClickedBtnExit;
			this.btnQuickStart.onClick = onClickedBtnQuickStart;
		}


		//=====================================================================
		// implements WindowObject
		//=====================================================================

		public override void ShowWindow(bool show)
		{
			// The root object is toggled before the base class handles the show state.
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

		// 1つ戻る
		private void onClickedBtnL(GameObject go)
		{
			// Logs only; no paging happens.
			Constants.Log("onClickedBtnL");
		}

		// 1つ進む
		private void onClickedBtnR(GameObject go)
		{
			Constants.Log("onClickedBtnR");
		}

		// ルーム作成
		private void onClickedBtnCreateRoom(GameObject go)
		{
			// Logs only; no room request is sent.
			Constants.Log("onClickedBtnCreateRoom");
		}

		// 閉じる
		private void onClickedBtnExit(GameObject go)
		{
			this.ShowWindow(false);
		}

		// かんたん参加
		private void onClickedBtnQuickStart(GameObject go)
		{
			// Logs only; no quick join is attempted.
			Constants.Log("onClickedBtnQuickStart");
		}
	}
}

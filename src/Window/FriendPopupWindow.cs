/*
 * Runs a paged popup for picking a letter recipient. The constructor wires the arrow, okay and
 * cancel buttons and wraps each existing slot child "01" to "30" under "Friend List" in a
 * FriendData row. FriendNameData is filled from outside, by the letter box's friend list response,
 * before ShowWindow(true). UpdateData maps the current page onto the rows, and clicking a row
 * copies that friend's name and ids into the letter window and sets IsClicked. Okay falls back to
 * row 0 when nothing was clicked, switches the letter window to Write mode and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using static Constants;
namespace Window
{
	public class FriendPopupWindow : WindowObject
	{
		private GameObject uiObject;
		/// <summary>
		/// One entry per slot child found, in name order.
		/// </summary>
		private List< FriendData > friendDataList = new List< FriendData >(10);
		/// <summary>
		/// One-based page; reset to 1 whenever the popup is hidden.
		/// </summary>
		private int currentPage = 1;
		/// <summary>
		/// Appended to by the letter box's friend list response; nothing in this class clears it.
		/// </summary>
		public List< DLetterFriend > FriendNameData =  new List< DLetterFriend >(30);
		/// <summary>
		/// Cleared on each open and set by any row click; tells the okay handler whether a friend
		/// was chosen.
		/// </summary>
		public bool IsClicked = false;
		/// <summary>
		/// The checkbox on slot "01", forced on at every open.
		/// </summary>
		private UICheckbox checkbox;

        static private Dictionary<string, int> arr;
        
		public FriendPopupWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			foreach(UIButtonAdvanced ui in uiObject.GetComponentsInChildren<UIButtonAdvanced>()) {
				switch(ui.name) {
				case "Arrow L":
					UIEventListener.Get(ui.gameObject).onClick = onClickedArrowL;
					break;
				case "Arrow R":
					UIEventListener.Get(ui.gameObject).onClick = onClickedArrowR;
					break;
				case "Btn Okay":
					UIEventListener.Get(ui.gameObject).onClick = onClickedOkay;
	                ui.transform.FindChild( "Label" ).GetComponent<UILabel>().text = NGUILocalization.instance.Get( Localize.E_LocalizeKey.A23 );
					break;
				case "Btn Cancel":
					UIEventListener.Get(ui.gameObject).onClick = onClickedCancel;
	                ui.transform.FindChild( "Label" ).GetComponent<UILabel>().text = NGUILocalization.instance.Get( Localize.E_LocalizeKey.A51 );
					ui.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();
					break;
				default:
					break;
				}
			}

			Transform form = uiObject.transform.FindChild("Friend List");
			// Children missing from the hierarchy are skipped, so row count equals the slots
			// actually present.
			for(int i = 1; i <= 30; i++) {
				Transform temp = form.FindChild(i.ToString("00"));
				if(temp != null) {
					friendDataList.Add(new FriendData(temp.gameObject));
				}
			}

            checkbox = form.FindChild( "01" ).GetComponent<UICheckbox>();
		}

		private int maxPage {
			get {
				// Pages of ten with integer division: 0 or 10 entries give 1, 11 give 2, 25 give
				// 3.
				return 1 + (FriendNameData.Count - 1) / 10;
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			if(show)
			{
                // With no friends the popup stays hidden and only message A356 appears; IsClicked
                // and the checkbox are not touched.
                if (FriendNameData.Count == 0)
                {
                    GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A356) , string.Empty );
                    return;
                }

				IsClicked = false;
				checkbox.isChecked = true;
			}
			uiObject.SetActive(show);
			if(!show) 
			{
				currentPage = 1;
			}
			base.ShowWindow(show);
		}
		
		public override void UpdateData()
		{
			for(int i = 0; i < friendDataList.Count; i++) {
				// Page 2, row 3 maps to entry 13; rows past the end of the list are hidden.
				int index = (currentPage - 1) * 10 + i;
				if(index < FriendNameData.Count) {
					friendDataList[i].SetData(FriendNameData[index]);
				} else {
					friendDataList[i].SetActive(false);
				}
			}
		}

		private void onClickedArrowL(GameObject go)
		{
			// At the first page the left arrow shows A152 instead; the right arrow shows A153 at
			// the last page.
			if(currentPage > 1) {
				--currentPage;
				UpdateData();
			} else {
				GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A152) ,string.Empty );
			}
		}
		private void onClickedArrowR(GameObject go)
		{
			if(currentPage < maxPage) {
				++currentPage;
				UpdateData();
			} else {
				GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A153) ,string.Empty );
			}
		}
		
		private void onClickedOkay(GameObject go)
		{
			if(!IsClicked)
			{
				// The slot rows show only the current page, so its first entry is always row 0.
				int index = 0;
				// Calling the row's click handler directly with null copies row 0's friend into
				// the letter window.
				friendDataList[index].OnClickedFriend(null);
			}
			UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.LetterMode = LetterWindow.E_LetterMode.Write;
			ShowWindow(false);
		}
		
		private void onClickedCancel(GameObject go)
		{
			ShowWindow(false);
		}

		#region FriendData
		private class FriendData
		{
			private GameObject friendGO;
			private UILabel friendNameLabel;
			private int fuid;
			private int fcid;

			public FriendData (GameObject go)
			{
				friendGO = go;
				friendNameLabel = go.transform.FindChild("Label").GetComponent<UILabel>();
				UIEventListener.Get(friendGO).onClick = OnClickedFriend;
			}

			public void SetActive (bool active)
			{
				// Compares activeSelf first so an unchanged row is not toggled.
				if(friendGO.activeSelf != active) {
					friendGO.SetActive(active);
				}
			}

			public void SetData (DLetterFriend data)
			{
				SetActive(true);

				friendNameLabel.text = data.name;
				fuid = data.fuid;
				fcid = data.fcid;
			}

			/// <summary>
			/// Reaches the popup and letter window through the LetterUIManager singleton, so the
			/// clicked object itself is not used.
			/// </summary>
			public void OnClickedFriend (GameObject go)
			{
				UIManagerBase<LetterUIManager>.Instance.m_FriendPopupWindow.IsClicked = true;
				UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentFriendName = friendNameLabel.text;
				UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentFUID = fuid;
				UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentFCID = fcid;
			}
		}
		#endregion
	}
}

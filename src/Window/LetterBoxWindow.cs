/*
 * Runs the letter box: a four-per-page list of letters fetched from the server page by page and
 * cached in letterList. The first show sends LETTER_LIST for the current page; the right arrow
 * requests another page only when the cache does not yet cover it, otherwise it redraws from the
 * cache. Each LetterData row renders one cached letter and, when clicked, marks it read, sends
 * LETTER_READ once, and stores its cache index in clickedBoxNum, which drives highlighting and
 * later read and gift results. Deleting truncates the cache from the current page and refills it
 * from the reply, and writing fetches the friend list once before opening FriendPopupWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using static Constants;

namespace Window
{
	public class LetterBoxWindow : WindowObject {
		/// <summary>
		/// The letter box, write button and letter list roots, toggled together by ShowWindow.
		/// </summary>
		private List<GameObject> uiBoxList = new List<GameObject>(3);
		/// <summary>
		/// Rows for slot children "01" to "04" that exist.
		/// </summary>
		private List<LetterData> letterDataList = new List<LetterData>(4);
		/// <summary>
		/// Cached letters in server order; the letter on page p, row r sits at (p - 1) * 4 + r.
		/// </summary>
		private List<DLetter> letterList = new List<DLetter>();

		/// <summary>
		/// One-based; hiding resets it to 1 but keeps the cache.
		/// </summary>
		private int currentLetterPage = 1;
		/// <summary>
		/// True until the first successful friend list response.
		/// </summary>
		bool isFirst = true;
		/// <summary>
		/// Cleared before the first LETTER_LIST request, so later shows never refetch, even after a
		/// failed reply.
		/// </summary>
		private bool isLetterFirst = true;
		private UILabel labelPage;
		/// <summary>
		/// Server total from the list response's key "1"; reduced by one per successful delete.
		/// </summary>
		int maxLetterCount = 0;

		/// <summary>
		/// Cache index of the selected letter, or -1 when none.
		/// </summary>
		private int clickedBoxNum = -1;

		public LetterBoxWindow (GameObject uiLetterBox, GameObject uiWriteBtn, GameObject uiLetter)
		{
			uiBoxList.Add(uiLetterBox);
			uiBoxList.Add(uiWriteBtn);
			uiBoxList.Add(uiLetter);

			Transform tr = uiLetterBox.transform.FindChild("Object");
			labelPage = tr.FindChild("Page Label").GetComponent<UILabel>();
			UIEventListener.Get(tr.FindChild("Inven Arrow L").gameObject).onClick = onClickedArrowL;
			UIEventListener.Get(tr.FindChild("Inven Arrow R").gameObject).onClick = onClickedArrowR;

			UIEventListener.Get(uiWriteBtn.transform.FindChild("Btn Write").gameObject).onClick = onClickedWrite;
			uiWriteBtn.transform.FindChild("Btn Write").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A599);

			Transform tr1 = uiLetter.transform;
			for(int i = 1; i <= 4; i++) {
				Transform temp = tr1.FindChild(i.ToString("00"));
				if(temp != null) {
					letterDataList.Add(new LetterData(temp.gameObject ));
				}
			}
		}

		private int maxLetterPage {
			// Four per page: 0 or 4 letters give 1 page, 5 give 2, 9 give 3.
			get { return ((maxLetterCount - 1) / 4) + 1; }
		}

		public override void Destroy ()
		{
		}

		/// <summary>
		/// When the window is already visible it only redraws, so the show-time request logic is
		/// not run again.
		/// </summary>
		public void CustomShowWindow(bool show)
		{
			if(show)
			{
				if(IsShow) {
					UpdateData();
				}
				else {
					ShowWindow(true);
				}
			}
			else {
				ShowWindow(false);
			}
		}

		public override void ShowWindow (bool show)
		{
			foreach(GameObject go in uiBoxList)
			{
				go.SetActive(show);
			}
			if(!show) {
				currentLetterPage = 1;
			}
			else
			{
				if(isLetterFirst)
				{
					isLetterFirst = false;
					SFSObject sendData = SFSObject.NewInstance();  
					sendData.PutByte( "1", (byte)currentLetterPage );
					Protocol.LETTER_LIST.Send( onResponseLetterList, sendData );
				}
			}
			base.ShowWindow(show);
		}

		public override void UpdateData ()
		{
			for(int i = 0; i < letterDataList.Count; i++) {
				// Page 3, row 1 maps to cache index 9.
				int index = (currentLetterPage - 1) * 4 + i;
				if(index < letterList.Count) {
					letterDataList[i].SetData(index, letterList[index]);
				}
				else {
					letterDataList[i].SetActive(false);
				}
			}

			// Refreshes the highlight, then writes a page label such as "2 / 3".
			updateClickedLetter();
			labelPage.text = currentLetterPage +" / "+ maxLetterPage;
		}

		// 쪽지 리드 결과
		private void resultReadLetter()
		{
			// The bound check covers a cache that a delete has shrunk since the click.
			if( clickedBoxNum >= 0 && clickedBoxNum < letterList.Count )
			{
				letterList[clickedBoxNum].read = 1;
			}
		}

		// 아이템 가져오기 결과
		public void ResultGetItem()
		{
			// The row is the cache index modulo four, so index 6 gives row 2.
			int attachNum = clickedBoxNum % 4;
			if( clickedBoxNum >= 0 && attachNum < letterDataList.Count )
			{
				letterDataList[attachNum].ResultGetItem();
			}
			if( clickedBoxNum >= 0 && clickedBoxNum < letterList.Count )
			{
				// Clearing the gift type in the cache keeps the attachment icon off when the page
				// is redrawn.
				letterList[clickedBoxNum].gtype= (byte)QuestEnum.E_GiftType.Default;
			}
		}

		#region Button Listener
		private void onClickedWrite(GameObject go)
		{
			// The first click fetches friends and the reply opens the popup; later clicks reopen
			// it with the names already held.
			if(isFirst) {
				Protocol.LETTER_FRIEND_LIST.Send( onResponseLetterFriendList );
			} else {
				UIManagerBase<LetterUIManager>.Instance.m_FriendPopupWindow.ShowWindow(true);
			}
		}

		private void onClickedArrowL(GameObject go)
		{
			if(currentLetterPage > 1) {
				--currentLetterPage;
				UpdateData();
				SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
			} else {
				GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A152) ,string.Empty );
			}
		}

		private void onClickedArrowR(GameObject go)
		{
			if(currentLetterPage < maxLetterPage) {
				++currentLetterPage;
				SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
                // Once every letter on the server is cached, paging needs no request.
                if (maxLetterCount == letterList.Count)
                {
                    UpdateData();
                    return;
                }

				// request up data
				if(currentLetterPage * 4 > letterList.Count)
				{
					SFSObject sendData = SFSObject.NewInstance();  
					sendData.PutByte( "1", (byte)currentLetterPage );
					Protocol.LETTER_LIST.Send( onResponseLetterList, sendData );
				}
				else {
					UpdateData();
				}
			} else {
				GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A153) ,string.Empty );
			}
		}

		private void updateClickedLetter()
		{
			foreach(LetterData data in letterDataList)
			{
				data.UpdateLetter(clickedBoxNum);
			}
		}

		public void DeleteLetter(int seq)
		{
            // The request runs only from the confirm button, and sends the page number as it is
            // when confirmed.
            GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A328), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A51), delegate(UnityEngine.GameObject go)
            {
                SFSObject sendData = SFSObject.NewInstance();
                sendData.PutInt("1", seq);
                sendData.PutByte("2", (byte)currentLetterPage);
                Protocol.LETTER_DELETE.Send(onResponseLetterDelete, sendData);
            });
		}

		// 1 (int)	삭제할 seq (메일 1개지우기)
		// 2 (byte)	조회할 페이지

		private void onResponseLetterDelete( bool isSuccess, SFSObject sfsObject, ResultCode rCode ) 
		{
			if( isSuccess )
			{
				int seq = sfsObject.GetInt( "1" );
				DSLog.AddDebug( "seq", seq );


				// Drops every cached letter from the current page onward: on page 2 with 9 cached
				// it removes 5 from index 4, and the reply's list refills the cache.
				int index = (currentLetterPage - 1) * 4;
				Constants.Log( index, "부터", letterList.Count - index, "까지 삭제" );
				letterList.RemoveRange( index, letterList.Count - index );

				if( sfsObject.ContainsKey("2") )
				{
					ISFSArray mailList = sfsObject.GetSFSArray( "2" );
					for( int i = 0; i < mailList.Count; i++ )
					{
						DLetter info = new DLetter();
						SFSObjectUtil.setSFSObjectToObjectData( mailList.GetSFSObject( i ), info );
						DSLog.AddDebug( info );
						letterList.Add( info );
					}
				}
				else {
					// With no letters returned, the view steps back one page unless already on the
					// first.
					if( currentLetterPage > 1 )
					{
						currentLetterPage--;
					}
				}

				maxLetterCount--;

				UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.LetterMode = LetterWindow.E_LetterMode.None;
				UpdateData();
				// The selection is cleared only after the redraw has run.
				clickedBoxNum = -1;
			}
			else {
				GlobalMessageBox.Show( rCode.Message, string.Empty );
			}
		}
		#endregion

		#region Server Function

		private void onResponseLetterFriendList (bool isSuccess, SFSObject sfsObject, ResultCode rCode)   
		{
			if(isSuccess) {
				isFirst = false;

				// Friend entries are appended to the popup's list, and the popup is opened even
				// when none arrived, where it shows its empty message.
				if(sfsObject.ContainsKey("1")) {
					ISFSArray letterArray = sfsObject.GetSFSArray("1");
					for(int i = 0; i < letterArray.Count; i++) {
						DLetterFriend info = new DLetterFriend();
						SFSObjectUtil.setSFSObjectToObjectData(letterArray.GetSFSObject(i), info);
						DSLog.AddDebug( info );
						UIManagerBase<LetterUIManager>.Instance.m_FriendPopupWindow.FriendNameData.Add(info);
					}
				}
				UIManagerBase<LetterUIManager>.Instance.m_FriendPopupWindow.ShowWindow(true);
			} 
			else {
				GlobalMessageBox.Show( rCode.Message, string.Empty );
			}
		}
		
		private void onResponseLetterList (bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess) {
				// The total arrives as a byte, so it ranges from 0 to 255.
				byte totalCount = sfsObject.GetByte("1"); 
				DSLog.AddDebug( "totalCount", totalCount );
				maxLetterCount = totalCount;

				// Returned letters are appended to the end of the cache without checking their
				// page.
				if(sfsObject.ContainsKey( "2" )) {
					ISFSArray mailList = sfsObject.GetSFSArray( "2" );
					for(int i = 0; i < mailList.Count; i++) {
						DLetter info = new DLetter();
						SFSObjectUtil.setSFSObjectToObjectData(mailList.GetSFSObject(i), info);
						DSLog.AddDebug( info );
						letterList.Add(info);
					}
				}
				else if ( UIManagerBase<FriendUIManager>.Instance == null ) {
					GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A329) , string.Empty );
				}
				UpdateData();
			}
			else {
				GlobalMessageBox.Show( rCode.Message, string.Empty );
			}
		}
		#endregion

		#region LetterData
		private class LetterData
		{
			private GameObject letterDataGO;
			private GameObject attachGO;
			private GameObject newLetterGO;

			private UISprite letterIcon;
			private UISprite spriteLetter;
			public UILabel LabelDescription;
			public UILabel LabelName;
			private DLetter info;
			private int myTag;

			/// <summary>
			/// Bit flags combined with | on Mode; None is zero.
			/// </summary>
			public enum E_Mode
			{
				None,
				Read = 0x01,
				Item = 0x02,
			}
			private E_Mode mode;
			
			public LetterData(GameObject go) 
			{
				letterDataGO = go;
				
				Transform tr = go.transform;
				attachGO = tr.FindChild("Attachment Icon").gameObject;
				newLetterGO = tr.FindChild("New Letter Icon").gameObject;
				letterIcon = tr.FindChild("Letter Icon").GetComponent<UISprite>();
				spriteLetter = tr.FindChild("Sprite (Letter List)").GetComponent<UISprite>();
				LabelDescription = tr.FindChild("Description Label").GetComponent<UILabel>();
				LabelName = tr.FindChild("Name Label").GetComponent<UILabel>();

				UIEventListener.Get(letterDataGO).onClick = onClickedletter;
			}



			public E_Mode Mode {
				get {
					return mode;
				}
				set {
					mode = value;
					// The Read flag picks the opened icon and hides the new-letter marker.
					if((mode & E_Mode.Read) == E_Mode.Read) {
						letterIcon.spriteName = "Icon_Letter02";
						newLetterGO.SetActive(false);
					} else {
						letterIcon.spriteName = "Icon_Letter01";
						newLetterGO.SetActive(true);
					}

					// The attachment icon follows the Item flag.
					attachGO.SetActive((value & E_Mode.Item) == E_Mode.Item);
				}
			}

			public void SetActive (bool active)
			{
				if(letterDataGO.activeSelf != active) {
					letterDataGO.SetActive(active);
				}
			}

			public void SetData(int tag, DLetter info_)
			{
				// The tag is the letter's cache index, not its row number.
				myTag = tag;

				info = info_;
				SetActive(true);
				// Resetting to None first stops flags from the row's previous letter carrying
				// over.
				Mode = E_Mode.None;

				if(info.read == 1) {
					Mode |= E_Mode.Read;
				}

				if(info.gtype != (byte)QuestEnum.E_GiftType.Default) {
					Mode |= E_Mode.Item;
				}

				LabelName.text = info.name;
				string str = info.content;
				// Previews six characters plus "...", so "Hello there" becomes "Hello ...".
				LabelDescription.text = (str.Length > 6)? (str.Substring(0, 6) + "...") : str;
			}

			private void onClickedletter(GameObject go)
			{
				// LETTER_READ is sent only for unread letters; the row is marked read right away,
				// before any reply.
				if((mode & E_Mode.Read) != E_Mode.Read) {
					SFSObject sendData = SFSObject.NewInstance();
					sendData.PutInt( "1", info.seq );
					Protocol.LETTER_READ.Send( onResponseLetterRead, sendData );
				}

				Mode |= E_Mode.Read;

				UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentDLetterInfo = info;
				UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.LetterMode = LetterWindow.E_LetterMode.Read;
				// Stores the selection through the singleton, then refreshes the highlight on
				// every row.
				UIManagerBase<LetterUIManager>.Instance.m_LetterBoxWindow.clickedBoxNum = myTag;
				UIManagerBase<LetterUIManager>.Instance.m_LetterBoxWindow.updateClickedLetter();
			}

			public void ResultGetItem()
			{
				info.gtype= (byte)QuestEnum.E_GiftType.Default;
				// Assigning Read alone drops the Item flag, which hides the attachment icon.
				Mode = E_Mode.Read;
			}

			public void UpdateLetter(int index)
			{
				// Highlights the row whose tag equals the selected cache index.
				spriteLetter.spriteName = (index == myTag)? "Letter List Selection" : "Letter List";
			}

			#region Server Function
			private void onResponseLetterRead (bool isSuccess, SFSObject sfsObject, ResultCode rCode) {
				if(!isSuccess) {
					GlobalMessageBox.Show( rCode.Message, string.Empty );
				}

				// The cached read flag is set even when the request failed.
				UIManagerBase<LetterUIManager>.Instance.m_LetterBoxWindow.resultReadLetter();
			}
			#endregion
		}
		#endregion
	}
}

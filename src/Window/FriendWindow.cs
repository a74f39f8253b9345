/*
 * Pages through friend costume cards three at a time, in either my-friends or random-friends mode.
 * Each mode's list is fetched from the server on demand and cached per mode. The first UpdateData
 * for a mode creates an empty cache entry and sends the page request. The response appends the
 * entries, stores the total and the page count, and calls UpdateData again to draw the cards. The
 * right arrow fetches more only when the cache does not yet cover the next page. The cards call
 * back into this window to request detail info or to send a friend request, and both requests
 * check the current mode first.
 */
using UnityEngine;
using System.Collections.Generic;
using static Constants;
using Sfs2X.Entities.Data;

namespace Window
{
	public class FriendWindow : WindowObject
	{
		//-------------------------------------------------------------------
		// 오브젝트
		//-------------------------------------------------------------------
		List<GameObject> uiObjList = new List<GameObject>();
		/// <summary>
		/// Three card slots; each pairs a "Player NN" object with its "Char Popup NN" object.
		/// </summary>
		List<FriendCostumeInfo> playerList = new List<FriendCostumeInfo>();

		enum E_Mode { MyFriends, RandomFriends }
		E_Mode mode;
		
		/// <summary>
		/// The presence of a key means that mode's list has been requested. ResetMyFriendsData
		/// removes the my-friends key so the next UpdateData fetches that list again.
		/// </summary>
		Dictionary<E_Mode, List<DFriendCostumeInfo>> costumeDic = new Dictionary<E_Mode, List<DFriendCostumeInfo>>(2);
		
		/// <summary>
		/// The 1-based current page, which is also sent to the server as a byte in each list
		/// request.
		/// </summary>
		byte pageNum;
		/// <summary>
		/// The totals and max pages below are set only by the list responses and stay zero until
		/// one arrives.
		/// </summary>
		int myFriendCount;
		int randomFriendCount;
		int myFriendMaxPage;
		int randomFriendMaxPage;

		ButtonAdvancedHelper btnLeft;
		ButtonAdvancedHelper btnRight;

		/// <summary>
		/// Set by SendProtocol_FriendDetailInfo and read when the detail response arrives, so it
		/// refers to the most recently requested friend.
		/// </summary>
		DFriendCostumeInfo currentCostumeInfo;

		public FriendWindow(GameObject uiArrowL, GameObject uiArrowR, GameObject uiPlayer, GameObject uiBase)
		{
			uiObjList.Add(uiArrowL);
			uiObjList.Add(uiArrowR);
			uiObjList.Add(uiPlayer);
			
			Transform trsPlayer = uiPlayer.transform;
			Transform trsBase = uiBase.transform;
			for (int i=0; i<3;  i++)
			{
				string tag = (i+1).ToString("00");
				playerList.Add( new FriendCostumeInfo(i, trsPlayer.FindChild("Player " + tag), trsBase.FindChild("Char Popup " + tag)) );
			}

			btnLeft = new ButtonAdvancedHelper(uiArrowL.GetComponentInChildren<UIButtonAdvanced>().gameObject);
			btnRight = new ButtonAdvancedHelper(uiArrowR.GetComponentInChildren<UIButtonAdvanced>().gameObject);
			btnLeft.onClick = onClickedArrowL;
			btnRight.onClick = onClickedArrowR;
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// Neither flag hides the window; if already shown in the same mode, only the data is
		/// refreshed and the page is not reset.
		/// </summary>
		public void ShowWindow(bool isMyFriends, bool isRandomFriends)
		{
			// If neither flag is set, the window hides and the mode has already been left
			// unchanged.
			E_Mode prevMode = mode;
			if (isMyFriends)		mode = E_Mode.MyFriends;
			else if (isRandomFriends)	mode = E_Mode.RandomFriends;
			else
			{
				ShowWindow(false);
				return;
			}
			
			// Switching modes while the window is visible resets the page to 1 before redrawing.
			// The same mode keeps its page.
			if(IsShow)	{ if(mode != prevMode) init(); UpdateData(); }
			else		ShowWindow(true);
		}
		
		public override void ShowWindow(bool show)
		{
			foreach(var go in uiObjList)
			{
				// Only objects whose active state differs are toggled.
				if(go.activeSelf != show)	go.SetActive(show);
			}
			
			if(show)	init();
			else
			{
				// Hiding the window also hides every card, so stale cards do not reappear on the
				// next show.
				foreach(var info in playerList)
					info.IsShowObject = false;
			}

			base.ShowWindow(show);
		}

		void init()
		{
			pageNum = 1;
		}

		public override void UpdateData()
		{
			// The empty list is added before the request because the response handlers append
			// straight to costumeDic for their mode and need the key to exist.
			if(!costumeDic.ContainsKey(mode))
			{
				costumeDic.Add(mode, new List<DFriendCostumeInfo>());
				sendProtocol();
				return;
			}
			
			bool isMyFriends = mode==E_Mode.MyFriends? true : false;
			int count = playerList.Count;
			// The first cache index shown on this page: page 2 with 3 slots starts at 3, so the
			// cards show entries 3 to 5.
			int start = (pageNum-1) * count;
			int end = isMyFriends ? myFriendCount : randomFriendCount;
			int maxPage = isMyFriends ? myFriendMaxPage : randomFriendMaxPage;

			for(int i=0; i<playerList.Count; i++)
			{
				int tag = start + i;
				// A card within the server total whose entry is not cached yet is hidden rather
				// than shown.
				if(tag < end)
				{
					if(tag < costumeDic[mode].Count)	playerList[i].Show(costumeDic[mode][tag], isMyFriends);
					else								playerList[i].IsShowObject = false;
				}
				else
				{
					playerList[i].IsShowObject = false;
				}
			}
			
			// The arrow handlers do not check page bounds themselves; only these enable states are
			// tied to the first and last page.
			btnLeft.SetButtonEnable(pageNum > 1);
			btnRight.SetButtonEnable(pageNum < maxPage);
		}

		public void ResetMyFriendsData()
		{
			if(costumeDic.ContainsKey(E_Mode.MyFriends))
			{
				costumeDic[E_Mode.MyFriends].Clear();
				costumeDic.Remove(E_Mode.MyFriends);
			}
		}

		void onClickedArrowL(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
			pageNum--;
			UpdateData();
		}
		
		void onClickedArrowR(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
			pageNum++;
			
			// Fetches when the cache holds fewer entries than the pages so far need. For example,
			// with 3 cached entries, moving to page 2 needs 6, so page 2 is requested and the
			// response redraws.
			if(costumeDic[mode].Count < pageNum * 3)	sendProtocol();
			else										UpdateData();
		}
		
		//------------------------------------------------------------------------------------------------------------------------------------------
		void sendProtocol()
		{
			SFSObject sfsObject = SFSObject.NewInstance();
			// Key "1" carries the page number being requested.
			sfsObject.PutByte("1", pageNum);

			if(mode == E_Mode.MyFriends)	Protocol.FRIEND_LIST_COSTUME.Send(onResponseFriendListCostume, sfsObject);
			else							Protocol.FRIEND_RANDOM.Send(onResponseFriendRandom, sfsObject);
		}
		
		public void SendProtocol_FriendDetailInfo(int fuid, int fcid)
		{
			if(mode == E_Mode.MyFriends)
			{
				// Looks up the cached entry for the clicked card. If no entry matches, no request
				// is sent and currentCostumeInfo becomes null.
				currentCostumeInfo = costumeDic[E_Mode.MyFriends].Find(info=>info.fuid==fuid && info.fcid == fcid);
				if(currentCostumeInfo != null)
				{
					SFSObject sfsObject = SFSObject.NewInstance();
					sfsObject.PutInt("1", fuid);
					sfsObject.PutInt("2", fcid);
					Protocol.FRIEND_INFO.Send(onResponseFriendInfo, sfsObject);
				}
			}
		}
		
		public void SendProtocol_FriendRequest(int fuid, int fcid, string name)
		{
			if(mode == E_Mode.RandomFriends)
			{
				// Only in random mode. The request is sent only from the confirm callback of the
				// message box, and its response is handled by FriendUIManager.
				GlobalMessageBox.Show(name+NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A198), 
				                      NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), 
				                      NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51), 
				                      (GameObject go)=>{
																				SFSObject sfsObject = SFSObject.NewInstance();
																				sfsObject.PutInt("1", fuid);
																				sfsObject.PutInt("2", fcid);
																				Protocol.FRIEND_REQUEST.Send(UIManagerBase<FriendUIManager>.Instance.OnResponseFriendRequest, sfsObject);
																			});
			}
		}	
		
		//------------------------------------------------------------------------------------------------------------------------------------------
		public void UpdateButton(int tag)
		{
			// tag is a card index, and any value that is not a valid index deselects every card.
			for(int i=0;i<playerList.Count;i++)
				playerList[i].IsSelected = (i==tag);
		}
		
		public void UpdateButtonBuddyPoint(int fuid, int fcid)
		{
			if(mode == E_Mode.MyFriends)
			{
				var info = costumeDic[E_Mode.MyFriends].Find(obj=>obj.fuid == fuid && obj.fcid == fcid);
				// Zeroes the buddy value on the cached entry so the next redraw of that card shows
				// the updated value.
				if(info != null)	info.buddy = 0;
			}
		}

		//------------------------------------------------------------------------------------------------------------------------------------------
		void onResponseFriendListCostume(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				// The total friend count comes from key "1" as a byte, and key "2", if present,
				// holds this page's entries.
				myFriendCount = sfsObject.GetByte("1");
				DSLog.AddDebug("myFriendCount", myFriendCount);
							
				// With no entries, the localized notice is shown unless a tutorial is running: it
				// appears when there is no TutorialManager or when it reports no tutorial.
				if(sfsObject.ContainsKey("2"))
				{
					ISFSArray sfsArray = sfsObject.GetSFSArray("2");
					for(int i=0; i<sfsArray.Count; i++)
					{
						DFriendCostumeInfo data = new DFriendCostumeInfo();
						SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), data);	
						DSLog.AddDebug(data);
						costumeDic[E_Mode.MyFriends].Add(data);
					}
				}
				else if(TutorialManager.Instance == null)
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A205), string.Empty, null);
				}
				//튜토리얼용
				else if(!TutorialManager.Instance.IsTutorial)
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A205), string.Empty, null);
				}
				
				// The page count rounds up: 7 friends on 3 cards give (7 + 2) / 3 = 3 pages, and 0
				// friends give 0 pages.
				myFriendMaxPage = (myFriendCount+playerList.Count-1)/playerList.Count;
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			
			// Redraws even after a failure. The cache key already exists, so the redraw does not
			// send another request.
			UpdateData();
		}
		
		void onResponseFriendRandom(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				randomFriendCount = sfsObject.GetByte("1");
				DSLog.AddDebug("randomFriendCount", randomFriendCount);
				
				if(sfsObject.ContainsKey("2"))
				{
					ISFSArray sfsArray = sfsObject.GetSFSArray("2");
					for(int i=0; i<sfsArray.Count; i++)
					{
						DFriendCostumeInfo data = new DFriendCostumeInfo();
						SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), data);
						DSLog.AddDebug(data);
						costumeDic[E_Mode.RandomFriends].Add(data);
					}
				}
				else
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A205), string.Empty, null);
				}
				
				// Same rounding-up page count as for my friends.
				randomFriendMaxPage = (randomFriendCount + playerList.Count - 1) / playerList.Count;
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			
			UpdateData();
		}
		
		void onResponseFriendInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				DFriendDetailInfo _costumeInfo = new DFriendDetailInfo();
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), _costumeInfo);
				DSLog.AddDebug(_costumeInfo);						
	
				// Equipment entries come from key "2"; the list stays empty when that key is
				// absent.
				List<DCharEquip> listCharInfo = new List<DCharEquip>();	
				listCharInfo.Clear();
				if(sfsObject.ContainsKey("2"))
				{
					ISFSArray itemSFSArray = sfsObject.GetSFSArray("2");
					for(int i=0; i<itemSFSArray.Count; i++)
					{
						DCharEquip charInfo = new DCharEquip();
						SFSObjectUtil.setSFSObjectToObjectData(itemSFSArray.GetSFSObject(i), charInfo);
						listCharInfo.Add(charInfo);
					}
				}

				// Hides the friend UI, then opens the detail UI with the cached costume entry, the
				// parsed detail and the equipment list.
				UIManagerBase<FriendUIManager>.Instance.SetActive(false);
				UIManagerBase<FriendInfoUIManager>.Instance.ShowFriendDetailInfo(currentCostumeInfo, _costumeInfo, listCharInfo);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
		}
	}
}

/*
 * Drives the friend management panel's three tabs (friend list, search and incoming requests),
 * each showing its own cached list of friend entries in a draggable bar list. The lists are filled
 * lazily: showing the window fetches the request list once, and the friend list is fetched the
 * first time its tab is rendered. Search, add, delete and accept/refuse actions send SmartFox
 * messages whose replies edit the cached lists and the friend count, then redraw. Most actions
 * edit whichever list belongs to the tab currently selected, so they assume the user acted from
 * that tab.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using DraggableHelperNamespace;
using static Constants;

using static Protocol;

namespace Window
{
	public class FriendManagementWindow : WindowObject
	{

		private GameObject uiManagement;
		private GameObject uiList;

		private enum E_Mode
		{
			Management,
			Search,
			Notice
		}

		/// <summary>
		/// One list per mode. Entries are added on demand by init and UpdateData rather than up
		/// front, so a missing key means that list has not been loaded yet.
		/// </summary>
		private Dictionary<E_Mode, List<DFriendInfo>> friendInfoDic = new Dictionary<E_Mode, List<DFriendInfo>>(Enum.GetNames(typeof(E_Mode)).Length);

		private E_Mode mode;
		private UIInput inputSearchID;
		private UILabel labelFriendCount;
		/// <summary>
		/// Set when the request tab is opened and not reset in this class. Once set, the
		/// new-request badge stays hidden.
		/// </summary>
		private bool isClicked;
		private UICheckboxAdvanced defaultCheckBox;

		private GameObject objFriendSearch;
		private GameObject objNotice;

		/// <summary>
		/// Friend count shown against the cap of 30. The request-list reply sets it from the
		/// server, and accept and delete replies adjust it locally.
		/// </summary>
		private int totalFriend;

		private DraggableBarHelper barHelper;

		public FriendManagementWindow(GameObject uiManagement, GameObject uiList)
		{
			this.uiManagement = uiManagement;
			this.uiList = uiList;

			objFriendSearch = uiManagement.transform.FindChild("Friend Search").gameObject;
			objFriendSearch.transform.FindChild("Btn Search").GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A541);
			inputSearchID = objFriendSearch.GetComponentInChildren<UIInput>();
			inputSearchID.defaultText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A542);

			uiManagement.transform.FindChild("Friend Count").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A540);

			UIEventListener.Get(objFriendSearch.GetComponentInChildren<UIButtonAdvanced>().gameObject).onClick = onClickedFindFriend;

			foreach (UISprite uiPanel in uiManagement.GetComponentsInChildren<UISprite>())
			{
				if (uiPanel.name == "Notice")
				{
					objNotice = uiPanel.gameObject;
					break;
				}
			}

			foreach (UILabel label in uiManagement.GetComponentsInChildren<UILabel>())
			{
				if (label.name == "Page Label")
				{
					labelFriendCount = label;
					break;
				}
			}

			foreach (UICheckboxAdvanced checkbox in uiManagement.GetComponentsInChildren<UICheckboxAdvanced>())
			{
				switch (checkbox.name)
				{
					case "tab 01":
						defaultCheckBox = checkbox;
						// The tab clicks only switch the mode through mMode, which plays the sound
						// and redraws.
						UIEventListener.Get(checkbox.gameObject).onClick = go =>
						{
							mMode = E_Mode.Management;
						};
						foreach (UILabel label in checkbox.transform.GetComponentsInChildren<UILabel>())
						{
							label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A543);
						}
						break;
					case "tab 02":
						UIEventListener.Get(checkbox.gameObject).onClick = go =>
						{
							mMode = E_Mode.Search;
						};
						foreach (UILabel label in checkbox.transform.GetComponentsInChildren<UILabel>())
						{
							label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A544);
						}
						break;
					case "tab 03":
						UIEventListener.Get(checkbox.gameObject).onClick = go =>
						{
							mMode = E_Mode.Notice;
						};
						foreach (UILabel label in checkbox.transform.GetComponentsInChildren<UILabel>())
						{
							label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A545);
						}
						break;
				}
			}

			UITable table = uiList.GetComponent<UITable>();
			UIDraggablePanel dp = uiList.GetComponent<UIDraggablePanel>();
			// The list panel's table and draggable panel back a bar helper that builds rows from
			// FriendUIManager.PrefabBarPath.
			barHelper = new DraggableBarHelper(table, dp, FriendUIManager.PrefabBarPath, false, false);

			TutorialManager.Instance.ShowTutorial(Constants.TutorialEnum.TutorialFriend);
		}

		/// <summary>
		/// Write-only. Assigning the current mode again does nothing, so clicking the selected tab
		/// neither plays a sound nor redraws.
		/// </summary>
		private E_Mode mMode
		{
			set
			{
				if (mode != value)
				{
					mode = value;
					SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
                    if (mode == E_Mode.Notice)
	                {
                        isClicked = true;
	                }

					UpdateData();
				}
			}
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// Each panel is toggled only when its state differs, and showing always resets to the
		/// friend list tab through init.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			if (uiManagement.activeSelf != show)
				uiManagement.SetActive(show);

			if (uiList.activeSelf != show)
				uiList.SetActive(show);

			if (show)
			{
				init();
			}

			base.ShowWindow(show);
		}

		private void init()
		{
			// Writes the field directly, bypassing mMode, so no click sound or redraw happens
			// here.
			mode = E_Mode.Management;
			defaultCheckBox.isChecked = true;

			// The request list is requested only the first time the window is shown; later shows
			// reuse the cached list.
			if (!friendInfoDic.ContainsKey(E_Mode.Notice))
			{
				friendInfoDic.Add(E_Mode.Notice, new List<DFriendInfo>());
				FRIEND_REQUEST_LIST.Send(onResponseFriendRequestList);
			}
		}

		/// <summary>
		/// The first render of the friend list adds an empty list, sends FRIEND_LIST and returns
		/// without drawing. onResponseFriendList then calls this again, finds the key present and
		/// draws. The search tab starts with an empty list until a search reply fills it.
		/// </summary>
		public override void UpdateData()
		{
			if (!friendInfoDic.ContainsKey(mode))
			{
				friendInfoDic.Add(mode, new List<DFriendInfo>());

				if (mode == E_Mode.Management)
				{
					FRIEND_LIST.Send(onResponseFriendList);
					return;
				}

			}

			// The request tab's list must already exist for this line, which init ensures before
			// any render.
			labelFriendCount.text = totalFriend + "/" + 30;
			objFriendSearch.SetActive(mode == E_Mode.Search);
			if (isClicked)
			{
				objNotice.SetActive(false);
			}
			else
			{
				objNotice.SetActive(friendInfoDic[E_Mode.Notice].Count > 0);
			}

			// The mode is passed to the bar helper as an int, so every tab uses the same list UI
			// with per-mode data.
			barHelper.SetData(friendInfoDic[mode], (int)mode, true, false, true);
		}

		/// <summary>
		/// In search mode the row is dropped from the search results before FRIEND_REQUEST is sent,
		/// and the reply is handled by FriendUIManager.OnResponseFriendRequest. In any other mode
		/// the user must confirm in a dialog before FRIEND_DELETE is sent. Both messages carry the
		/// user id under "1" and the second id under "2".
		/// </summary>
		public void SendAddOrDelete(int fuid, int fcid)
		{
			if (mode == E_Mode.Search)
			{
				RemoveFriendInfo(fuid, fcid);

				SFSObject msg = SFSObject.NewInstance();
				msg.PutInt("1", fuid);
				msg.PutInt("2", fcid);

				FRIEND_REQUEST.Send(UIManagerBase<FriendUIManager>.Instance.OnResponseFriendRequest, msg);
			}
			else
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A189), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51), go =>
				{
					SoundManager.Instance.PlayEffect("Effect/UI/button(confirm)", 0);

					SFSObject msg = SFSObject.NewInstance();
					msg.PutInt("1", fuid);
					msg.PutInt("2", fcid);
					FRIEND_DELETE.Send(onResponseFriendDelete, msg);
				});
			}
		}

		public void SendAcceptOrRefuse(int fuid, int fcid, bool isAccept)
		{
			// Accepting is blocked locally at 30 friends; refusing is always sent. Key "3" carries
			// 1 for accept and 0 for refuse.
			if (isAccept && totalFriend >= 30)
			{
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A190), string.Empty);
			}
			else
			{
				SFSObject msg = SFSObject.NewInstance();
				msg.PutInt("1", fuid);
				msg.PutInt("2", fcid);
				msg.PutByte("3", (byte)(isAccept ? 1 : 0));
				FRIEND_REQUEST_PROC.Send(onResponseFriendRequestProc, msg);
			}
		}

		/// <summary>
		/// Works only on the current mode's list. It redraws even when no entry matches.
		/// </summary>
		public void RemoveFriendInfo(int fuid, int fcid)
		{
			DFriendInfo friendInfo = friendInfoDic[mode].Find(info => info.fuid == fuid && info.fcid == fcid);
			if (friendInfo != null)
			{
				friendInfoDic[mode].Remove(friendInfo);
			}

			UpdateData();
		}

		private void onClickedFindFriend(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);

			string friendName = inputSearchID.text;

			// The placeholder text counts as empty, since onResponseFriendSearch puts it back into
			// the input after each search.
			if (string.IsNullOrEmpty(friendName) || friendName == inputSearchID.defaultText)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A207), string.Empty);
				return;
			}

			// 이미 친구리스트에 있는 친구는 검색 안됨
			if (friendInfoDic[E_Mode.Management].Exists(info => info.name == friendName))
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A770), string.Empty);
				return;
			}

			// The name is sent as a UTF string under key "1".
			SFSObject msg = SFSObject.NewInstance();
			msg.PutUtfString("1", friendName);

			FRIEND_SEARCH.Send(onResponseFriendSearch, msg);
		}

		// EXT: FriendSearch
		private void onResponseFriendSearch(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// Each search replaces the previous result. The reply holds at most one entry,
				// under "1".
				friendInfoDic[E_Mode.Search].Clear();

				if (sfsObject.ContainsKey("1"))
				{
					DFriendInfo friendInfo = new DFriendInfo();
					SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), friendInfo);
					Constants.DSLog.AddDebug(friendInfo);
					friendInfoDic[E_Mode.Search].Add(friendInfo);
				}
				else
				{
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A208), string.Empty);
				}

				inputSearchID.text = inputSearchID.defaultText;
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}

			// Redraws even on failure, so the search tab shows the cleared or unchanged list.
			UpdateData();
		}

		// EXT: FriendRequestList
		private void onResponseFriendRequestList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// The friend count arrives as a byte under "1", and pending requests as an array
				// under "2".
				totalFriend = sfsObject.GetByte("1");
				DSLog.AddDebug("totalFriend", totalFriend);

				if (sfsObject.ContainsKey("2"))
				{
					ISFSArray array = sfsObject.GetSFSArray("2");

					for (int i = 0; i < array.Count; i++)
					{
						DFriendInfo noticeInfo = new DFriendInfo();
						SFSObjectUtil.setSFSObjectToObjectData(array.GetSFSObject(i), noticeInfo);
						Constants.DSLog.AddDebug(noticeInfo);
						// Requests are appended, so a second reply would add to the existing
						// entries. This handler does not redraw; the badge updates on the next
						// UpdateData.
						friendInfoDic[E_Mode.Notice].Add(noticeInfo);
					}
				}
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}

		// EXT: FriendList
		private void onResponseFriendList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				if (sfsObject.ContainsKey("1"))
				{
					ISFSArray array = sfsObject.GetSFSArray("1");
					for (int i = 0; i < array.Count; i++)
					{
						DFriendInfo friendInfo = new DFriendInfo();
						SFSObjectUtil.setSFSObjectToObjectData(array.GetSFSObject(i), friendInfo);
						Constants.DSLog.AddDebug(friendInfo);
						friendInfoDic[E_Mode.Management].Add(friendInfo);
					}
				}

				// The loaded list is shared with FriendManager only when that singleton exists.
				if (NonCreateSingleton<FriendManager>.Instance)
				{
					NonCreateSingleton<FriendManager>.Instance.SetFriendListData(friendInfoDic[E_Mode.Management]);
				}
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}

			UpdateData();
		}

		// EXT: FriendDelete
		private void onResponseFriendDelete(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				int fuid = sfsObject.GetInt("1");
				DSLog.AddDebug("fuid", fuid);
				int fcid = sfsObject.GetInt("2");
				DSLog.AddDebug("fcid", fcid);

				// The count is lowered locally instead of being fetched again.
				--totalFriend;

				// Removes the entry from the current tab's list, which is the friend list when the
				// delete came from that tab.
				RemoveFriendInfo(fuid, fcid);

				UIManagerBase<FriendUIManager>.Instance.FriendWindow.ResetMyFriendsData();

				GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A206), string.Empty);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}

		// EXT: FriendRequestProc
		private void onResponseFriendRequestProc(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
                SoundManager.Instance.PlayEffect("Effect/UI/button(confirm)", 0);

				int fuid = sfsObject.GetInt("1");
				DSLog.AddDebug("fuid", fuid);
				int fcid = sfsObject.GetInt("2");
				DSLog.AddDebug("fcid", fcid);
				bool isAccept = sfsObject.GetByte("3") == 1;
				DSLog.AddDebug("isAccept", isAccept);

				if (isAccept)
				{
					// An accept for someone already in the friend list only shows a notice.
					// Otherwise the request entry from the request list is moved into the friend
					// list and the count rises by one.
					DFriendInfo friendInfo = friendInfoDic[E_Mode.Management].Find(info => info.fuid == fuid && info.fcid == fcid);

					if (friendInfo == null)
					{
						++totalFriend;
						friendInfo = friendInfoDic[E_Mode.Notice].Find(info => info.fuid == fuid && info.fcid == fcid);
						++friendInfo.fcount; // 그냥, 추가하기

						friendInfoDic[E_Mode.Management].Add(friendInfo);

						GlobalMessageBox.Show(friendInfo.name + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A497), string.Empty);

						UIManagerBase<FriendUIManager>.Instance.FriendWindow.ResetMyFriendsData();
					}
					else
					{
                        GlobalMessageBox.ButtonColorOK = GlobalMessageBox.E_ButtonColor.BtnGreen;
                        GlobalMessageBox.Show(friendInfo.name + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A767), string.Empty);
					}

					// FriendManager is reset on every successful accept, whether or not the entry
					// was new.
					if (NonCreateSingleton<FriendManager>.Instance)
					{
						NonCreateSingleton<FriendManager>.Instance.Reset();
					}
				}

				// Accepted and refused requests are both removed from the current tab's list,
				// which is the request list when the action came from that tab.
				RemoveFriendInfo(fuid, fcid);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}
	}
}

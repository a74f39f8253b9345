/*
 * Shows the friends who can be picked as a companion, downloads them page by page from the server,
 * and starts the content that is open when Enter is pressed. Two ModeWrapper lists (normal and
 * order-sorted) and a separate cash list hold the downloaded rows, and currentData returns the one
 * that matches the current mode. sendProtocol sends FRIEND_ACCOMPANY_LIST. onResponseAccompanyList
 * appends the rows and calls UpdateData, which redraws the bars or sends another request while a
 * list is still marked first. Dragging the list to its bound also calls sendProtocol to load the
 * next page. The selected bar lives in currentInfo, and onClickedEnter reads its IDs and cash
 * cost.
 */
using static Constants;
using static Constants.InvenEnum;
using static Constants.Localize;
using DraggableHelperNamespace;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    /// <summary>
    /// 함께하기 창 관리 클래스(Friend, TagMatch 씬에서 사용)
    /// </summary>
    public class AccompanyWindow : WindowObject
    {
        /// <summary>
        /// Both DraggableBarHelpers build each row from this prefab path.
        /// </summary>
        private const string PrefabName = "Public/UI/Mission/Mission Friend Bar";
        /// <summary>
        /// This is the expected server page size. A response with fewer rows marks the list as
        /// finished through IsMax.
        /// </summary>
        private const int COUNT_OF_A_PAGE = 10;

        /// <summary>
        /// These values are the keys of infoDic_AccompanyFriends, and onClickedSort toggles between
        /// them.
        /// </summary>
        private enum E_FriendMode
        {
            Normal,
            Order
        }

        /// <summary>
        /// Holds the paging state and all rows downloaded so far for one list. Rows are only
        /// appended, and init is the only thing that clears them.
        /// </summary>
        private class ModeWrapper
        {
            private List<DFriendAccInfo> list = new List<DFriendAccInfo>();

            public ModeWrapper(bool isOrder)
            {
                // OrderNum is 1 for the order list and 0 for the normal list. It is sent as byte
                // key "1" in the request.
                OrderNum = (byte)(isOrder ? 1 : 0);
                init();
            }

            public byte OrderNum
            {
                get;
                private set;
            }
            public bool IsFirst { get; set; }
            public byte PageNum { get; set; }
            public bool IsMax { get; set; }

            public List<DFriendAccInfo> mList { get { return list; } }

            /// <summary>
            /// Returns the wrapper to its not-yet-requested state. IsFirst is set to true, so the
            /// next check sends page 1 without conditions. The list is cleared so the refetched
            /// rows are not appended to the old ones.
            /// </summary>
            public void init()
            {
                IsFirst = true;
                PageNum = 1;
                IsMax = false;
                list.Clear();
            }
        }

        private GameObject uiAccompany;
        private GameObject uiOffset;
        private GameObject uiOffsetCash;
        private UILabel labelTitle;
        private UILabel labelGMTitle; /// GM - 20150703 : 타이틀에 포러스 GM 표시용
        private UILabel labelNoFriend;
        private GameObject label_Obj;
        private E_FriendMode mode = E_FriendMode.Normal;

        /// <summary>
        /// There is one wrapper per mode, so switching modes keeps each list's pages and rows
        /// instead of refetching them.
        /// </summary>
        private Dictionary<E_FriendMode, ModeWrapper> infoDic_AccompanyFriends = new Dictionary<E_FriendMode, ModeWrapper>(2); // 0 : 일반 친구, 1 : order와 색상친구    

        private ButtonAdvancedHelper sortButton;
        private ButtonAdvancedHelper enterButton;
        private ButtonAdvancedHelper closeButton;

        private DraggableBarHelper barHelper;
        private DraggableBarHelper barHelperCash;
        /// <summary>
        /// Filled from response key "2". Its page is sent only on the request that clears its
        /// IsFirst, and nothing in this class increases its PageNum.
        /// </summary>
        private ModeWrapper accompanyFriendsCash; // 캐시 - 특정 원소에 대해서만 사용하기.
        private AccompanyFriendBarInfo currentInfo;

        public AccompanyWindow(GameObject uiAccompany, GameObject uiOffset, GameObject uiOffsetCash)
        {
            this.uiAccompany = uiAccompany;
            this.uiOffset = uiOffset;
            this.uiOffsetCash = uiOffsetCash;
            Transform tr = uiAccompany.transform;
            sortButton = new ButtonAdvancedHelper(tr.FindChild("Btn Sort").gameObject);
            sortButton.onClick = onClickedSort;

            closeButton = new ButtonAdvancedHelper(tr.FindChild("Btn Close").gameObject);
            closeButton.onClick =
                (go) =>
                {
                    SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
                    ShowWindow(false);
                };

            enterButton = new ButtonAdvancedHelper(tr.FindChild("Btn Enter").gameObject);
            enterButton.onClick = onClickedEnter;

            labelTitle = tr.FindChild("Label Title(Friend)").GetComponent<UILabel>();
            labelGMTitle = tr.FindChild("Label Title(GM)").GetComponent<UILabel>();
            label_Obj = tr.FindChild("Label NoFriend").gameObject;
            labelNoFriend = label_Obj.GetComponent<UILabel>();

            UITableAdvanced tableAdvanced = uiOffset.GetComponent<UITableAdvanced>();
            UIDraggableCamera draggableCamera = uiOffset.transform.parent.parent.GetComponent<UIDraggableCamera>();
            tableAdvanced.CallMethodName = "Download";
            draggableCamera.mEventType = UIDraggableCamera.EventType.ResetDown;
            draggableCamera.OnBound = sendProtocol;
            barHelper = new DraggableBarHelper(tableAdvanced, draggableCamera, PrefabName);

            tableAdvanced = uiOffsetCash.GetComponent<UITableAdvanced>();
            draggableCamera = uiOffsetCash.transform.parent.parent.GetComponent<UIDraggableCamera>();
            tableAdvanced.CallMethodName = "Download";
            barHelperCash = new DraggableBarHelper(tableAdvanced, draggableCamera, PrefabName);

            sortButton.ButtonImage = "btnSort";

            infoDic_AccompanyFriends.Add(E_FriendMode.Normal, new ModeWrapper(false));
            infoDic_AccompanyFriends.Add(E_FriendMode.Order, new ModeWrapper(true));
            accompanyFriendsCash = new ModeWrapper(false);
        }

        public AccompanyFriendBarInfo CurrentInfo
        {
            // Before taking the new value, the setter puts the previously selected bar back to
            // AccompanyAble. Assigning null therefore only releases the old selection.
            set
            {
                if (currentInfo != null)
                {
                    currentInfo.mMode = AccompanyFriendBarInfo.E_Mode.AccompanyAble;
                }
                currentInfo = value;
            }
        }

        public int GetAccompanyFUID
        {
            get
            {
                // Returns 0 when nothing is selected. onClickedEnter treats a 0 FUID or FCID as
                // "no companion chosen".
                return currentInfo == null ? 0 : currentInfo.GetFUID;
            }
        }

        public int GetAccompanyFCID
        {
            get
            {
                return currentInfo == null ? 0 : currentInfo.GetFCID;
            }
        }

        public string GetAccompanyFriendImageURL
        {
            get
            {
                return currentInfo == null ? string.Empty : currentInfo.GetFriendURL;
            }
        }

        // GM - 20150703 : 캐시 체크 기능
        public int GetNeedCash
        {
            get
            {
                // Returns 0 with no selection, so the cash comparison in onClickedEnter only
                // blocks when a selected friend needs cash.
                return currentInfo == null ? 0 : currentInfo.GetNeedCash;
            }
        }

        /// <summary>
        /// When true, UpdateData hides both lists, disables sorting and sends no request.
        /// </summary>
        public bool IsSolo
        {
            get;
            set;
        }

        public override void Destroy()
        {
        }

        /// <summary>
        /// Showing resets the mode and the selection but keeps the downloaded rows. Only
        /// DeleteAccompanyFriends clears the rows.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            _goSetActive(uiAccompany, show);
            _goSetActive(uiOffset, show);
            _goSetActive(uiOffsetCash, show);

            if (show)
            {
                init();
            }

            base.ShowWindow(show);
        }

        /// <summary>
        /// Resets only the normal and order lists, so the next UpdateData starts again from page 1.
        /// accompanyFriendsCash is not reset, so its IsFirst stays false and its page is not sent
        /// again.
        /// </summary>
        public void DeleteAccompanyFriends()
        {
            foreach (ModeWrapper m in infoDic_AccompanyFriends.Values)
            {
                m.init();
            }
        }

        private void init()
        {
            mode = E_FriendMode.Normal;
            CurrentInfo = null;
        }

        public override void UpdateData()
        {
            sortButton.SetButtonEnable(!IsSolo);

            if (IsSolo)
            {
                _goSetActive(uiOffset, false);
                _goSetActive(uiOffsetCash, false);
                _goSetActive(label_Obj, true);
                labelNoFriend.text = NGUILocalization.instance.Get(E_LocalizeKey.A889);
            }
            else
            {
                _goSetActive(uiOffset, true);
                _goSetActive(uiOffsetCash, true);
                _goSetActive(label_Obj, false);
                labelNoFriend.text = NGUILocalization.instance.Get(E_LocalizeKey.A774);

                // If either list has never been requested, a request is sent instead of drawing.
                // The response calls UpdateData again, and by then sendProtocol has cleared the
                // IsFirst flags it handled.
                if (currentData.IsFirst || accompanyFriendsCash.IsFirst)
                {
                    sendProtocol();
                }
                else
                {
                    sortButton.ButtonImage = (mode == E_FriendMode.Normal) ? "btnSort" : "btnSortPressed";
                    barHelper.SetData(currentData.mList);
                    barHelperCash.SetData(accompanyFriendsCash.mList);

                    // The selection is dropped every time the lists are redrawn from cached data.
                    CurrentInfo = null;
                }
            }
        }

        /// <summary>
        ///  친구 정보 창 open시 최초 호출 여부 확인
        /// </summary>
        private bool isCheckSendAccompanyFriendsInfo(bool isIncreasePage)
        {
            // The checks run in order. The first call always passes and uses up IsFirst. A
            // finished list (IsMax) refuses. Otherwise only a page-advancing call increases
            // PageNum and passes. Example: after page 1 came back with 10 rows, a drag-bound call
            // sends page 2, while a sort-path call (false) sends nothing.
            if (currentData.IsFirst)
            {
                currentData.IsFirst = false;
                return true;
            }

            if (currentData.IsMax)
            {
                return false;
            }

            if (isIncreasePage)
            {
                currentData.PageNum++;
                return true;
            }

            return false;
        }

        private void onClickedSort(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Close)");
            // The toggle happens before sendProtocol, so currentData already refers to the new
            // mode's list.
            mode = (mode == E_FriendMode.Normal) ? E_FriendMode.Order : E_FriendMode.Normal;
            // If the new mode's list was never fetched, this requests page 1 and the response
            // redraws. Otherwise UpdateData runs at once from the cached rows.
            sendProtocol(UpdateData);
        }

        private void onClickedEnter(GameObject go)
        {
            // The window closes first, then the content of the first visible UI manager in this
            // if-chain is started.
            ShowWindow(false);

            if (MissionUIManager.IsVisible)
            {
                // 보스 미션 시작
                SoundManager.Instance.PlayEffect("Effect/Etc/06.crystal");
                MissionUIManager.Instance.m_StartWindow.StartMission();
            }
            else if (WorldBossUIManager.IsVisible)
            {
                // 월드보스 시작
                SoundManager.Instance.PlayEffect("Effect/Etc/06.crystal");
                WorldBossUIManager.Instance.m_WorldBossEntranceWindow.StartWorldBoss();
            }
            else if (EventDungeonUIManager.IsVisible)
            {
                // 이벤트 던전 시작
                SoundManager.Instance.PlayEffect("Effect/Etc/06.crystal");
                EventDungeonUIManager.Instance.m_EventDungeonWindow.StartMission();
            }
            else if (TagMatchUIManager.IsVisible)
            {
                // 태그 매치 시작
                SoundManager.Instance.PlayEffect("Effect/UI/PVP_Battle_Alarm");

                // For a tag match, the checks run in order: quest data, a selected companion, then
                // an equipped weapon. The first one that fails shows its message and nothing more
                // happens.
                if (TagMatchUIManager.Instance.mQuestData == null)
                {
                    GlobalMessageBox.Show(E_LocalizeKey.A60, E_LocalizeKey.A23);
                }
                else if (GetAccompanyFCID == 0 || GetAccompanyFUID == 0)
                {
                    GlobalMessageBox.Show(E_LocalizeKey.A1112, E_LocalizeKey.A23);
                }
                else if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon))
                {
                    GlobalMessageBox.Show(E_LocalizeKey.A366, E_LocalizeKey.A23);
                }
                else
                {
                    // Action points are spent only when GetItemSize for this item returns zero or
                    // less. The VIP cost is used for VIP players. If UseAP fails, the AP popup is
                    // offered and the method returns.
                    if (InventoryManager.Instance.GetItemSize(311100006, E_InvenItemMode.Common) <= 0)
                    {
                        if (!ActionPointManager.Instance.UseAP(SaveDataManager.Instance.SaveData.IsVIP ?
                            TagMatchUIManager.Instance.mQuestData.NeedVIPActionPoint : TagMatchUIManager.Instance.mQuestData.NeedActionPoint))
                        {
                            GlobalMessageBox.Show(E_LocalizeKey.A309, E_LocalizeKey.A23, E_LocalizeKey.A51,
                                (goYes) =>
                                {
                                    GlobalAPPopupUIManager.ShowUI(true);
                                },
                                null);
                            return;
                        }
                    }
                    // This cash check runs after action points may already have been spent above.
                    if (SaveDataManager.Instance.SaveData.Cash < GetNeedCash)
                    {
                        GlobalMessageBox.Show(E_LocalizeKey.A175, E_LocalizeKey.A176, E_LocalizeKey.A137,
                            (goPurchase) =>
                            {
                                TagMatchUIManager.Instance.m_MoneyInfoWindow.ShowCashBar();
                            },
                            null);
                    }
                    else if (MultiDungeonManager.Instance.SendMatchPvPTag(GetAccompanyFCID, GetAccompanyFUID))
                    {
                        // The state moves to SendMatch only when SendMatchPvPTag returns true.
                        TagMatchUIManager.Instance.mState = TagMatchUIManager.E_State.SendMatch;
                    }
                }
            }
        }

        /// <summary>
        /// Called from UpdateData and as the drag camera's OnBound callback. It passes true, so any
        /// call after the first advances the page. Key "1" carries the order number, "2" the page,
        /// and "3" the cash list page, which is sent only while the cash list is still first.
        /// </summary>
        private void sendProtocol()
        {
            if (isCheckSendAccompanyFriendsInfo(true))
            {
                SFSObject sendObject = SFSObject.NewInstance();
                sendObject.PutByte("1", currentData.OrderNum);
                sendObject.PutByte("2", currentData.PageNum);

                // GM - 20150703 : 캐시 체크.
                if (accompanyFriendsCash.IsFirst)
                {
                    accompanyFriendsCash.IsFirst = false;
                    sendObject.PutByte("3", accompanyFriendsCash.PageNum);
                }

                Protocol.FRIEND_ACCOMPANY_LIST.Send(onResponseAccompanyList, sendObject);
            }
        }

        /// <summary>
        /// This version never advances the page. When no request is needed it runs action directly,
        /// so the caller still gets its refresh without a server round trip.
        /// </summary>
        private void sendProtocol(Action action)
        {
            if (isCheckSendAccompanyFriendsInfo(false))
            {
                SFSObject sendObject = SFSObject.NewInstance();
                sendObject.PutByte("1", currentData.OrderNum);
                sendObject.PutByte("2", currentData.PageNum);

                // GM - 20150703 : 캐시 체크.
                if (accompanyFriendsCash.IsFirst)
                {
                    accompanyFriendsCash.IsFirst = false;
                    sendObject.PutByte("3", accompanyFriendsCash.PageNum);
                }

                Protocol.FRIEND_ACCOMPANY_LIST.Send(onResponseAccompanyList, sendObject);
            }
            else if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// UpdateData is always called at the end, including after a failure message, so the view
        /// reflects whatever rows are already cached.
        /// </summary>
        private void onResponseAccompanyList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                int arrayCount = 0;
                if (sfsObject.ContainsKey("1"))
                {
                    var iSFSArray = sfsObject.GetSFSArray("1");
                    arrayCount = iSFSArray.Count;
                    // Rows from key "1" are appended to the list of the mode that is current when
                    // the response arrives.
                    setFriendData(currentData, iSFSArray);
                }

                // With a page size of 10, a response of 10 rows leaves more pages to fetch, while
                // 3 rows or a missing key "1" (count 0) sets IsMax and stops further paging.
                if (arrayCount == 0 || arrayCount < COUNT_OF_A_PAGE)
                {
                    currentData.IsMax = true;
                }

                // The no-friend label is shown only when the current list holds no rows at all,
                // counting every page, not just this response.
                bool bActiveObj = currentData.mList.Count <= 0;
                _goSetActive(label_Obj, bActiveObj);

                if (sfsObject.ContainsKey("2"))
                {
                    var iSFSArray = sfsObject.GetSFSArray("2");
                    setFriendData(accompanyFriendsCash, iSFSArray);
                }
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }

            UpdateData();
        }

        /// <summary>
        /// Looks up the wrapper for mode on every access, so it follows each toggle made by
        /// onClickedSort.
        /// </summary>
        private ModeWrapper currentData { get { return infoDic_AccompanyFriends[mode]; } }

        /// <summary>
        /// Each array element is copied into a new DFriendAccInfo and appended. Existing rows are
        /// never removed here.
        /// </summary>
        private void setFriendData(ModeWrapper wrapper, ISFSArray array)
        {
            for (int i = 0; i < array.Count; i++)
            {
                DFriendAccInfo data = new DFriendAccInfo();
                SFSObjectUtil.setSFSObjectToObjectData(array.GetSFSObject(i), data);
                wrapper.mList.Add(data);
            }
        }

        public override void OnLocalize()
        {
            sortButton.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A368);
            labelTitle.text = LanguageUtil.ToText(E_LocalizeKey.A607);
            labelGMTitle.text = LanguageUtil.ToText(E_LocalizeKey.A1891);
            closeButton.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A137);

            // The Enter text depends on whether the tag match UI is visible when localization
            // runs.
            enterButton.ButtonText = LanguageUtil.ToText(TagMatchUIManager.IsVisible ? E_LocalizeKey.A1106 : E_LocalizeKey.A606);

            if (currentInfo != null)
            {
                currentInfo.OnLoclize();
            }
        }
    }
}

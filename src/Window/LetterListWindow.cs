/*
 * Shows one of three mail lists (cheer, friend, present), chosen by the tab window's current mode.
 * Each list is fetched from the server once and then cached. UpdateData is the hub: on the first
 * visit to a mode it creates that mode's empty list and sends MAIL_LIST, and the reply fills the
 * list and calls UpdateData again, which now renders it and sets the title, notice, button and
 * empty-list label. The get-all button sends MAIL_GET_ALL; its reply stores the new point totals,
 * shows the amount gained, and then refetches or re-renders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Protocol;
using DraggableHelperNamespace;
using Sfs2X.Entities.Data;
using static Constants.QuestEnum;

namespace Window
{
    public class LetterListWindow : WindowObject
    {
        /// <summary>
        /// Root of the scrollable list; ShowWindow toggles it together with uiListBG.
        /// </summary>
        GameObject uiList;
        GameObject uiListBG;

        // UI
        UILabel labelTitle;
        /// <summary>
        /// Shows the mode's empty-list message; SetCheckMailLabel fills and toggles it.
        /// </summary>
        UILabel labelNotice;

        ButtonAdvancedHelper btnGetAll;

        DraggableBarHelper barHelper;

        #region MailInfo
        /// <summary>
        /// Per-mode caches. Null means not fetched yet. checkSendProtocol replaces null with an
        /// empty list and triggers one request, so a non-null empty list means fetched with no
        /// mail, or still waiting for the reply.
        /// </summary>
        List<DMailCheerInfo> infoList_Action;
        List<DMailBuddyInfo> infoList_Buddy;
        List<DMailGiftInfo> infoList_Gift;
        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so the localization instance must
        /// exist whenever this window is constructed. The texts are looked up once and are not
        /// refreshed later.
        /// </summary>
        readonly string NOT_FRIEND_TEXT = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A777);
        readonly string NOT_PRESENT_TEXT = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A778);
        readonly string NOT_CHEER_TEXT = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A779);
        UILabel labelMailList;
        // Constructor
        public LetterListWindow(GameObject uiList, GameObject uiListBG)
        {
            // 데이터 저장
            this.uiList = uiList;
            this.uiListBG = uiListBG;

            // UI
            foreach (var label in uiListBG.GetComponentsInChildren<UILabel>())
            {
                // Labels are found by GameObject name; a child with any other name is skipped and
                // leaves its field null.
                switch (label.name)
                {
                    case "Label Notice" : labelNotice = label; break;
                    case "Label Title" : labelTitle = label; break;
                    case "Label Check MailList":
                         labelMailList = label; break;
                }
            }
            foreach (var button in uiListBG.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch(button.name)
                {
                    case "Btn Get All" :
                        // Wires the click to onClickedBtnGetAll and sets the caption once, at
                        // construction.
                        btnGetAll = new ButtonAdvancedHelper(button.gameObject, "BtnYellow", "BtnGray");
                        btnGetAll.onClick = onClickedBtnGetAll;
                        button.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A602);
                        break;
                }
            }

            // barHelper
            UIDraggablePanel uiDragPanel = uiList.GetComponent<UIDraggablePanel>();
            // Binds the helper to the table inside the draggable panel; UpdateData later calls
            // SetData with whichever cached list matches the mode.
            barHelper = new DraggableBarHelper(uiDragPanel.GetComponentInChildren<UITableAdvanced>(), uiDragPanel, "Public/UI/Letter/Present 01", true, false);
        }

        /// <summary>
        /// The mode is not stored here but read from the tab window on every access. Each method
        /// therefore acts on the tab selected at the moment it runs, including when a server reply
        /// arrives after the user switched tabs.
        /// </summary>
        private LetterTabWindow.E_TabMode mode
        { get { return UIManagerBase<LetterUIManager>.Instance.m_LetterTabWindow.mTabMode; } }

        public override void Destroy(){}

        /// <summary>
        /// When the window is already visible, only the content is refreshed; otherwise the window
        /// is activated. Hiding always goes through ShowWindow(false).
        /// </summary>
        public void CustomShowWindow(bool show)
        {
            if (show)
            {
                if (IsShow)
                    UpdateData();
                else
                    ShowWindow (true);
            }
            else
                ShowWindow(false);
        }

        public override void ShowWindow(bool show)
        {
            // SetActive is called only when the state actually changes.
            if (uiList.activeSelf != show)
                uiList.SetActive(show);
            if (uiListBG.activeSelf != show)
                uiListBG.SetActive (show);

            base.ShowWindow (show);
        }

        public override void UpdateData()
        {
            // First visit to a mode: nothing is rendered yet, only the request is sent. The
            // MAIL_LIST reply calls back into UpdateData, and because the list now exists, the
            // else branch renders it.
            bool requestProtocol = checkSendProtocol ();
            if (requestProtocol)
                sendProtocol ();
            else
            {
                // Letter mode matches no case, so nothing is rendered; LetterTabWindow hides this
                // window in that mode.
                switch (mode)
                {
                    case LetterTabWindow.E_TabMode.Cheer:
                        barHelper.SetData<DMailCheerInfo>(infoList_Action, 0, true, false, true);

                        labelTitle.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A337);
                        labelNotice.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A340);
                        btnGetAll.SetActive(true);
                        // Get-all is enabled only when the list has at least one entry.
                        btnGetAll.SetButtonEnable(infoList_Action.Count > 0);
                        break;
                    case LetterTabWindow.E_TabMode.Friend:
                        barHelper.SetData<DMailBuddyInfo>(infoList_Buddy, 0, true, false, true);

                        labelTitle.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A338);
                        labelNotice.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A341);
                        btnGetAll.SetActive(true);
                        btnGetAll.SetButtonEnable(infoList_Buddy.Count > 0);
                        break;
                    case LetterTabWindow.E_TabMode.Present:
                        barHelper.SetData<DMailGiftInfo>(infoList_Gift, 0, true, false, true);

                        labelTitle.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A339);
                        labelNotice.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A342);
                        // Present has no bulk claim: the button is hidden, and onClickedBtnGetAll
                        // returns for this mode anyway.
                        btnGetAll.SetActive(false);
                        btnGetAll.SetButtonEnable(infoList_Gift.Count > 0);
                        break;
                }
            }
            // This also runs on the request path, where the list was just created empty, so the
            // empty-list message shows until the reply re-renders.
            SetCheckMailLabel();
        }

        /// <summary>
        /// Shows the mode's no-mail text only when its list is empty, and returns that text. In
        /// Letter mode it leaves the label untouched and returns an empty string.
        /// </summary>
        string SetCheckMailLabel()
        {
            switch (mode)
            {
                case LetterTabWindow.E_TabMode.Cheer:
                    labelMailList.gameObject.SetActive(infoList_Action.Count <= 0);
                    string notCheerText = NOT_CHEER_TEXT;
                    labelMailList.text = notCheerText;

                    return notCheerText;

                case LetterTabWindow.E_TabMode.Friend:
                    labelMailList.gameObject.SetActive(infoList_Buddy.Count <= 0);
                    string notFriendText = NOT_FRIEND_TEXT;
                    labelMailList.text = notFriendText;

                    return notFriendText;

                case LetterTabWindow.E_TabMode.Present:
                    labelMailList.gameObject.SetActive(infoList_Gift.Count <= 0);
                    string notPresentText = NOT_PRESENT_TEXT;
                    labelMailList.text = notPresentText;

                    return notPresentText;

                default:
                    return string.Empty;
            }
        }

        #region Protocol
        /// <summary>
        /// Returns true once per mode for the life of this window, because the null list is
        /// replaced with an empty one and nothing sets it back to null. Letter mode always returns
        /// false.
        /// </summary>
        bool checkSendProtocol()
        {
            switch (mode)
            {
                case LetterTabWindow.E_TabMode.Cheer:
                    if (infoList_Action == null)
                    {
                        infoList_Action = new List<DMailCheerInfo>();
                        return true;
                    }
                    else
                        return false;
                case LetterTabWindow.E_TabMode.Friend:
                    if (infoList_Buddy == null)
                    {
                        infoList_Buddy = new List<DMailBuddyInfo>();
                        return true;
                    }
                    else
                        return false;
                case LetterTabWindow.E_TabMode.Present:
                    if (infoList_Gift == null)
                    {
                        infoList_Gift = new List<DMailGiftInfo>();
                        return true;
                    }
                    else
                        return false;
            }
            return false;
        }

        void sendProtocol()
        {
            SFSObject data = SFSObject.NewInstance();
            // The mode's enum value is the server's list type: Cheer 0, Present 1, Friend 2,
            // matching the cases in onResponseMailList. For example, the Friend tab sends 2 and
            // the reply fills infoList_Buddy.
            data.PutByte("1", (byte)mode);
            MAIL_LIST.Send(onResponseMailList, data);
        }

        /// <summary>
        /// Searches for seq only in the current mode's list. An unknown seq returns without
        /// re-rendering. A removal re-renders from the cache without a server request, since the
        /// list is non-null.
        /// </summary>
        public void RemoveData(int seq_)
        {
            switch (mode)
            {
                case LetterTabWindow.E_TabMode.Cheer:
                    DMailCheerInfo cheerInfo = infoList_Action.Find(info => info.seq == seq_);
                    if (cheerInfo == null)
                        return;
                    infoList_Action.Remove(cheerInfo);
                    break;
                case LetterTabWindow.E_TabMode.Friend:
                    DMailBuddyInfo buddyInfo = infoList_Buddy.Find(info => info.seq == seq_);
                    if (buddyInfo == null)
                        return;
                    infoList_Buddy.Remove(buddyInfo);
                    break;
                case LetterTabWindow.E_TabMode.Present:
                    DMailGiftInfo giftInfo = infoList_Gift.Find(info => info.seq == seq_);
                    if (giftInfo == null)
                        return;
                    infoList_Gift.Remove(giftInfo);
                    break;
            }
            UpdateData();
        }
        #endregion
        #region Event
        void onClickedBtnGetAll(GameObject go)
        {
            switch (mode)
            {
                case LetterTabWindow.E_TabMode.Cheer:
                    // Claiming cheer mail raises action points (see the type 0 reply), so the
                    // claim is refused with a message while the points are full.
                    if (ActionPointManager.Instance.IsFullAP)
                    {
                        GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A333));
                        return;
                    }
                    break;
                case LetterTabWindow.E_TabMode.Friend:

                    break;
                // Present and Letter send nothing.
                default:
                    return;
            }

            SFSObject data = SFSObject.NewInstance(); 
            data.PutByte("1", (byte)mode);
            MAIL_GET_ALL.Send(onResponseMailGetAll, data);
        }
        #endregion
        #region OnResponse
        void onResponseMailList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The list is chosen by the type byte in the reply, not by the current mode, so a
                // late reply still fills the matching cache. The UpdateData afterwards renders
                // whichever tab is current.
                byte type = sfsObject.GetByte("1");
                Constants.DSLog.AddDebug("type", type);
                switch (type)
                {
                    case 0:
                        // Cleared before filling, so a repeated reply replaces the entries rather
                        // than appending. A reply without key "2" leaves the list empty.
                        infoList_Action.Clear();

                        if (sfsObject.ContainsKey("2"))
                        {
                            ISFSArray buddies = sfsObject.GetSFSArray("2");
                            for (int i = 0; i < buddies.Count; i++)
                            {
                                DMailCheerInfo buddyData = new DMailCheerInfo();
                                SFSObjectUtil.setSFSObjectToObjectData(buddies.GetSFSObject(i), buddyData);
                                Constants.DSLog.AddDebug(buddyData);
                                infoList_Action.Add(buddyData);
                            }

                            // Sorted ascending by update_dt, so the entry with the smallest value
                            // is shown first.
                            infoList_Action.Sort(delegate(DMailCheerInfo a, DMailCheerInfo b) { return a.update_dt.CompareTo(b.update_dt); });
                        }
                        break;
                    case 1:
                        infoList_Gift.Clear();

                        if (sfsObject.ContainsKey("2"))
                        {
                            ISFSArray buddies = sfsObject.GetSFSArray("2");
                            for (int i = 0; i < buddies.Count; i++)
                            {
                                DMailGiftInfo buddyData = new DMailGiftInfo();
                                SFSObjectUtil.setSFSObjectToObjectData(buddies.GetSFSObject(i), buddyData);
                                Constants.DSLog.AddDebug(buddyData);
                                infoList_Gift.Add(buddyData);
                            }

                            infoList_Gift.Sort(delegate(DMailGiftInfo a, DMailGiftInfo b) { return a.update_dt.CompareTo(b.update_dt); });
                        }
                        break;
                    case 2:
                        infoList_Buddy.Clear();

                        if (sfsObject.ContainsKey("2"))
                        {
                            ISFSArray buddies = sfsObject.GetSFSArray("2");
                            for (int i = 0; i < buddies.Count; i++)
                            {
                                DMailBuddyInfo buddyData = new DMailBuddyInfo();
                                SFSObjectUtil.setSFSObjectToObjectData(buddies.GetSFSObject(i), buddyData);
                                Constants.DSLog.AddDebug(buddyData);
                                infoList_Buddy.Add(buddyData);
                            }

                            infoList_Buddy.Sort(delegate(DMailBuddyInfo a, DMailBuddyInfo b) { return a.update_dt.CompareTo(b.update_dt); });
                        }
                        break;
                }

                UpdateData();
            }
            else
                GlobalMessageBox.Show(rCode.Message);
        }

        void onResponseMailGetAll(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                byte type = sfsObject.GetByte("1");
                Constants.DSLog.AddDebug("type", type);
                // The click handler never sends a get-all for Present, so a type 1 reply is logged
                // and dropped without any refresh.
                if (type == 1)
                {
                    Constants.LogError("type 이 1(선물)이 올 수는 없습니다.");
                    return;
                }

                if (type == 0)
                {
                    infoList_Action.Clear();

                    int actionPoint = sfsObject.GetInt("2");
                    long actionPointTime = sfsObject.GetLong("3");

                    Constants.DSLog.AddDebug("actionPoint", actionPoint);
                    Constants.DSLog.AddDebug("actionPointTime", actionPointTime);
                    // The gain is taken before the manager is overwritten. For example, 5 current
                    // and 12 from the server gives 7 in the reward popup; assigning first would
                    // give 0.
                    int plusAP = actionPoint - ActionPointManager.Instance.CurrentAP;

                    ActionPointManager.Instance.ActionPoint = actionPoint;
                    ActionPointManager.Instance.ActionPointTime = actionPointTime;

                    Reward reward = new Reward(null, Reward.E_Mode.RewardItem);
                    reward.SetItem(plusAP, 0, E_GiftType.ActionPoint);

                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A334), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, reward);
                }
                else if (type == 2)                                                                                     
                {
                    infoList_Buddy.Clear();

                    int buddyPoint = sfsObject.GetInt("2");
                    Constants.DSLog.AddDebug("buddyPoint", buddyPoint);
                    // Same order as the action point branch: difference first, then store. For
                    // example, 30 stored and 45 received shows a gain of 15.
                    int plusBP = buddyPoint - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint;

                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = buddyPoint;

                    Reward reward = new Reward(null, Reward.E_Mode.RewardItem);
                    reward.SetItem(plusBP, 0, E_GiftType.BuddyPoint);

                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A355), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), null, reward);
                }

                // The currency display is refreshed for either type. In Cheer mode the list is
                // fetched again from the server; in Friend mode the cleared cache is rendered
                // directly.
                UIManagerBase<LetterUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
                if (mode == LetterTabWindow.E_TabMode.Cheer)
                    sendProtocol();
                else
                    UpdateData();
            }
            else
                GlobalMessageBox.Show(rCode.Message);
        }
        #endregion
    }
}

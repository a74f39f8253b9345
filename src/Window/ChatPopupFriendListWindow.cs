/*
 * Paged popup listing either friends or guild members. UpdateData shows a cached page when it has
 * one; otherwise it sends FRIEND_LIST or GUILD_MY for curPage. The response handlers store that
 * page in friendInfoDic and redraw only if it is still the current page. mFriendListMode should be
 * set before UpdateData, because it picks both the protocol and the title. Hiding or destroying
 * the window clears the cache and resets to page 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Localize = Constants.Localize;

namespace Window
{
    public class ChatPopupFriendListWindow : WindowObject
    {
        private GameObject uiPopupFriend = null;

        private ButtonAdvancedHelper btnExit = null;
        private ButtonAdvancedHelper btnL = null;
        private ButtonAdvancedHelper btnR = null;

        private UILabel labelTitleInfo = null;
        private UILabel labelNoFriend = null;
        private UILabel labelPage = null;

        private GameObject goLabelNoFriend = null;

        /// <summary>
        /// Pages are 1-based. maxPage comes from the server replies and limits the right arrow.
        /// </summary>
        private int curPage = 1;
        private int maxPage = 1;
        // Page the response being handled was requested for.
        private int responsePage = 1;

        public enum E_FriendListMode
        {
            Friend,
            Guild,
        }

        private E_FriendListMode friendListMode;
        /// <summary>
        /// There is a setter only; besides storing the mode it rewrites the title with a gold color
        /// tag, so it needs the constructor to have found labelTitleInfo.
        /// </summary>
        public E_FriendListMode mFriendListMode
        {
            set
            {
                friendListMode = value;

                labelTitleInfo.text = "[ffb400]" + Localize.GetText(friendListMode == E_FriendListMode.Friend ? Localize.E_LocalizeKey.A607 : Localize.E_LocalizeKey.A1191);
            }
        }

        private DraggableHelperNamespace.DraggableBarHelper barHelper;

        /// <summary>
        /// Keyed by page number. Any entry, even an empty list, means that page has been answered
        /// and will not be requested again until the cache is cleared.
        /// </summary>
        private Dictionary<int, List<DFriendInfo>> friendInfoDic = new Dictionary<int, List<DFriendInfo>>();

        private readonly string PREFAB_FRIEND_BAR_PATH = "Public/UI/Chat/friendBar";

        public ChatPopupFriendListWindow(GameObject uiPopupFriend)
        {
            this.uiPopupFriend = uiPopupFriend;
            Transform trBase = uiPopupFriend.transform.FindChild("base");
            labelTitleInfo = trBase.FindChild("labelTitleInfo").GetComponent<UILabel>();
            labelNoFriend = trBase.FindChild("labelNoFriend").GetComponent<UILabel>();
            labelNoFriend.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A774);
            goLabelNoFriend = labelNoFriend.gameObject;

            btnExit = new ButtonAdvancedHelper(trBase.FindChild("btnExit").gameObject);
            btnExit.onClick = delegate(GameObject go)
            {
                SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
                ShowWindow(false);
            };

            Transform trPage = trBase.FindChild("Page");
            labelPage = trPage.FindChild("Label Page").GetComponent<UILabel>();

            btnL = new ButtonAdvancedHelper(trPage.FindChild("Btn Arrow L").gameObject);
            btnL.onClick = onClickedBtnL;

            btnR = new ButtonAdvancedHelper(trPage.FindChild("Btn Arrow R").gameObject);
            btnR.onClick = onClickedBtnR;

            // UIDraggablePanel
            UIDraggablePanel draggablePanel = trBase.FindChild("friendList").GetComponent<UIDraggablePanel>();

            // UITableAdvanced
            UITableAdvanced table = draggablePanel.GetComponentInChildren<UITableAdvanced>();
            barHelper = new DraggableHelperNamespace.DraggableBarHelper(table, draggablePanel, PREFAB_FRIEND_BAR_PATH);
            // The no-friend label starts hidden and is shown only once an empty first page is
            // known.
            _goSetActive(goLabelNoFriend, false);
        }

        public override void Destroy()
        {
            init();
        }

        public override void ShowWindow(bool show)
        {
            uiPopupFriend.SetActive(show);

            if (show == false)
            {
                // Closing drops all cached pages, so the next open fetches from page 1 again.
                init();
            }

            base.ShowWindow(show);
        }

        void init()
        {
            friendInfoDic.Clear();
            curPage = maxPage = 1;
        }

        public override void UpdateData()
        {
            // 인포를 받아 온 적이 있으면 바로 띄워 준다
            if (friendInfoDic.ContainsKey(curPage))
            {
                barHelper.SetData(friendInfoDic[curPage]);
                // The no-friend label appears only for an empty page 1; an empty later page just
                // shows an empty list.
                _goSetActive(goLabelNoFriend, (curPage == 1 && friendInfoDic[curPage].Count == 0));
            }
            else
            {
                // While the request is out, the bar list is not touched and keeps whatever it
                // showed before.
                sendProtocol();
                _goSetActive(goLabelNoFriend, false);
            }

            // For example, page 1 of 3 disables the left arrow, enables the right arrow and shows
            // "1 / 3".
            btnL.SetButtonEnable(curPage > 1);
            btnR.SetButtonEnable(curPage < maxPage);

            labelPage.text = curPage + " / " + maxPage;
        }

        void sendProtocol()
        {
            SFSObject dataObject = SFSObject.NewInstance();

            switch (friendListMode)
            {
                case E_FriendListMode.Friend:
                    dataObject.PutInt("1", curPage);
                    // The page is copied into a local for the lambda, so a page change before the
                    // reply arrives does not change where the reply is stored. The lambda sets
                    // responsePage just before the handler reads it.
                    int friendPage = curPage;
                    Protocol.FRIEND_LIST.Send((s, o, r) => { responsePage = friendPage; onResponseFriendList(s, o, r); }, dataObject);
                    break;
                case E_FriendListMode.Guild:
                    // Guild requests send a byte 0 under key "1" and the page under key "2";
                    // friend requests send only the page under "1".
                    dataObject.PutByte("1", (byte)0);
                    dataObject.PutInt("2", curPage);
                    int guildPage = curPage;
                    Protocol.GUILD_MY.Send((s, o, r) => { responsePage = guildPage; reqGuildMyInfo(s, o, r); }, dataObject);
                    break;
            }
        }

        void onClickedBtnL(GameObject go)
        {
            // Each arrow moves one page and redraws; a page that is not cached triggers a request.
            curPage--;
            UpdateData();
        }

        void onClickedBtnR(GameObject go)
        {
            curPage++;
            UpdateData();
        }

        void reqGuildMyInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // A reply for a page already in the cache shows an error message and closes the
            // window, which also clears the cache.
            if(friendInfoDic.ContainsKey(responsePage))
            {
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A60, Localize.E_LocalizeKey.A23);
                ShowWindow(false);
                return;
            }

            if(isSuccess)
            {
                // maxPage changes only when key "6" is present. The members come from array "7",
                // and each guild entry is converted into a DFriendInfo.
                if (sfsObject.ContainsKey("6"))
                    maxPage = sfsObject.GetInt("6");

                List<DFriendInfo> list = new List<DFriendInfo>();

                if (sfsObject.ContainsKey("7"))
                {
                    var data = sfsObject.GetSFSArray("7");

                    for(int i = 0; i < data.Count; ++i)
                    {
                        DGuildChar dGuildChar = new DGuildChar();
                        SFSObjectUtil.setSFSObjectToObjectData(data.GetSFSObject(i), dGuildChar);

                        list.Add(dGuildChar.GetFriendInfo());
                    }
                }

                // Only a successful guild reply is cached; a failed one leaves the page uncached.
                friendInfoDic.Add(responsePage, list);
                if (responsePage == curPage)
                    UpdateData();
            }
            else
            {
                // When the character's guild is not found, the saved guild ID and position are
                // cleared. After that, the error is shown, the window closes and the chat base
                // window refreshes its buttons.
                if(rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
                {
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = 0;
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition = Constants.GuildEnum.E_GuildPosition.None;
                }

                GlobalMessageBox.Show(rCode.Message, string.Empty);

                ShowWindow(false);

                UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.UpdateButton();
            }
        }

        void onResponseFriendList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if(friendInfoDic.ContainsKey(responsePage))
            {
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A60, Localize.E_LocalizeKey.A23);
                ShowWindow(false);
                return;
            }

            // Unlike the guild handler, a failed friend reply still caches an empty list for the
            // page, so it is not requested again until the cache is cleared.
            List<DFriendInfo> list = new List<DFriendInfo>();

            if(isSuccess)
            {
                if(sfsObject.ContainsKey("1"))
                {
                    var data = sfsObject.GetSFSArray("1");

                    for(int i = 0; i < data.Count; ++i)
                    {
                        DFriendInfo info = new DFriendInfo();
                        SFSObjectUtil.setSFSObjectToObjectData(data.GetSFSObject(i), info);
                        list.Add(info);
                    }
                }
                // Here the page count is read from key "2" and the friends from array "1".
                if (sfsObject.ContainsKey("2"))
                    maxPage = sfsObject.GetInt("2");
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty);
            }

            friendInfoDic.Add(responsePage, list);
            if (responsePage == curPage)
                UpdateData();
        }
    }
}

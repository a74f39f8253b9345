/*
 * Shows one page of a guild's board: a notice bar plus a fixed set of post bars, with page arrows
 * and buttons to write a notice or a post. Showing the window resets to page 1 and requests the
 * list. The reply handler reqList fills the bars, records the page count and calls UpdateData to
 * redraw the page label and button states. Writing and deleting use their own requests and, on
 * success, request the list again. currentPage, maxPage and isFirstSendNotice are shared by all
 * these paths and go out with every list request.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Window
{
    public class GuildForumWindow : WindowObject
    {
        private GameObject uiGuildForum;

        private ButtonAdvancedHelper btnLeft;
        private ButtonAdvancedHelper btnRight;
        private ButtonAdvancedHelper btnNotice;
        private ButtonAdvancedHelper btnWrite;
        private UILabel labelPage;
        private GameObject goDefaultText;

        private UITable table;
        /// <summary>
        /// Pool of post bars built once in the constructor; its size, not the server, fixes how
        /// many posts one page can show.
        /// </summary>
        private List<GuildPostBarHelper> postList = new List<GuildPostBarHelper>();

        private GuildPostBarHelper noticeBar;

        /// <summary>
        /// 1-based page index sent with each list request; the arrow handlers keep it within
        /// 1..maxPage.
        /// </summary>
        private int currentPage = 1;
        private int maxPage = 1;
        /// <summary>
        /// While true, the list request asks for the notice as well; it is cleared only when a
        /// reply comes back without a notice.
        /// </summary>
        private bool isFirstSendNotice = true;

        public GuildForumWindow(GameObject uiGuildForum)
        {
            this.uiGuildForum = uiGuildForum;

            var ui = uiGuildForum.transform.FindChild("base");
            ui.FindChild("Label (Title)").GetComponent<UILabel>().text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1136);// 자유게시판
            labelPage = ui.FindChild("Label (Page)").GetComponent<UILabel>();
            btnLeft = new ButtonAdvancedHelper(ui.FindChild("btn Left").gameObject);
            btnRight = new ButtonAdvancedHelper(ui.FindChild("btn Right").gameObject);
            btnNotice = new ButtonAdvancedHelper(ui.FindChild("Btn Notice").gameObject);
            btnWrite = new ButtonAdvancedHelper(ui.FindChild("Btn Write").gameObject);

            btnNotice.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1137);// 공지사항
            btnWrite.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1138);// 글쓰기

            btnLeft.onClick = onClickedBtnLeft;
            btnRight.onClick = onClickedBtnRight;
            btnNotice.onClick = onClickNotice;
            btnWrite.onClick = onClickWrite;

            var noticeUI = ui.FindChild("Notice Bar");
            // The notice bar gets no delete callback and its delete control is hidden, so it never
            // reaches onDeletePost.
            noticeBar = new GuildPostBarHelper(noticeUI.gameObject, null);
            noticeBar.SetDeleteActive(false);

            // Placeholder label shown in the notice bar while there is no notice; reqList toggles
            // it.
            var defaultLabel = noticeUI.FindChild("bar").FindChild("Label (DefaultText)").GetComponent<UILabel>();
            defaultLabel.text = _getText(Constants.Localize.E_LocalizeKey.A1207); // 길드의 공지를 적어주세요!
            goDefaultText = defaultLabel.gameObject;


            var list = ui.FindChild("list");
            // Bars are looked up by two-digit name, so a list with three children expects "Guild
            // Post Bar 01" to "Guild Post Bar 03"; each starts hidden until data arrives.
            for (int i = 1; i <= list.childCount; i++)
            {
                postList.Add(new GuildPostBarHelper(list.FindChild("Guild Post Bar " + i.ToString("00")).gameObject, onDeletePost));
                postList[i - 1].SetActive(false);
            }
            table = list.GetComponent<UITable>();
        }

        /// <summary>
        /// Returns to the first page; maxPage stays 1 until a reply reports the real count.
        /// </summary>
        private void init()
        {
            currentPage = 1;
            maxPage = 1;
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            uiGuildForum.SetActive(show);

            if (show)
            {
                // Set before init and the request, so opening the window always asks for the
                // notice again.
                isFirstSendNotice = true;
                init();

                sendProtocol_readList();
            }

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Only a guild master or part master can press the notice button.
            btnNotice.SetButtonEnable(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition == Constants.GuildEnum.E_GuildPosition.Master || 
                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition == Constants.GuildEnum.E_GuildPosition.PartMaster);
            // A reply of 0 pages is shown as one page, so the label reads "01/01" rather than
            // "01/00" and the right arrow stays off.
            maxPage = maxPage == 0 ? 1 : maxPage;
            // Two-digit page label, e.g. page 3 of 12 shows "03/12".
            labelPage.text = currentPage.ToString("00") + "/" + maxPage.ToString("00");

            btnLeft.SetButtonEnable(currentPage > 1);
            btnRight.SetButtonEnable(currentPage < maxPage);
        }

        private void sendProtocol_readList()
        {
            var aObj = new SFSObject();
            // Key "1" is 1 to include the notice in the reply, 0 otherwise; key "2" is the page to
            // fetch.
            aObj.PutByte("1", (byte)(isFirstSendNotice ? 1 : 0));
            aObj.PutInt("2", currentPage);

            Protocol.GUILD_BOARD_LIST.Send(reqList, aObj);
        }

        private void onClickNotice(GameObject go)
        {
            UIManagerBase<GuildUIManager>.Instance.m_GuildWritePopupWindow.ShowWindow(GuildWritePopupWindow.WriteType.Notice, onRegisterWrite);
            SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown");
        }

        private void onClickWrite(GameObject go)
        {
            UIManagerBase<GuildUIManager>.Instance.m_GuildWritePopupWindow.ShowWindow(GuildWritePopupWindow.WriteType.Post, onRegisterWrite);
            SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown");
        }

        private void onClickedBtnLeft(GameObject go)
        {
            // Repeats the check behind the arrow's enabled state, so a click at page 1 sends
            // nothing.
            if (currentPage > 1)
            {
                currentPage--;

                sendProtocol_readList();
                SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
            }
        }

        private void onClickedBtnRight(GameObject go)
        {
            if (currentPage < maxPage)
            {
                currentPage++;

                sendProtocol_readList();
                SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
            }
        }

        private void onRegisterWrite(GuildWritePopupWindow.WriteType writeType, string text)
        {
            // The enum's zero value is rejected with an error box and nothing is sent.
            if (writeType == default(GuildWritePopupWindow.WriteType))
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A60, Constants.Localize.E_LocalizeKey.A23);
                return;
            }

            bool isNotice = writeType == GuildWritePopupWindow.WriteType.Notice;
            SFSObject aObj = new SFSObject();
            // Key "1" marks a notice (1) or a post (0); key "2" is the text.
            aObj.PutByte("1", (byte)(isNotice ? 1 : 0));
            aObj.PutUtfString("2", text);

            Protocol.GUILD_BOARD_WRITE.Send((isSuccess, sfsObject, rCode) =>
            {
                if (isSuccess)
                {
                    // After a new notice the next list request asks for the notice again; after a
                    // new post it does not, and the notice bar keeps what it shows.
                    isFirstSendNotice = isNotice;

                    // Back to page 1 so the fetched page is the first one.
                    init();
                    sendProtocol_readList();

                    GlobalMessageBox.Show(isNotice ? _getText(Constants.Localize.E_LocalizeKey.A1208) /* 공지사항을 성공적으로 등록했습니다. */ :
                                                     _getText(Constants.Localize.E_LocalizeKey.A1209) /* 자유게시글을 성공적으로 등록했습니다. */ );
                }
                else
                {
                    // Guild not found for this character: once the box is closed the rank tab is
                    // shown. A permission failure instead goes to the my-guild tab.
                    if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
                    {
                        GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1199) /* 이미 길드에서 탈퇴되었습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                        {
                            UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                        });
                    }
                    else if (rCode == ResultCode.PERMISSION_FAIL)
                    {
                        GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1241) /* 길드에서 강퇴당했습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                        {
                            UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
                        });
                    }
                    else
                    {
                        GlobalMessageBox.Show(rCode.Message);
                    }
                }
            }, aObj);
        }

        private void onDeletePost(int seq)
        {
            var aObj = new SFSObject();
            // Key "1" is the seq that the post bar passed back.
            aObj.PutInt("1", seq);

            Protocol.GUILD_BOARD_DELETE.Send((isSuccess, sfsObject, rCode) =>
            {
                if (isSuccess)
                {
                    GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1210) /* 게시글을 성공적으로 삭제했습니다. */);
                    // Re-fetches the current page without resetting it; the reply's page count
                    // then sets the arrows.
                    sendProtocol_readList();
                }
                else
                {
                    if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
                    {
                        GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1199) /* 이미 길드에서 탈퇴되었습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                        {
                            UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                        });
                    }
                    else if (rCode == ResultCode.PERMISSION_FAIL)
                    {
                        GlobalMessageBox.Show(_getText(Constants.Localize.E_LocalizeKey.A1241) /* 길드에서 강퇴당했습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                        {
                            UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowMyGuildTab();
                        });
                    }
                    else
                    {
                        GlobalMessageBox.Show(rCode.Message);
                    }
                }
            }, aObj);
        }

        private void reqList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Reply key "1" holds the notice, "2" the page count and "3" the array of posts
                // for the requested page.
                DGuildBoard notice = new DGuildBoard();
                if (sfsObject.ContainsKey("1"))
                {
                    SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), notice);
                    noticeBar.SetData(notice);
                    _goSetActive(goDefaultText, false);
                }
                else if (isFirstSendNotice)
                {
                    // With no notice in the reply, the bar is cleared and the placeholder shown
                    // only while the flag is still set; later replies without a notice leave the
                    // bar unchanged.
                    isFirstSendNotice = false;
                    noticeBar.Init();
                    _goSetActive(goDefaultText, true);
                }

                // Without key "2", maxPage keeps its previous value, which is 1 right after init.
                if (sfsObject.ContainsKey("2"))
                {
                    maxPage = sfsObject.GetInt("2");
                }

                List<DGuildBoard> list = new List<DGuildBoard>();
                if (sfsObject.ContainsKey("3"))
                {
                    var boardList = sfsObject.GetSFSArray("3");
                    for (int i = 0; i < boardList.Count; ++i)
                    {
                        DGuildBoard element = new DGuildBoard();
                        SFSObjectUtil.setSFSObjectToObjectData(boardList.GetSFSObject(i), element);
                        Constants.DSLog.AddDebug(element);
                        list.Add(element);
                    }
                }

                // Bars beyond the number of posts are hidden; posts beyond the bar count are not
                // shown. E.g. 10 bars and 4 posts fill bars 0..3 and hide 4..9.
                for (int i = 0; i < postList.Count; ++i)
                {
                    if (i < list.Count)
                    {
                        postList[i].SetData(list[i]);
                    }
                    else
                    {
                        postList[i].SetActive(false);
                    }
                }

                // Redraws the page label and arrows from the updated maxPage.
                UpdateData();
            }
            else
            {
                // Only the guild-not-found case gets its own handling here; any other failure
                // shows the result code's message.
                if (rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1199) /* 이미 길드에서 탈퇴되었습니다. */, _getText(Constants.Localize.E_LocalizeKey.A23), ok =>
                    {
                        UIManagerBase<GuildUIManager>.Instance.m_GuildTabWindow.ShowRankTab();
                    });
                }
                else
                {
                    GlobalMessageBox.Show(rCode.Message);
                }
            }
        }
    }
}

/*
 * Profile popup for another character. The eight-argument ShowWindow fills the league, name and
 * level/job labels, loads the profile image, stores the IDs and picks the visible buttons from
 * chat mode and friendship. The buttons send a friend request, move to the character's town
 * channel, start a whisper or close the popup. A successful friend request also fires the static
 * onQuestUpdate hook.
 */
using Sfs2X.Entities.Data;
using System;
using UnityEngine;
using JobSystem;
using Localize = Constants.Localize;

namespace Window
{
    public class ChatPopupInfoWindow : WindowObject
    {
        /// <summary>
        /// Static hook, called with the Friend category and "invite" after a successful friend
        /// request; when it is null nothing is notified.
        /// </summary>
        public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate = null;

        private GameObject uiPopupInfo;

        // texture
        private GameObject goTextureProfile;

        // ButtonHelper
        private ButtonAdvancedHelper btnAddFriend;
        private ButtonAdvancedHelper btnExit;
        private ButtonAdvancedHelper btnVisitTown;
        private ButtonAdvancedHelper btnWhisper;

        // UILabel
        private UILabel labelLeague;
        private UILabel labelLevel;
        private UILabel labelName;
        private UILabel labelTitleInfo;

        /// <summary>
        /// Both IDs are kept from the last ShowWindow call. Add-friend sends both, while visit and
        /// whisper use fcid together with the name shown in labelName.
        /// </summary>
        private int fuid;
        private int fcid;

        public ChatPopupInfoWindow(GameObject uiPopupInfo)
        {
            this.uiPopupInfo = uiPopupInfo;
            Transform trUIPopupInfo = uiPopupInfo.transform;

            // texture
            Transform trCover = trUIPopupInfo.FindChild("cover");
            goTextureProfile = trCover.FindChild("Texture Anchor").FindChild("Texture Profile").gameObject;

            // ButtonHelper
            Transform trBase = trUIPopupInfo.FindChild("base");

            btnAddFriend = new ButtonAdvancedHelper(trBase.FindChild("btnAddFriend").gameObject);
            btnAddFriend.onClick = onClickedAddFriend;
            btnAddFriend.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A880);

            btnExit = new ButtonAdvancedHelper(trBase.FindChild("btnExit").gameObject);
            btnExit.onClick = onClickedExit;

            btnVisitTown = new ButtonAdvancedHelper(trBase.FindChild("btnVisitTown").gameObject);
            btnVisitTown.onClick = onClickedVisitTown;
            btnVisitTown.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A875);

            btnWhisper = new ButtonAdvancedHelper(trBase.FindChild("btnWhisper").gameObject);
            btnWhisper.onClick = onClickedWhisper;
            btnWhisper.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A863);

            // UILabel
            labelLeague = trBase.FindChild("labelLeague").GetComponent<UILabel>();
            labelLevel = trBase.FindChild("labelLevel").GetComponent<UILabel>();
            labelName = trBase.FindChild("labelName").GetComponent<UILabel>();

            labelTitleInfo = trBase.FindChild("labelTitleInfo").GetComponent<UILabel>();
            labelTitleInfo.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A881);
        }

        public override void ShowWindow(bool show)
        {
            uiPopupInfo.SetActive(show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// UpdateData and Destroy do nothing; content arrives only through the eight-argument
        /// ShowWindow.
        /// </summary>
        public override void UpdateData()
        {
        }

        public override void Destroy()
        {
        }

        public void ShowWindow(int fuid, int fcid, string strImgURL, string name, int level, int job, byte leagueGrade, bool isFriend)
        {
            // The byte grade is converted to the league enum, and the label combines a localized
            // prefix with the colored grade name.
            Constants.LeagueEnum.LeagueGradeType eLeagueGradeType = Constants.ToEnum<Constants.LeagueEnum.LeagueGradeType>(leagueGrade);

            labelLeague.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A299) + ": " + Constants.LeagueEnum.GetLeagueGradeNameColor(eLeagueGradeType, string.Empty);
            labelName.text = name;
            // For example, level 12 gives "Lv.12(" plus the job name from BaseJob plus ")", with
            // the job number first converted to the class enum.
            labelLevel.text = "Lv." + level + "(" + BaseJob.GetJob(Constants.ToEnum<Constants.ChainComboEnum.E_Class>(job)).GetJobName() + ")";

            NonCreateSingleton<LoginManager>.Instance.ImageFromURL(strImgURL, goTextureProfile, false);

            this.fuid = fuid;
            this.fcid = fcid;

            // 마을 여부에 따른 버튼 활성화
            if(UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.ChatMode == ChatBaseWindow.E_ChatMode.TownChat)
            {
                // In town chat the visit button is hidden and add-friend is shown, enabled only
                // for non-friends. Elsewhere, friends get only the visit button and non-friends
                // only add-friend, and add-friend keeps whatever enabled state it last had.
                if (isFriend)
                {
                    btnVisitTown.SetActive(false);
                    btnAddFriend.SetActive(true);
                    btnAddFriend.SetButtonEnable(false);
                }
                else
                {
                    btnVisitTown.SetActive(false);
                    btnAddFriend.SetActive(true);
                    btnAddFriend.SetButtonEnable(true);
                }
            }
            else
            {
                if (isFriend)
                {
                    btnVisitTown.SetActive(true);
                    btnAddFriend.SetActive(false);
                }
                else
                {
                    btnVisitTown.SetActive(false);
                    btnAddFriend.SetActive(true);
                }
            }

            // This routes to the bool override, which activates the popup object before calling
            // the base.
            ShowWindow(true);
        }

        void onClickedAddFriend(GameObject go)
        {
            SFSObject dataObject = SFSObject.NewInstance();
            dataObject.PutInt("1", fuid);
            dataObject.PutInt("2", fcid);
            // The reply is handled in onResponseFriendRequest.
            Protocol.FRIEND_REQUEST.Send(onResponseFriendRequest, dataObject);
        }

        void onClickedExit(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
            ShowWindow(false);
        }

        void onClickedVisitTown(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);

            //자신이 있는 채널을 제외하고는 마을보기가 정상적으로 작동함.
            if (NonCreateSingleton<MultiTownManager>.Instance.isTownRoomMultiInMultiCharacter(labelName.text) == false)
            {
                // The channel change is requested only when the town check for this name returns
                // false. Otherwise a localized message formatted with the name is shown.
                NonCreateSingleton<NetworkManager>.Instance.ConnectChangeChannelRoom(fcid, labelName.text);
            }
            else
            {
                GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A876), labelName.text), string.Empty);
            }
        }

        void onClickedWhisper(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);

            // Whispering targets fcid with the displayed name, then the popup closes.
            UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.SetWhisper(fcid, labelName.text);

            ShowWindow(false);
        }

        void onResponseFriendRequest(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // Success shows a confirmation and notifies quests, ALREADY_EXISTS gets its own
            // message, and any other failure shows the server's result message.
            if(isSuccess)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A203), string.Empty);

                if (null != onQuestUpdate)
                {
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Friend, "invite");
                }
            }
            else if(rCode == ResultCode.ALREADY_EXISTS)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A204), string.Empty);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty);
            }
        }
    }
}

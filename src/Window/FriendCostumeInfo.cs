/*
 * Drives one friend slot made of a UI base object and a player object that holds the character
 * model, both handed to the constructor. The constructor finds the name label, three buttons,
 * popup anchor and occupation icon under the base by child name and wires the click handlers. Show
 * fills them from a DFriendCostumeInfo and builds the character through the player's FriendData
 * component. Clicks go to FriendUIManager's windows, and the buddy point request goes to the
 * server through Protocol and updates the saved player data on reply. The letter button swaps to
 * the letter UI and restores the friend UI when that closes.
 */
using static Constants;
using Sfs2X.Entities.Data;
using System;

namespace Window {
	using UnityEngine;

    /// <summary>
    /// A plain class, not a component; its handlers read the info stored by Show, so Show must run
    /// before any click is handled.
    /// </summary>
    public class FriendCostumeInfo
    {
        private GameObject goBase;
        private GameObject goPlayer;
        private GameObject goPopup;
        private UILabel labelCharName;
        private ButtonAdvancedHelper btnFriendPoint;
        private ButtonAdvancedHelper btnInfo;
        private ButtonAdvancedHelper btnLetter;
        private FriendData fd;
        private DFriendCostumeInfo info;

        /// <summary>
        /// Slot number passed to FriendWindow.UpdateButton when the character is clicked.
        /// </summary>
        private int myTag;
        private bool isMyFriend;

        /// <summary>
        /// These initializers read NGUILocalization.instance during construction, so localization
        /// must be ready before a slot is built.
        /// </summary>
        private readonly string LABEL_INFO = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A200);
        private readonly string LABEL_ADD = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A201);

        private UIOccupationIcon mOccupationIcon;

        public FriendCostumeInfo(int tag, Transform tf_Player, Transform tf_Base)
        {
            goBase = tf_Base.gameObject;
            myTag = tag;
            goPlayer = tf_Player.gameObject;

            // Each search stops at the first child with that name and leaves the field null if
            // none matches; IsShowObject and Show use goPopup, labelCharName and btnFriendPoint
            // without a null check, while mOccupationIcon is checked.
            foreach (var item in tf_Base.GetComponentsInChildren<UILabel>())
            {
                if (item.name == "Label Char Name")
                {
                    labelCharName = item;
                    break;
                }
            }

            // This loop does not break, so all three buttons are found in one pass; a repeated
            // name replaces the earlier helper.
            foreach (var item in tf_Base.GetComponentsInChildren<UIButtonAdvanced>())
            {
                if (item.name == "Btn Friend Point")
                {
                    btnFriendPoint = new ButtonAdvancedHelper(item.gameObject);
                    btnFriendPoint.onClick = onClickedSendBuddyPoint;
                }
                else if (item.name == "Btn Info")
                {
                    btnInfo = new ButtonAdvancedHelper(item.gameObject);
                    btnInfo.onClick = onClickedButtonInfo;
                }
                else if (item.name == "Btn Letter")
                {
                    btnLetter = new ButtonAdvancedHelper(item.gameObject);
                    btnLetter.onClick = onClickedButtonSendLetter;
                }
            }

            foreach (var item in tf_Base.GetComponentsInChildren<UIAnchor>())
            {
                if (item.name == "Char Popup Anchor")
                {
                    goPopup = item.gameObject;
                    break;
                }
            }

            foreach (var item in tf_Base.GetComponentsInChildren<UITexture>())
            {
                if (item.name == "Icon Occupation")
                {
                    // An existing UIOccupationIcon is reused and one is added only if absent.
                    mOccupationIcon = item.GetComponent<UIOccupationIcon>();
                    if (mOccupationIcon == null)
                        mOccupationIcon = item.gameObject.AddComponent<UIOccupationIcon>();
                    break;
                }
            }

            fd = goPlayer.GetComponent<FriendData>();
            // The player object needs a FriendData so Show can hand it the info before the model
            // is built.
            if (fd == null) fd = goPlayer.AddComponent<FriendData>();

            // Clicking the character model, not a button, is what selects the slot.
            UIEventListener.Get(goPlayer).onClick = onClickedPlayer;
        }

        public DFriendCostumeInfo GetInfo
        {
            get { return info; }
        }

        public bool IsShowObject
        {
            set
            {
                // Each object is switched only when its state differs; showing also turns the
                // popup on, which Show undoes right away through IsSelected.
                if (goBase.activeSelf != value) goBase.SetActive(value);
                if (goPlayer.activeSelf != value) goPlayer.SetActive(value);
                if (goPopup.activeSelf != value) goPopup.SetActive(value);
            }
        }

        public bool IsSelected
        {
            set
            {
                if (goPopup.activeSelf != value) goPopup.SetActive(value);
            }
        }

        public void Show(DFriendCostumeInfo info_, bool isMyFriend_)
        {
            // The slot is made visible and unselected before data is applied, so a reused slot
            // starts without its popup.
            IsShowObject = true;
            IsSelected = false;
            info = info_;
            isMyFriend = isMyFriend_;

            // FriendData must hold the new info before CreateCharacterWithFriendData builds the
            // model on goPlayer.
            fd.SettingFriendCoustumeInfo(info);
            CharacterManager.Instance.CreateCharacterWithFriendData(goPlayer, true, true);
            labelCharName.text = info.name;
            if (mOccupationIcon != null)
            {
                mOccupationIcon.SetActiveIcon(info.trial_tower_char == 1);
            }

            // Only friends see this button, and it is enabled only when buddy is 1.
            btnFriendPoint.SetActive(isMyFriend);
            if (isMyFriend) btnFriendPoint.SetButtonEnable(info.buddy == 1);
        }

        private void onClickedPlayer(GameObject go)
        {
            // One button serves as details for friends and as a friend request for others;
            // onClickedButtonInfo makes the same choice.
            btnInfo.ButtonText = isMyFriend ? LABEL_INFO : LABEL_ADD;

            UIManagerBase<FriendUIManager>.Instance.FriendWindow.UpdateButton(myTag);
        }

        private void onClickedSendBuddyPoint(GameObject go)
        {
            // The limit is a fixed 6: at exactly 6 sent a notice is shown and no request goes out.
            if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.SendBuddyCount == 6)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A196),
                                      NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23),
                                      strComment: string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A197), 6));
                
                return;
            }

            // Keys are numeric strings, "1" for fuid and "2" for fcid; the reply uses the same
            // keys plus "3".
            SFSObject param = SFSObject.NewInstance();
            param.PutInt("1", info.fuid);
            param.PutInt("2", info.fcid);
            Protocol.FRIEND_SEND_BUDDY.Send(onResponseFriendSendBuddy, param);
        }

        private void onResponseFriendSendBuddy(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                int fuid = sfsObject.GetInt("1");
                DSLog.AddDebug("fuid", fuid);
                int fcid = sfsObject.GetInt("2");
                DSLog.AddDebug("fcid", fcid);

                // The reply's pair decides whether this button is disabled, since Show may have
                // loaded another friend into the slot while waiting.
                if (fuid == info.fuid && fcid == info.fcid)
                {
                    btnFriendPoint.SetButtonEnable(false);
                }

                // The pair is passed to FriendWindow whether or not it matched this slot.
                UIManagerBase<FriendUIManager>.Instance.FriendWindow.UpdateButtonBuddyPoint(fuid, fcid);

                int buddyPoint = sfsObject.GetInt("3");
                DSLog.AddDebug("buddyPoint", buddyPoint);
                // Key "3" replaces the stored BuddyPoint total rather than adding to it.
                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = buddyPoint;

                UIManagerBase<FriendUIManager>.Instance.MoneyInfoWindow.UpdateData();
                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.SendBuddyCount++;
                // The count is raised before the message, so from 2 sent it becomes 3 and the text
                // shows 3 remaining of 6.
                GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A199), info.name, 6 - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.SendBuddyCount),
                                      NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23),
                                      strComment: string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A197), 6));
                return;
            }
            else
            {
                // On failure only the result code's message is shown; count, points and buttons
                // stay unchanged.
                GlobalMessageBox.Show(rCode.Message, string.Empty);
                return;
            }

        } // onResponseFriendSendBuddy end

        private void onClickedButtonInfo(GameObject go)
        {
            if (isMyFriend)
            {
                UIManagerBase<FriendUIManager>.Instance.FriendWindow.SendProtocol_FriendDetailInfo(info.fuid, info.fcid);
            }
            else
            {
                UIManagerBase<FriendUIManager>.Instance.FriendWindow.SendProtocol_FriendRequest(info.fuid, info.fcid, info.name);
            }
        } // onClickedButtonInfo end

        private void onClickedButtonSendLetter(GameObject go)
        {
            // The friend UI is hidden first; the callback fills in recipient and write mode once
            // the letter UI is shown.
            UIManagerBase<FriendUIManager>.Instance.SetActive(false);
            UIManagerBase<LetterUIManager>.ShowUI(true, () =>
                {
                    UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentFriendName = info.name;
                    UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentFUID = info.fuid;
                    UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CurrentFCID = info.fcid;
                    UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.LetterMode = LetterWindow.E_LetterMode.Write;

                    // Registered inside the show callback so closing the letter UI brings the
                    // friend UI back.
                    UIManagerBase<LetterUIManager>.Instance.SetOnDestroy(() =>
                        {
                            UIManagerBase<FriendUIManager>.Instance.SetActive(true);
                        });
                });
        } // onClickedButtonSendLetter end
    } // class end
} // namespace Window end

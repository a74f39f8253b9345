/*
 * Shows a single yes/no popup over the character selection screen that either buys an extra
 * character slot or drives a character through deletion: requesting it, cancelling a pending
 * deletion, or confirming a completed one. UpdatePopup reads the slot currently selected in the
 * tab window (its state and delete type) and picks a popup type, and UpdateData then fills the
 * label, button texts and cash panel from that type. The Yes and No handlers send the matching
 * server request and close the popup. The responses write new cash, slot or character data before
 * refreshing the character UI. The constructor subscribes to a static delete-complete event, so
 * Destroy must run to drop that handler.
 */
#region

using System;
using Object = UnityEngine.Object;

#endregion

namespace Window

{
    internal class CharacterPopupWindow : WindowObject
    {
        #region variables

        private readonly UnityEngine.GameObject uiPopup;
        private readonly UILabel labelSystem;
        /// <summary>
        /// Panel showing the slot price; UpdateData keeps it visible only while the popup type is
        /// AddSlot.
        /// </summary>
        private readonly UnityEngine.GameObject goCashInfo;

        /// <summary>
        /// Slot price read once at construction; it is written into the cash label, formatted into
        /// the AddSlot message and compared with the player's cash before buying.
        /// </summary>
        private readonly int COST_OF_CHARACTER_SLOT;

        /// <summary>
        /// Current popup kind; chosen by UpdatePopup, read by UpdateData and both click handlers,
        /// and put back to None whenever the popup closes.
        /// </summary>
        private E_PopupType popupType = E_PopupType.None;

        private enum E_PopupType
        {
            None,
            AddSlot,
            DeleteCharacter,
            DeleteCancel,
            DeleteYes,
        }

        #endregion

        #region Properties

        /// <summary>
        /// Live state of the slot selected in the tab window; None when no slot is selected.
        /// </summary>
        private CharacterJobSelectData.E_State state
        {
            get { return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentState; }
        }

        private CharacterDeleteWrapperClass.E_DeleteType deleteType
        {
            get { return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentDeleteType; }
        }

        /// <summary>
        /// Fills the waiting-deletion message with the selected slot's remaining hours, which is
        /// "0" when nothing is selected.
        /// </summary>
        private string getDeletePopupText
        {
            get
            {
                return
                    string.Format(
                        getText(Constants.Localize.E_LocalizeKey.A853),
                        UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentDeleteHourTime);
            }
        }

        /// <summary>
        /// Write-only route for changing popupType; it does not refresh the labels, so UpdateData
        /// must run afterwards to show the new type.
        /// </summary>
        private E_PopupType mPopupType
        {
            set
            {
                if (popupType != value)
                {
                    popupType = value;
                }
            }
        }

        #endregion

        public CharacterPopupWindow(UnityEngine.GameObject uiPopup)
        {
            this.uiPopup = uiPopup;

            // Children are looked up by name; if "Btn Yes Use" or "Btn No" is missing, that button
            // field stays null and the onClick assignments below throw.
            goCashInfo = uiPopup.transform.FindChild("Cash Info").gameObject;
            COST_OF_CHARACTER_SLOT = BasisType.CHARACTER_SLOT_DIA.GetInt();

            foreach (var targetComponent in uiPopup.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch (targetComponent.name)
                {
                    case "Btn Yes Use":
                        btnYes = new ButtonAdvancedHelper(targetComponent.gameObject);
                        break;
                    case "Btn No":
                        btnNo = new ButtonAdvancedHelper(targetComponent.gameObject);
                        break;
                }
            }

            foreach (var targetComponent in uiPopup.GetComponentsInChildren<UILabel>())
            {
                switch (targetComponent.name)
                {
                    case "System Label":
                        labelSystem = targetComponent;
                        break;
                    case "Cash Label":
                        targetComponent.text = COST_OF_CHARACTER_SLOT.ToString();
                        break;
                }
            }

            btnYes.onClick = onClickedYes;
            btnNo.onClick = onClickeNo;

            // The static event keeps a reference to this window, so every delete completion
            // re-runs UpdatePopup until Destroy unsubscribes.
            CharacterDeleteWrapperClass.onDeleteComplete += UpdatePopup;
        }

        public override void ShowWindow(bool show)
        {
            goSetActive(uiPopup, show);

            if (show)
            {
                // UpdatePopup can itself call ShowWindow(false), which deactivates uiPopup and
                // clears popupType; the activeSelf check below then ends this call before
                // base.ShowWindow(true) marks an already closed popup as shown.
                UpdatePopup();

                if (!uiPopup.activeSelf)
                {
                    return;
                }
            }
            else
            {
                // Closing an AddSlot or DeleteCancel popup also clears the tab window's selection,
                // so clicking the same slot again is not ignored as a repeat click.
                if (popupType == E_PopupType.DeleteCancel || popupType == E_PopupType.AddSlot)
                {
                    UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetCurrentData();
                }

                mPopupType = E_PopupType.None;
            }

            base.ShowWindow(show);
        }

        #region update & destroy

        public override void UpdateData()
        {
            goSetActive(goCashInfo, popupType == E_PopupType.AddSlot);

            // DeleteYes gets its own pair of button texts; every other type, None included, shares
            // the default pair.
            if (popupType == E_PopupType.DeleteYes)
            {
                btnYes.ButtonText = getText(Constants.Localize.E_LocalizeKey.A855);
                btnNo.ButtonText = getText(Constants.Localize.E_LocalizeKey.A859);
            }
            else
            {
                btnYes.ButtonText = getText(Constants.Localize.E_LocalizeKey.A225);
                btnNo.ButtonText = Constants.Localize.NO;
            }

            // None has no case, so the label keeps whatever text it last had.
            switch (popupType)
            {
                case E_PopupType.AddSlot:
                    labelSystem.text = string.Format(getText(Constants.Localize.E_LocalizeKey.A162), COST_OF_CHARACTER_SLOT);
                    break;
                case E_PopupType.DeleteCharacter:
                    labelSystem.text = getText(Constants.Localize.E_LocalizeKey.A163);
                    break;
                case E_PopupType.DeleteCancel:
                    labelSystem.text = getDeletePopupText;
                    break;
                case E_PopupType.DeleteYes:
                    labelSystem.text = getText(Constants.Localize.E_LocalizeKey.A858);
                    break;
            }
        }

        public override void Destroy()
        {
            CharacterDeleteWrapperClass.onDeleteComplete -= UpdatePopup;
        }

        #endregion

        /// <summary>
        /// Entry point used by the tab window when a slot is clicked. If the popup is already open
        /// it only redraws with the current popupType, without re-running UpdatePopup; otherwise it
        /// opens the popup, which picks the type first.
        /// </summary>
        public void CustomShowWindow(bool show)
        {
            if (show)
            {
                if (IsShow)
                {
                    UpdateData();
                }
                else
                {
                    ShowWindow(true);
                }
            }
            else
            {
                ShowWindow(false);
            }
        }

        /// <summary>
        /// Maps the selected slot to a popup type. Example: delete type None with state Select
        /// gives DeleteCharacter, with state AddSlot gives AddSlot, and any other state closes the
        /// popup; DeleteWaiting gives DeleteCancel. DeleteComplete closes the popup when it is open
        /// (as when the delete-complete event fires) and otherwise picks DeleteYes.
        /// </summary>
        public void UpdatePopup()
        {
            switch (deleteType)
            {
                case CharacterDeleteWrapperClass.E_DeleteType.None:
                    switch (state)
                    {
                        case CharacterJobSelectData.E_State.Select:
                            mPopupType = E_PopupType.DeleteCharacter;
                            break;
                        case CharacterJobSelectData.E_State.AddSlot:
                            mPopupType = E_PopupType.AddSlot;
                            break;
                        default:
                            ShowWindow(false);
                            break;
                    }
                    break;
                case CharacterDeleteWrapperClass.E_DeleteType.DeleteWaiting:
                    mPopupType = E_PopupType.DeleteCancel;
                    break;
                case CharacterDeleteWrapperClass.E_DeleteType.DeleteComplete:
                    if (IsShow)
                    {
                        ShowWindow(false);
                    }
                    else
                    {
                        mPopupType = E_PopupType.DeleteYes;
                    }
                    break;
            }
        }

        #region private

        /// <summary>
        /// Skips SetActive when the object already has the requested active-self state.
        /// </summary>
        private void goSetActive(UnityEngine.GameObject go, bool isActive)
        {
            if (go.activeSelf == isActive)
            {
                return;
            }
            go.SetActive(isActive);
        }

        private string getText(Constants.Localize.E_LocalizeKey key)
        {
            return NGUILocalization.instance.Get(key);
        }

        /// <summary>
        /// Moves the tab window to the page holding the clicked slot before mPage is read, so the
        /// request names that page. Key "1" carries the selected slot's delete type as a byte, "2"
        /// the current character id and "3" the page.
        /// </summary>
        private void deleteCharacter()
        {
            UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetClickedPage();

            var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
            sfsObject.PutByte("1", (byte)deleteType);
            sfsObject.PutInt("2", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
            sfsObject.PutByte("3", (byte)UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mPage);
            
            Protocol.DELETE_CHARACTER.Send(onResponseDeleteCharacter, sfsObject);
        }

        /// <summary>
        /// Same request as deleteCharacter, but with a fixed 1 in key "1" instead of the selected
        /// slot's delete type; it is sent from the No button of a DeleteYes popup.
        /// </summary>
        private void deleteCancelCharacter()
        {
            UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetClickedPage();

            var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
            sfsObject.PutByte("1", 1);
            sfsObject.PutInt("2", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
            sfsObject.PutByte("3", (byte)UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mPage);

            Protocol.DELETE_CHARACTER.Send(onResponseDeleteCharacter, sfsObject);
        }

        #endregion

        /// <summary>
        /// Dispatches on popupType; every path except the leader-character refusal ends by closing
        /// the popup at the bottom.
        /// </summary>
        private void onClickedYes(UnityEngine.GameObject go)
        {
            switch (popupType)
            {
                case E_PopupType.AddSlot:
                    // Not enough cash: the message box's OK opens the purchase UI on its cash tab
                    // and sets its update callback to refresh the character screen's cash display;
                    // the cancel button has no handler.
                    if (SaveDataManager.Instance.SaveData.Cash < COST_OF_CHARACTER_SLOT)
                    {
                        GlobalMessageBox.Show(
                            getText(Constants.Localize.E_LocalizeKey.A164),
                            Constants.Localize.OK,
                            Constants.Localize.CANCEL,
                            (goOk) =>
                            {
                                UIManagerBase<GlobalPurchaseUIManager>.ShowUI(
                                    true,
                                    () =>
                                    {
                                        UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(
                                            true,
                                            GlobalPurchase.ContentWindow.E_Mode.Cash);
                                        GlobalPurchase.ContentWindow.onUpdate = UIManagerBase
                                            <CharacterUIManager>.Instance.mCharacterContentWindow.UpdateCash;
                                        UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash
                                            .isChecked = true;
                                    });
                            },
                            null);
                    }
                    else
                    {
                        Protocol.BUY_CHARACTER_SLOT.Send(onResponseBuyCharacterSlot);
                    }

                    break;
                case E_PopupType.DeleteCharacter:
                    // A leader character can't be deleted, so the matching result message is shown
                    // and the popup closes without sending anything.
                    if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeaderCharacter)
                    {
                        GlobalMessageBox.Show(ResultCode.MAIN_CHAR_CANT_DELETE.Message, string.Empty, null);
                        ShowWindow(false);
                        return;
                    }

                    deleteCharacter();
                    break;
                // DeleteCancel and DeleteYes send the same request as DeleteCharacter; only the
                // delete type that the selected slot puts in key "1" differs.
                case E_PopupType.DeleteCancel:
                    deleteCharacter();
                    break;
                case E_PopupType.DeleteYes:
                    deleteCharacter();
                    break;
            }

            ShowWindow(false);
        }

        private void onClickeNo(UnityEngine.GameObject go)
        {
            // In a DeleteYes popup, No sends the fixed-value request from deleteCancelCharacter
            // rather than just closing.
            if (popupType == E_PopupType.DeleteYes)
            {
                deleteCancelCharacter();
            }

            SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
            
            ShowWindow(false);
        }

        #region OnResponce

        /// <summary>
        /// Handles the reply to both delete requests. The reply's keys decide the branch: "1"
        /// present stores the deletion wait time, "2" present means the character is gone, and
        /// neither resets the wait time to 0. Every success then clears the tab window's selection
        /// and refreshes the whole character UI; a failure shows the server's message.
        /// </summary>
        private void onResponseDeleteCharacter(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1")) // 캐릭터 삭제 대기 상태
                {
                    var deleteWaitTime = sfsObject.GetLong("1");
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.DeleteWaitTime = deleteWaitTime;
                }
                else if(sfsObject.ContainsKey("2")) // 캐릭터 삭제 완료
                {
                    var charCount = sfsObject.GetByte("2");
                    UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.TotalCharCount = charCount;

                    // Drops the cached characters from the current page onward so the page can be
                    // rebuilt from key "3". Example: mPage 3 gives removeIndex (3 - 1) * 4 = 8,
                    // and entries 8 to the end are removed. RemoveRange throws if the list holds
                    // fewer than removeIndex entries.
                    int removeIndex = (UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mPage - 1) * 4;
                    Constants.Log(removeIndex, " 부터 ", SaveDataManager.Instance.SaveData.SaveDataList.Count - removeIndex, " 까지 삭제");

                    SaveDataManager.Instance.SaveData.SaveDataList.RemoveRange(removeIndex, SaveDataManager.Instance.SaveData.SaveDataList.Count - removeIndex);

                    if (sfsObject.ContainsKey("3")) // 현재 페이지의 캐릭터 정보
                    {
                        var data = sfsObject.GetSFSArray("3");
                        // Each entry is copied into a new DCharSimpleInfo and UpdateHelper is
                        // called on it; no code in this method adds it to the list.
                        for (var i = 0; i < data.Count; i++)
                        {
                            DCharSimpleInfo charInfo = new DCharSimpleInfo();
                            SFSObjectUtil.setSFSObjectToObjectData(data.GetSFSObject(i), charInfo);
                            charInfo.UpdateHelper();
                        }
                    }

                    GlobalMessageBox.Show(getText(Constants.Localize.E_LocalizeKey.A165), string.Empty, null);
                }
                else // 캐릭터 삭제 취소
                {
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.DeleteWaitTime = 0;
                }
                
                SoundManager.Instance.PlayEffect("Effect/UI/button(confirm)");

                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetCurrentData();
                UIManagerBase<CharacterUIManager>.Instance.UpdateData();
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
            }
        }

        /// <summary>
        /// On success, stores the new cash from key "1" and the new BlankSlot from key "2"; on
        /// failure, shows the server's message.
        /// </summary>
        private void onResponseBuyCharacterSlot(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var cash = sfsObject.GetInt("1");
                SaveDataManager.Instance.SaveData.Cash = cash;
                var blankSlot = sfsObject.GetByte("2");
                SaveDataManager.Instance.SaveData.BlankSlot = blankSlot;

                GlobalMessageBox.Show(getText(Constants.Localize.E_LocalizeKey.A166), string.Empty, null);

                SoundManager.Instance.PlayEffect("Effect/UI/BuySell_Coin");
                
                
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
            }

            // onBuyBlankSlot is called after success and failure alike, and it receives the
            // outcome.
            if (onBuyBlankSlot != null)
            {
                onBuyBlankSlot(isSuccess);
            }
        }


        #endregion

        #region Implementation

        /// <summary>
        /// Optional listener set from outside; it gets true or false once per BUY_CHARACTER_SLOT
        /// reply.
        /// </summary>
        public Action<bool> onBuyBlankSlot;

        #endregion

        #region CSRecycle

        /// <summary>
        /// Found by child name in the constructor, where their click handlers are also bound.
        /// </summary>
        private ButtonAdvancedHelper btnYes;
        private ButtonAdvancedHelper btnNo;

        #endregion
    }
}

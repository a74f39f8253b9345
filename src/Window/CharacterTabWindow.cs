/*
 * Runs the character selection grid: a set of slot objects that shows one page of the player's
 * characters or, in create mode, one row of starter classes. The first UpdateData only asks the
 * server for the character list. Its reply stores the total count, loads the characters, works out
 * the page count and calls UpdateData again, which now fills every slot. Right-arrow paging
 * requests another page until all characters are held locally, while left-arrow paging always
 * redraws from local data. Clicking a slot stores it as the current selection, which the popup
 * window reads through the Current properties.
 */
#region

using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

#endregion

namespace Window
{
    public class CharacterTabWindow : WindowObject
    {
        public enum E_Mode
        {
            Select,
            Create,
        }

        public enum E_EventMode
        {
            Normal,
            JumpingCharacter,
        }

        #region variables

        /// <summary>
        /// Select or Create; changed only through mMode.
        /// </summary>
        private E_Mode mode;

        /// <summary>
        /// One entry per direct child of the job-select panel, in child order. Its count is the
        /// page size used for charIndex, while the page maths elsewhere assume 4.
        /// </summary>
        private List<CharacterJobSelectData> jobSelectDataList = new List<CharacterJobSelectData>();

        private readonly ButtonAdvancedHelper btnL;
        private readonly ButtonAdvancedHelper btnR;
        private readonly UILabel labelPage;

        /// <summary>
        /// Absolute character index of the selected slot across all pages, -1 when none is
        /// selected.
        /// </summary>
        private int currentClickedIndex = -1;

        /// <summary>
        /// 1-based page in select mode; maxPage is set only by UpdateMaxPage.
        /// </summary>
        private int page;
        private int maxPage;

        private CharacterJobSelectData currentData;

        /// <summary>
        /// Set on the first UpdateData and never cleared here, so only the first call defers to the
        /// server.
        /// </summary>
        private bool isFirstProtocolSend;

        #endregion

        #region Properties

        /// <summary>
        /// Changing the mode clears the selection, plays the mode's animation and redraws the whole
        /// character UI; setting Select resets the event mode to Normal even when the mode does not
        /// change.
        /// </summary>
        public E_Mode mMode
        {
            get { return mode; }
            set
            {
                if (mode != value)
                {
                    mode = value;
                    ResetCurrentData();
                    UIManagerBase<CharacterUIManager>.Instance.PlayAnimation(value);
                    UIManagerBase<CharacterUIManager>.Instance.UpdateData();
                }

                if (mode == E_Mode.Select)
                {
                    mEventMode = E_EventMode.Normal;
                }
            }
        }

        public E_EventMode mEventMode { get; set; }

        /// <summary>
        /// Create mode always reports a single page, so paging stays disabled there.
        /// </summary>
        public int mPage
        {
            get { return mode == E_Mode.Select ? page : 1; }
        }

        private int mMaxPage
        {
            get { return mode == E_Mode.Select ? maxPage : 1; }
        }

        /// <summary>
        /// Character count reported by the server; it is compared with the local list to decide
        /// whether paging needs a new request.
        /// </summary>
        public int TotalCharCount { get; set; }

        /// <summary>
        /// The Current properties return the selected slot's values, or a neutral default (None,
        /// NONE or "0") when nothing is selected, so the popup can read them at any time.
        /// </summary>
        public CharacterJobSelectData.E_State CurrentState
        {
            get
            {
                if (currentData != null)
                {
                    return currentData.mState;
                }
                return CharacterJobSelectData.E_State.None;
            }
        }

        public Constants.ChainComboEnum.E_Class CurrentJobClass
        {
            get
            {
                if (currentData != null)
                {
                    return currentData.mJobClass;
                }
                return Constants.ChainComboEnum.E_Class.NONE;
            }
        }

        public CharacterDeleteWrapperClass.E_DeleteType CurrentDeleteType
        {
            get
            {
                if (currentData != null)
                {
                    return currentData.mDeleteType;
                }
                return CharacterDeleteWrapperClass.E_DeleteType.None;
            }
        }

        public string CurrentDeleteHourTime
        {
            get
            {
                if (currentData != null)
                {
                    return currentData.mDeleteHourTime;
                }
                return "0";
            }
        }

        #endregion

        public CharacterTabWindow(UnityEngine.GameObject uiJobSelectPanel, UnityEngine.GameObject uiSelectPanel)
        {
            foreach (UnityEngine.Transform targetTransform in uiJobSelectPanel.transform)
            {
                // Each slot gets onClickedButton as its click handler, and that handler finds the
                // slot again by parsing the clicked object's name as a 1-based list position.
                jobSelectDataList.Add(new CharacterJobSelectData(targetTransform, onClickedButton));
            }

            foreach (var targetComponent in uiSelectPanel.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch (targetComponent.name)
                {
                    case "Btn L":
                        btnL = new ButtonAdvancedHelper(targetComponent.gameObject);
                        break;
                    case "Btn R":
                        btnR = new ButtonAdvancedHelper(targetComponent.gameObject);
                        break;
                }
            }

            foreach (var targetComponent in uiSelectPanel.GetComponentsInChildren<UILabel>())
            {
                if (targetComponent.name == "Page Label")
                {
                    labelPage = targetComponent;
                    break;
                }
            }

            // If "Btn L" or "Btn R" is missing, that field stays null and these assignments throw.
            btnL.onClick = onClickedBtnL;
            btnR.onClick = onClickedBtnR;
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            if (show)
            {
                // Each show starts on page 1 with no selection; isFirstProtocolSend is not reset.
                init();
            }
            base.ShowWindow(show);
        }

        private void init()
        {
            page = 1;
            ResetCurrentData();
        }

        public override void UpdateData()
        {
            if (!isFirstProtocolSend)
            {
                isFirstProtocolSend = true;

                sendProtocol_CharacterList();
                return;
            }

            var charIndex = 0;
            for (var i = 0; i < jobSelectDataList.Count; i++)
            {
                // charIndex is the absolute index of slot i: with 4 slots, page 2 and i = 1 give
                // (2 - 1) * 4 + 1 = 5.
                charIndex = (page - 1) * jobSelectDataList.Count + i;
                jobSelectDataList[i].SetCharIndex(charIndex, currentClickedIndex);

                if (mode == E_Mode.Select)
                {
                    // Slot states in select mode run in order: a held character, then owned empty
                    // slots below BlankSlot, then one AddSlot cell only when the list count equals
                    // BlankSlot. Example: BlankSlot 5 with 5 characters makes index 5 AddSlot;
                    // with 4 characters, index 4 is BlankSlot and index 5 is None.
                    if (charIndex < SaveDataManager.Instance.SaveData.SaveDataList.Count)
                    {
                        jobSelectDataList[i].SetPlayerData(SaveDataManager.Instance.SaveData.SaveDataList[charIndex]);
                    }
                    else if (charIndex < SaveDataManager.Instance.SaveData.BlankSlot)
                    {
                        jobSelectDataList[i].mState = CharacterJobSelectData.E_State.BlankSlot;
                    }
                    else if (SaveDataManager.Instance.SaveData.SaveDataList.Count ==
                             SaveDataManager.Instance.SaveData.BlankSlot &&
                             charIndex < SaveDataManager.Instance.SaveData.BlankSlot + 1)
                    {
                        jobSelectDataList[i].mState = CharacterJobSelectData.E_State.AddSlot;
                    }
                    else
                    {
                        jobSelectDataList[i].mState = CharacterJobSelectData.E_State.None;
                    }
                }
            }

            // Create mode overwrites the first three slots with the starter classes and hides the
            // fourth, so the list needs at least four entries.
            if (mode == E_Mode.Create)
            {
                var isJumping = mEventMode == E_EventMode.JumpingCharacter;

                jobSelectDataList[0].SetDefaultPlayerData(Constants.ChainComboEnum.E_Class.Fighter, isJumping);
                jobSelectDataList[1].SetDefaultPlayerData(Constants.ChainComboEnum.E_Class.Magician, isJumping);
                jobSelectDataList[2].SetDefaultPlayerData(Constants.ChainComboEnum.E_Class.Thief, isJumping);
                jobSelectDataList[3].mState = CharacterJobSelectData.E_State.None;
            }

            labelPage.text = mPage + " / " + mMaxPage;
            // Each arrow is enabled only when a neighbouring page exists.
            btnL.SetButtonEnable(mPage > 1);
            btnR.SetButtonEnable(mPage < mMaxPage);
        }

        public void sendProtocol_CharacterList()
        {
            var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
            // Asks the server for the page held in page, sent as a byte.
            sfsObject.PutByte("1", (byte)page);

            Protocol.CHARACTER_LIST.Send(onResponseCharacterList, sfsObject);
        }

        /// <summary>
        /// The page count is BlankSlot rounded up to groups of 4, plus one extra cell for the
        /// add-slot button when BlankSlot equals TotalCharCount. Example: BlankSlot 8 and
        /// TotalCharCount 8 give 9 cells, so (9 + 3) / 4 = 3 pages; with TotalCharCount 6 they give
        /// 8 cells, so 2 pages.
        /// </summary>
        public void UpdateMaxPage()
        {
            int totalCharCount = SaveDataManager.Instance.SaveData.BlankSlot;
            if (totalCharCount == TotalCharCount)
            {
                totalCharCount = totalCharCount + 1;
            }
            maxPage = (totalCharCount + 4 - 1) / 4;

        }

        /// <summary>
        /// Page holding the selected slot: index 5 gives 5 / 4 + 1 = 2. With no selection, -1 / 4
        /// truncates to 0, giving page 1.
        /// </summary>
        public void ResetClickedPage()
        {
            page = currentClickedIndex / 4 + 1;
        }

        /// <summary>
        /// Page where the next new character lands: 8 characters give 8 / 4 + 1 = 3, since a ninth
        /// would be index 8.
        /// </summary>
        public void ResetCreatedPage()
        {
            page = SaveDataManager.Instance.SaveData.SaveDataList.Count / 4 + 1;
        }

        /// <summary>
        /// Clearing the index as well as the data makes the next click on any slot, including the
        /// one that was selected, count as a new selection.
        /// </summary>
        public void ResetCurrentData()
        {
            currentData = null;
            currentClickedIndex = -1; 
        }

        #region onClicked

        private void onClickedBtnL(UnityEngine.GameObject go)
        {
            // Checks mPage rather than page, so create mode, which always reports page 1, can't
            // page left.
            if (mPage <= 1)
            {
                return;
            }
            page--;
            UpdateData();
        }

        private void onClickedBtnR(UnityEngine.GameObject go)
        {
            if (mPage >= mMaxPage)
            {
                return;
            }
            page++;

            // When the local list already holds every character, the new page is drawn locally;
            // otherwise that page is requested and the reply redraws.
            if (SaveDataManager.Instance.SaveData.SaveDataList.Count == TotalCharCount)
            {
                UpdateData();
            }
            else
            {
                sendProtocol_CharacterList();
            }
        }

        private void onClickedButton(UnityEngine.GameObject go)
        {
            // Slot object names are 1-based positions in jobSelectDataList; a non-numeric name
            // makes int.Parse throw.
            int parseResult = int.Parse(go.name) - 1;
            if (parseResult >= jobSelectDataList.Count)
            {
                return;
            }
            CharacterJobSelectData targetData = jobSelectDataList[parseResult];
            // Clicking the already selected slot does nothing.
            if (currentClickedIndex == targetData.Index)
            {
                return;
            }
            currentClickedIndex = targetData.Index;
            currentData = targetData;

            if (mode == E_Mode.Select)
            {
                // In select mode, a normal character is loaded and greeted with a voice, an empty
                // owned slot only plays a deny sound, and the add-slot cell plays the deny sound
                // and opens the popup, which picks AddSlot. Slots waiting for or done with
                // deletion are loaded too and also open the popup, which picks the matching delete
                // popup.
                switch (CurrentDeleteType)
                {
                    case CharacterDeleteWrapperClass.E_DeleteType.None:
                        switch (CurrentState)
                        {
                            case CharacterJobSelectData.E_State.Select:
                                SaveDataManager.Instance.SaveIndex = currentClickedIndex;
                                GlobalLoadingPig.Show(0.2f);
                                CharacterManager.Instance.CreatePlayer();
                                selectSound();
                                break;
                            case CharacterJobSelectData.E_State.BlankSlot:
                                SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
                                break;
                            case CharacterJobSelectData.E_State.AddSlot:
                                SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
                                UIManagerBase<CharacterUIManager>.Instance.mCharacterPopupWindow.CustomShowWindow(true);
                                break;
                        }
                        break;
                    case CharacterDeleteWrapperClass.E_DeleteType.DeleteWaiting:
                        SaveDataManager.Instance.SaveIndex = currentClickedIndex;
                        GlobalLoadingPig.Show(0.2f);
                        CharacterManager.Instance.CreatePlayer();
                        selectSound();
                        UIManagerBase<CharacterUIManager>.Instance.mCharacterPopupWindow.CustomShowWindow(true);
                        break;
                    case CharacterDeleteWrapperClass.E_DeleteType.DeleteComplete:
                        SaveDataManager.Instance.SaveIndex = currentClickedIndex;
                        GlobalLoadingPig.Show(0.2f);
                        CharacterManager.Instance.CreatePlayer();
                        selectSound();
                        UIManagerBase<CharacterUIManager>.Instance.mCharacterPopupWindow.CustomShowWindow(true);
                        break;
                }
            }
            else if (CharacterTabWindow.E_Mode.Create == mode)
            {
                SoundManager.Instance.PlayVoice("Character/Appear_05");
                CharacterManager.Instance.CreateDefaultCharacter(CurrentJobClass, "PlayerPosition", -99);
            }
            // Every accepted click redraws the whole character UI, including this grid.
            UIManagerBase<CharacterUIManager>.Instance.UpdateData();
        }

        /// <summary>
        /// Picks the greeting voice from the equipped weapon's item type. Item types without a case
        /// play nothing, and having no weapon plays the same voice as create mode.
        /// </summary>
        private void selectSound()
        {
            if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
            {
                switch (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon].GetItemData
                    .E_Type)
                {
                    case Constants.ItemEnum.E_ITEM_TYPE.OneHand:
                        SoundManager.Instance.PlayVoice("Character/Appear_01");
                        break;
                    case Constants.ItemEnum.E_ITEM_TYPE.TwoHand:
                        SoundManager.Instance.PlayVoice("Character/Appear_02");
                        break;
                    case Constants.ItemEnum.E_ITEM_TYPE.Staff:
                        SoundManager.Instance.PlayVoice("Character/Appear_03");
                        break;
                    case Constants.ItemEnum.E_ITEM_TYPE.Spear:
                        SoundManager.Instance.PlayVoice("Character/Appear_04");
                        break;
                    case Constants.ItemEnum.E_ITEM_TYPE.Claw:
                        SoundManager.Instance.PlayVoice("Character/Appear_06");
                        break;
                    case Constants.ItemEnum.E_ITEM_TYPE.Katar:
                        SoundManager.Instance.PlayVoice("Character/Appear_07");
                        break;
                }
            }
            else
            {
                SoundManager.Instance.PlayVoice("Character/Appear_05");
            }
        }

        #endregion

        /// <summary>
        /// TotalCharCount comes from key "1". Each entry of the optional array in key "2" is copied
        /// into a new DCharSimpleInfo, and UpdateHelper is called on it.
        /// </summary>
        private void onResponseCharacterList(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var charCount = sfsObject.GetByte("1");
                TotalCharCount = charCount;

                if (sfsObject.ContainsKey("2"))
                {
                    var data = sfsObject.GetSFSArray("2");
                    for (var i = 0; i < data.Count; i++)
                    {
                        DCharSimpleInfo charInfo = new DCharSimpleInfo();
                        SFSObjectUtil.setSFSObjectToObjectData(data.GetSFSObject(i), charInfo);
                        charInfo.UpdateHelper();
                    }
                }
                
                // The max page is computed before the redraw, so the page label and arrow states
                // use the new count.
                UpdateMaxPage();
                UpdateData();
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
            }
        }
    }
}

/*
 * Drives the character screen's shared action panel: the cash display, the main-character and
 * delete buttons, and the name input with its create button. Its state properties read and write
 * the same CharacterTabWindow fields that the other character windows use, so a change made here,
 * such as switching back to Select mode, is seen by all of them. A button click checks its input
 * locally, then sends an SFSObject request through Protocol. The response handler updates SaveData
 * and the tab window's counters and triggers a redraw.
 */
using static Constants;
using static Constants.ChainComboEnum;
using SaveDataNamespace;
using Sfs2X.Entities.Data;
using System;
using System.Linq;
using UnityEngine;

namespace Window
{
    class CharacterContentWindow : WindowObject
    {
        /// <summary>
        /// Forbidden substrings for new character names, one per non-empty line of the Filter text
        /// asset; onClickedCreate rejects any name that contains one of them.
        /// </summary>
        private string[] filterText;

        GameObject goCreate;
        GameObject goBtnMainChar;
        GameObject goDelete;

        ButtonAdvancedHelper btnCreate;

        UILabel labelCash;
        UILabel labelCharSelect;
        UIInput mInput;

        /// <summary>
        /// Wires the panel's children by their object names. uiObject holds the labels and the
        /// main-character button, uiCreate holds the name input and create button, and uiDelete
        /// holds the delete button. A child that is missing makes FindChild return null, and the
        /// constructor throws.
        /// </summary>
        public CharacterContentWindow(GameObject uiObject, GameObject uiCreate, GameObject uiDelete)
        {
            goCreate = uiCreate;

            var wordList = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/Filtering/Filter");

            // Splitting on both CR and LF with RemoveEmptyEntries handles CRLF and LF files alike
            // and leaves out empty strings. An empty entry would match every name, because
            // Contains("") is always true.
            filterText = wordList.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The split array keeps its own strings, so the text asset can be unloaded right away.
            Resources.UnloadAsset(wordList);
            wordList = null;

            // Labels not listed here are left unchanged. The two static captions are localized
            // only once, at construction.
            foreach (UILabel label in uiObject.GetComponentsInChildren<UILabel>())
            {
                switch (label.name)
                {
                    case "CharSelect": labelCharSelect = label; break;
                    case "Cash Label": labelCash = label; break;
                    case "Label Main Character": label.text = _getText(Localize.E_LocalizeKey.A481); break;
                    case "Label Select": label.text = _getText(Localize.E_LocalizeKey.A482); break;
                }
            }

            goBtnMainChar = uiObject.transform.FindChild("Btn Main Character").gameObject;
            UIEventListener.Get(goBtnMainChar).onClick = onClickedMainCharacter;

            Transform tf_Crate = uiCreate.transform;
            mInput = tf_Crate.FindChild("Input").GetComponent<UIInput>();

            btnCreate = new ButtonAdvancedHelper(tf_Crate.FindChild("Btn Create").gameObject);
            btnCreate.ButtonText = _getText(Localize.E_LocalizeKey.A491);
            btnCreate.onClick = onClickedCreate;

            goDelete = uiDelete.transform.FindChild("Btn Delete").gameObject;
            UIEventListener.Get(goDelete).onClick = onClickedDelete;
        }

        #region 속성
        /// <summary>
        /// Each property in this region forwards to CharacterTabWindow on the CharacterUIManager
        /// singleton. Only mode is writable from this class.
        /// </summary>
        CharacterTabWindow.E_Mode mode
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mMode;
            }
            set
            {
                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mMode = value;
            }
        }

        CharacterJobSelectData.E_State state
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentState;
            }
        }

        CharacterDeleteWrapperClass.E_DeleteType deleteType
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentDeleteType;
            }
        }

        CharacterTabWindow.E_EventMode eventMode
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mEventMode;
            }
        }
        #endregion

        public override void Destroy()
        {
        }

        /// <summary>
        /// Cash is refreshed only when the window is being shown, not when it is hidden.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            if (show)
                UpdateCash();

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // The main-character and delete buttons appear only on a slot that holds an existing
            // character (Select) and has no delete in progress (None).
            bool isActiveBottomButton = state == CharacterJobSelectData.E_State.Select && deleteType == CharacterDeleteWrapperClass.E_DeleteType.None;

            _goSetActive(goBtnMainChar, isActiveBottomButton);
            _goSetActive(goDelete, isActiveBottomButton);

            // 생성 버튼 활성화 유무
            btnCreate.SetButtonEnable(mode == CharacterTabWindow.E_Mode.Create);

            // 텍스트 - 1행
            switch (mode)
            {
                case CharacterTabWindow.E_Mode.Select:
                    // Going back to Select mode discards any name left half-typed in create mode.
                    mInput.text = string.Empty;
                    labelCharSelect.text = _getText(Localize.E_LocalizeKey.A158);   //"캐릭터 선택"
                    break;
                case CharacterTabWindow.E_Mode.Create:
                    labelCharSelect.text = _getText(Localize.E_LocalizeKey.A157);   //"캐릭터 생성"
                    break;
            }

            // 캐릭터 슬롯이 비어 있는지
            _goSetActive(goCreate, state == CharacterJobSelectData.E_State.Create);
        }

        public void UpdateCash()
        {
            // Shows the raw number from SaveData with no digit grouping.
            labelCash.text = SaveDataManager.Instance.SaveData.Cash.ToString();
        }

        #region OnClick
        /// <summary>
        /// If the current character is already the leader, only an information box is shown.
        /// Otherwise a confirmation box runs onClickedCheckYes_MainCharacter when confirmed.
        /// </summary>
        void onClickedMainCharacter(GameObject go)
        {
            // 이미 메인 캐릭터인 경우.
            if(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeaderCharacter)
            {
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A161, Localize.E_LocalizeKey.A23);
                return;
            }
            GlobalMessageBox.Show(Localize.E_LocalizeKey.A160, Localize.E_LocalizeKey.A23, Localize.E_LocalizeKey.A51,
                onClickedCheckYes_MainCharacter);
        }

        void onClickedCheckYes_MainCharacter(GameObject go)
        {
            // 마지막으로 선택한 페이지 초기화
            UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetClickedPage();

            var sfsObject = SFSObject.NewInstance();
            // The request carries the currently loaded character's ID under key "1".
            // onResponseChangeMainCharacter reads the new main ID back from the same key.
            sfsObject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
            Protocol.USER_CHANGE_MAIN_CHAR.Send(onResponseChangeMainCharacter, sfsObject);
        }

        /// <summary>
        /// Checks run in this order: length, then allowed characters, then the word filter. The
        /// first failure shows a message and stops. For example, "a" fails the length check, and
        /// "ab cd" fails the character check. A request is sent only if all three pass.
        /// </summary>
        void onClickedCreate(GameObject go)
        {
            string inputString = mInput.text;
            //총 글자 수는 2자 이상 6자 이내.
            if (inputString.Length < 2 || inputString.Length > 6)
            {
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A154, Localize.E_LocalizeKey.A23);   //"닉네임은 최소 2글자 이상 입력하여 주시길 바랍니다."
                return;
            }

            if (isSpecialText(inputString))
            {
                GlobalMessageBox.Show(Localize.E_LocalizeKey.A845, Localize.E_LocalizeKey.A23);
                return;
            }

            // The match is a plain substring test, so a filtered word anywhere inside the name
            // blocks it. The message names the first word found.
            foreach (string text in filterText)
            {
                if(inputString.Contains(text))
                {
                    GlobalMessageBox.Show(string.Format(_getText(Localize.E_LocalizeKey.A155), text));   //"{0}은 생성할 수 없는 캐릭터 이름입니다."
                    return;
                }
            }

            // 마지막으로 선택한 페이지 초기화
            UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetCreatedPage();

            var sfsObject = SFSObject.NewInstance();
            sfsObject.PutUtfString("1", inputString);
            // Key "1" is the name, and key "2" is the selected job class cast to a byte.
            sfsObject.PutByte("2", (byte)UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentJobClass);

            // In JumpingCharacter mode the request is sent only while SaveData still allows a jump
            // character. Otherwise nothing is sent and no message is shown.
            switch(eventMode)
            {
                case CharacterTabWindow.E_EventMode.Normal:
                    Protocol.CREATE_CHARACTER.Send(onResponseCreateCharacter, sfsObject);
                    break;
                case CharacterTabWindow.E_EventMode.JumpingCharacter:
                    if(SaveDataManager.Instance.SaveData.IsCreateableJumpCharacter)
                        Protocol.CREATE_CHARACTER_JUMP.Send(onResponseCreateCharacter, sfsObject);
                    break;
            }
        }

        /// <summary>
        /// Returns true for a space or for any ASCII character that is not a letter or digit. The
        /// ranges below cover everything under '0', :;&lt;=&gt;?@, [\]^_` and {|}~. Characters
        /// above '~', such as Hangul, pass. For example, "ab_1" is rejected at '_', and "홍길동"
        /// passes.
        /// </summary>
        bool isSpecialText(string text)
        {
            if (text.Contains(" ")) return true;

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] < '0') return true;
                else if (text[i] >= ':' && text[i] <= '@') return true;
                else if (text[i] >= '[' && text[i] <= '`') return true;
                else if (text[i] >= '{' && text[i] <= '~') return true;
            }

            return false;
        }

        /// <summary>
        /// Deleting is not done here. The click only opens the character popup window, which
        /// handles the delete flow.
        /// </summary>
        void onClickedDelete(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");

            UIManagerBase<CharacterUIManager>.Instance.mCharacterPopupWindow.CustomShowWindow(true);
        }
        #endregion

        #region OnResponse
        /// <summary>
        /// On success, the main ID the server returns is stored, and the whole character UI is
        /// redrawn so the leader marker moves. On failure, the server's result message is shown.
        /// </summary>
        void onResponseChangeMainCharacter(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                int mainCharIndex = sfsObject.GetInt("1");

                SaveDataManager.Instance.SaveData.MainCharacterID = mainCharIndex;

                UIManagerBase<CharacterUIManager>.Instance.UpdateData();
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }

        /// <summary>
        /// A successful jump creation adds a blank slot and uses up the jump allowance. The new
        /// character's data is then read from the nested object under key "1".
        /// </summary>
        void onResponseCreateCharacter(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if(eventMode == CharacterTabWindow.E_EventMode.JumpingCharacter)
                {
                    SaveDataManager.Instance.SaveData.BlankSlot++;
                    SaveDataManager.Instance.SaveData.IsCreateableJumpCharacter = false;
                }

                ISFSObject sender = sfsObject.GetSFSObject("1");
                DCharSimpleInfo charInfo = new DCharSimpleInfo();
                SFSObjectUtil.setSFSObjectToObjectData(sender, charInfo);

                // An empty SaveDataList at this point means the new character is the account's
                // first, so it becomes the main character as well.
                bool isFirstCharacter = SaveDataManager.Instance.SaveData.SaveDataList.Count == 0;

                if(isFirstCharacter)
                {
                    // 첫 캐릭인 경우 메인 캐릭터 지정.
                    SaveDataManager.Instance.SaveData.MainCharacterID = charInfo.cid;
                }

                charInfo.UpdateHelper();

                // After the sound, the tab window's total count goes up, the current page is reset
                // and the page count is recalculated, in that order, before mode is set back to
                // Select.
                SoundManager.Instance.PlayEffect("Effect/UI/button(create)");

                // 전체 캐릭터 수 증가
                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.TotalCharCount++;
                // 현재 페이지를 리셋
                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.ResetCurrentData();
                // 최대 페이지를 갱신
                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.UpdateMaxPage();

                // 선택 모드로 전환
                mode = CharacterTabWindow.E_Mode.Select;
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }
        #endregion
    }
}

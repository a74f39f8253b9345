/*
 * Controls a single card in the character slot list. It keeps an E_State for the card and shows or
 * hides its child objects to match. The mState setter reruns updateState only when the value
 * actually changes, and the constructor calls updateState once directly for the starting None
 * state. SetPlayerData fills the card for an existing character, and SetDefaultPlayerData prepares
 * a create card for a job class. updateState clears the class, main marker and delete timer
 * whenever the state is anything but Select.
 */
namespace Window
{
    using static Constants;
    using static Constants.ChainComboEnum;
    using SaveDataNamespace;
    using System;
    using UnityEngine;

    public class CharacterJobSelectData
    {
        #region 열거형
        public enum E_State
        {
            None,       // 비어있음. 
            Select,     // 유저가 선택한 상태 이동 전용.
            Create,     // 캐릭터를 생성하는 버튼을 표시한다.
            BlankSlot,  // 줄을 사용할 수 있음.
            AddSlot,    // 계정 줄을 추가할 수 있음.
        }
        #endregion

        #region 변수
        E_State state;
        #endregion

        #region 스프라이트
        GameObject myGameObject;
        UICheckbox myCheckBox;

        #endregion

        /// <summary>
        /// The delete wrapper is taken from the "Delete" child, and one is added if the child has
        /// none, so mDelete is never null after construction.
        /// </summary>
        CharacterDeleteWrapperClass mDelete;

        #region 게임오브젝트
        GameObject goCreate;
        GameObject goSelect;
        GameObject goMainCharacter;
        GameObject goEvent;

        #endregion

        #region Select용 라벨
        UILabel labelLevel;
        UILabel labelName;

        #endregion

        #region 카드 라벨
        UILabel labelCard;
        UISprite spriteCardImage;
        #endregion

        int index;

        #region 직업군 클래스
        Constants.ChainComboEnum.E_Class jobClass;
        #endregion

        /// <summary>
        /// Picks which child a Create card shows: the "Event" child when set, and the normal
        /// "Create" child otherwise.
        /// </summary>
        bool isJumping;

        #region public속성
        public E_State mState
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    updateState();
                }
            }
        }

        public int Index { get { return index; } }
        public Constants.ChainComboEnum.E_Class mJobClass { get { return jobClass; } }

        public CharacterDeleteWrapperClass.E_DeleteType mDeleteType
        {
            get
            {
                return mDelete.mDeleteType;
            }
        }

        public string mDeleteHourTime
        {
            get
            {
                return mDelete.DeleteHourTime;
            }
        }

        #endregion

        /// <summary>
        /// voidDelegate becomes the card's click handler. The "Event" child is optional, so goEvent
        /// can stay null, and goSetActive allows for that.
        /// </summary>
        public CharacterJobSelectData(Transform tf_Base, UIEventListener.VoidDelegate voidDelegate)
        {
            myGameObject = tf_Base.gameObject;
            myCheckBox = myGameObject.GetComponent<UICheckbox>();
            UIEventListener.Get(myGameObject).onClick = voidDelegate;

            // 삭제 애니메이션 유무.
            var goDelete = tf_Base.FindChild("Delete").gameObject;
            mDelete = goDelete.GetComponent<CharacterDeleteWrapperClass>();
            if (mDelete == null) mDelete = goDelete.AddComponent<CharacterDeleteWrapperClass>();

            goCreate = tf_Base.FindChild("Create").gameObject;
            goSelect = tf_Base.FindChild("Select").gameObject;
            goMainCharacter = tf_Base.FindChild("Main Character").gameObject;

            labelCard = tf_Base.FindChild("Card Label").GetComponent<UILabel>();

            var tf_Event = tf_Base.FindChild("Event");
            if(tf_Event)
                goEvent = tf_Event.gameObject;

            // 셀렉트 라벨
            foreach (UILabel label in goSelect.GetComponentsInChildren<UILabel>())
            {
                switch (label.name)
                {
                    case "Level Label": labelLevel = label; break;
                    case "Name Label": labelName = label; break;
                }
            }

            spriteCardImage = tf_Base.FindChild("Card Image").GetComponent<UISprite>();

            state = E_State.None;

            // Setting state straight to None skips the mState setter, which would see no change.
            // This call applies the None visuals, which hide the card.
            updateState();
        }
        /// <summary>
        /// 캐릭터 선택 인덱스를 설정한다.
        /// </summary>
        public void SetCharIndex(int index, int clickedIndex)
        {
            this.index = index;
            // The card is checked only when its index matches the clicked index. For example,
            // index 3 with clickedIndex 3 checks it, and with clickedIndex 1 unchecks it.
            setCheckBox(index == clickedIndex);
        }

        /// <summary>
        /// 캐릭터 정보를 적용하여 보여준다.(캐릭터 보여지는 화면)
        /// </summary>
        public void SetPlayerData(PlayerData playerData)
        {
            // The state is set to Select before the class is set. Any other state makes
            // updateState clear jobClass.
            mState = E_State.Select;

            setJobClassData(playerData.m_UserCharacterData.Class);

            labelLevel.text = "Lv." + playerData.m_UserCharacterData.Level;
            labelName.text = playerData.m_UserCharacterData.UserName;

            mDelete.UpdateTime(playerData.m_UserCharacterData.DeleteWaitTime);

            // 대표캐릭에 대한 표시
            goSetActive(goMainCharacter, playerData.m_UserCharacterData.IsLeaderCharacter);
        }

        /// <summary>
        /// 캐릭터 생성을 위해 직업군을 변경시킨다.
        /// </summary>
        public void SetDefaultPlayerData(E_Class jobClass, bool isJumping = false)
        {
            // isJumping is stored before the state change so that updateState, running from the
            // setter, picks the right create or event object. setJobClassData runs after it
            // because moving into Create resets jobClass to NONE.
            this.isJumping = isJumping;

            mState = E_State.Create;

            setJobClassData(jobClass);
        }

        void setJobClassData(Constants.ChainComboEnum.E_Class jobClass)
        {
            // 배경 카드의 이미지를 직업군에 맞게 변경한다.
            this.jobClass = jobClass;

            // Only these three classes change the card image. Any other class keeps the current
            // image.
            switch (jobClass)
            {
                case E_Class.Fighter: setCardImage("Card Image Fig"); break;
                case E_Class.Magician: setCardImage("Card Image Mag"); break;
                case E_Class.Thief: setCardImage("Card Image Thi"); break;
            }
        }

        void setCardImage(string spriteName)
        {
            spriteCardImage.spriteName = spriteName;
            spriteCardImage.MakePixelPerfect();
        }

        void setCheckBox(bool isChecked)
        {
            // optionCanBeNone is allowed for a moment so the box can be cleared, and is then
            // switched back off.
            myCheckBox.optionCanBeNone = true;
            myCheckBox.isChecked = isChecked;
            myCheckBox.optionCanBeNone = false;
        }

        void goSetActive(GameObject go, bool isActive)
        {
            // Skips null objects and objects already in the requested state.
            if(go)
            {
                if(go.activeSelf == isActive) return;

                go.SetActive(isActive);
            }
        }

        void updateState()
        {
            goSetActive(myGameObject, state != E_State.None);
            goSetActive(goSelect, state == E_State.Select);
            goSetActive(goCreate, state == E_State.Create && !isJumping);
            goSetActive(goEvent, state == E_State.Create && isJumping);

            // The slot caption appears only on a BlankSlot card and is cleared in every other
            // state.
            labelCard.text = (state == E_State.BlankSlot) ? Localize.GetText(Localize.E_LocalizeKey.A159) : null;

            switch (state)
            {
                case E_State.Create: setCheckBox(false); break;
                case E_State.BlankSlot: setCardImage("Card Image Blank"); break;
                case E_State.AddSlot: setCardImage("Card Image Add"); break;
            }

            if (state != E_State.Select)
            {
                goSetActive(goMainCharacter, false);
                jobClass = E_Class.NONE;
                mDelete.UpdateTime(0);
            }
        }
    }
}

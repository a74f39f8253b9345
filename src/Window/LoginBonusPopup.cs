/*
 * Popup that shows the pending login bonus reward. UpdateData pulls the current record from
 * LoginBonusDataManager and fills the Reward view and the label according to the gift type. The
 * exit button clears the saved bonus, turns the battle camera on when no DirectionSetting exists,
 * shows the tutorial and hides the LoginBonusUIManager UI.
 */
using static Constants.QuestEnum;

using UnityEngine;

namespace Window
{
    public class LoginBonusPopup : WindowObject
    {
        #region member
        // UI
        GameObject uiPopup;
        // 상단
        Reward mReward; // 아이템 전시 구역
        UILabel labelItem; // 아이템 ? 코드, 귀속, 양도 여부 등
        #endregion

        #region constructor
        public LoginBonusPopup(GameObject uiPopup)
        {
            this.uiPopup = uiPopup;
            // UI 대상 설정
            Transform tf = uiPopup.transform;

            // 보상 전용 UI 
            this.mReward = new Reward(tf.FindChild("EF_ItemGet").FindChild("Item"), Reward.E_Mode.RewardItem);
            // Text 설정
            this.labelItem = tf.FindChild("Item Label").GetComponent<UILabel>();
            // 팝업 닫기
            UIEventListener.Get(uiPopup.transform.FindChild("Btn Exit").gameObject).onClick = this.onClickedButton;
            // Button 텍스트 설정
            uiPopup.transform.FindChild("Btn Exit").FindChild("Item Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);
        }
        #endregion

        #region override
        public override void Destroy()
        {
        }

        /// <summary>
        /// The popup object is toggled directly as well as through the base window state.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            this.uiPopup.SetActive(show);
            base.ShowWindow(show);
        }
        #endregion

        #region public
        public override void UpdateData()
        {
            LoginBonusData loginBonusData = LoginBonusDataManager.Instance.GetLoginBonusData();
            // Null means no bonus is pending or its grade or seq is missing from the table; the
            // previous content then stays on screen.
            if (loginBonusData != null)
            {
                this.mReward.SetItem(loginBonusData.ItemCode, loginBonusData.ItemAmount, (E_GiftType)loginBonusData.giftType);
                // For Item, ItemCode is an item id whose name is shown. For the other types it is
                // printed as the amount; for example, Gold with ItemCode 500 gives the A142 text,
                // a space, then 500. Types not listed leave the label unchanged.
                switch (loginBonusData.RewardType)
                {
                    case E_GiftType.Item:
                        ItemData.Item item = ItemDataManager.Instance.GetItem(loginBonusData.ItemCode);
                        // If the item id is unknown, the label keeps its previous text.
                        if (item != null)
                            this.labelItem.text = item.Name;
                        break;
                    case E_GiftType.Gold:
                        this.labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A142) + " " + loginBonusData.ItemCode;
                        break;
                    case E_GiftType.Cash:
                        this.labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A143) + " " + loginBonusData.ItemCode;
                        break;
                    case E_GiftType.Exp:
                        this.labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A144) + " " + loginBonusData.ItemCode;
                        break;
                    case E_GiftType.SkillPoint:
                        // Unlike the types above, SkillPoint and BuddyPoint add no space between
                        // the text and the amount.
                        this.labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A357) + loginBonusData.ItemCode;
                        break;
                    case E_GiftType.BuddyPoint:
                        this.labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A358) + loginBonusData.ItemCode;
                        break;
                }
            }
        }
        #endregion

        #region private
        // 팝업 닫기
        void onClickedButton(GameObject go)
        {
            // 저장된 로그인 보너스 정보 지우기
            SaveDataManager.Instance.m_PlayerData.m_LoginBonus.SetNoData();
            // The battle camera is switched on only when no DirectionSetting instance exists.
            if (DirectionSetting.Instance == null)
                BattleUIManager.Instance.BattleCamera = true;

            TutorialManager.Instance.ShowTutorial();

            // Hides the whole login bonus UI through the static ShowUI, and does this after the
            // tutorial call.
            LoginBonusUIManager.ShowUI(false, null);
        }
        #endregion
    }
}

/*
 * Popup that shows the reward for the day just checked in. Awake wires the OK button, and Start
 * builds the reward slot and hides the popup. SetData is called through LoginCheckWindow's
 * onAniEnd; it opens the popup and fills the label and the slot. The exit button only hides the
 * popup again.
 */
using UnityEngine;

namespace Window
{
    public class LoginCheckPopupWindow : MonoBehaviour
    {
        #region 변수

        // 닫기버튼
        [SerializeField]
        private GameObject goBtnExit = null;
        // 슬롯
        [SerializeField]
        private Transform tf_Reward = null;
        // 보상 아이템 라벨
        [SerializeField]
        private UILabel labelItem = null;

        // 게임오브젝트
        private GameObject myGameObject = null;
        // 버튼 도우미
        private ButtonAdvancedHelper btnExit = null;

        // 슬롯
        private Reward mReward = null;
        #endregion

        #region Unity Function

        private void Awake()
        {
            // 게임오브젝트 초기화
            myGameObject = this.gameObject;

            // 버튼 초기화
            btnExit = new ButtonAdvancedHelper(goBtnExit);
            btnExit.ButtonText = Constants.Localize.OK;
            btnExit.onClick = onClickedBtnExit;
        }

        private void Start()
        {
            // 슬롯 초기화
            mReward = new Reward(tf_Reward, Reward.E_Mode.RewardItem);

            // The popup is hidden at start and is first shown by SetData. SetData uses mReward, so
            // Start must have run before it.
            showWindow(false);
        }
        #endregion

        #region 데이터 초기화
        public void SetData(LoginBonusData data, int bonusDia)
        {
            showWindow(true);

            // Only the six listed gift types set the label. Any other type leaves the previous
            // text in place.
            switch (data.RewardType)
            {
                case Constants.QuestEnum.E_GiftType.Item:
                    ItemData.Item itemData = ItemDataManager.Instance.GetItem(data.ItemCode);
                    // An item code missing from ItemDataManager gives an empty label.
                    labelItem.text = itemData == null ? string.Empty : itemData.Name;
                    break;

                case Constants.QuestEnum.E_GiftType.Gold:
                    // For non-item gifts, ItemCode is shown as the amount, and bonusDia is added
                    // to it in place. For example, Cash with 50 and bonusDia 100 shows the A143
                    // text followed by " 150". LoginCheckWindow passes a clone, so the stored
                    // table entry keeps its value.
                    data.ItemCode += bonusDia;
                    labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A142) + " " + data.ItemCode;
                    break;

                case Constants.QuestEnum.E_GiftType.Cash:
                    data.ItemCode += bonusDia;
                    labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A143) + " " + data.ItemCode;
                    break;

                case Constants.QuestEnum.E_GiftType.Exp:
                    data.ItemCode += bonusDia;
                    labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A144) + " " + data.ItemCode;
                    break;

                case Constants.QuestEnum.E_GiftType.SkillPoint:
                    data.ItemCode += bonusDia;
                    // Unlike the three cases above, these two join the text and the amount without
                    // a space.
                    labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A357) + data.ItemCode;
                    break;

                case Constants.QuestEnum.E_GiftType.BuddyPoint:
                    data.ItemCode += bonusDia;
                    labelItem.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A358) + data.ItemCode;
                    break;
            }

            // The slot receives data after the bonus has been added to it.
            mReward.SetItem(data);
        }
        #endregion

        #region OnClick
        private void onClickedBtnExit(GameObject go)
        {
            if (SoundManager.Instance != null) {
                SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Close)", 0);
            }

            showWindow(false);
        }
        #endregion

        private void showWindow(bool isShow)
        {
            CustomUtils.SetActive(myGameObject, isShow);
        }
    }
}

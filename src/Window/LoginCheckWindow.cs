/*
 * Runs the seven-day attendance board. Start binds the seven day slots under "Items", sets the
 * texts and loads the login check table. updateData then fills the slots, marks the earlier days
 * and reads the saved login count. Timed Invoke calls play the effect on today's box, reveal its
 * check, and pass today's bonus to onAniEnd, adding the extra dia only on day 7.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class LoginCheckWindow : MonoBehaviour
    {
        // 출석체크[Label]
        [SerializeField]
        private UILabel labelTitle = null;
        // 출석 보상 내역[Label]
        [SerializeField]
        private UILabel labelBonusName = null;
        // 추가다이아[Label]
        [SerializeField]
        private UILabel labelDiaName = null;
        // 다시 접속해 출첵하면 ~[Label]
        [SerializeField]
        private UILabel labelDescription = null;
        // 확인버튼
        [SerializeField]
        private GameObject goBtnClose = null;
        // 애니메이션
        [SerializeField]
        private GameObject goEffect = null;

        // 버튼도우미
        private ButtonAdvancedHelper btnClose = null;
        // 보상연출슬롯
        private Reward[] arrReward = null;
        // 체크박스
        private GameObject[] arrChecks = null;
        // 로그인 체크 데이터
        private Dictionary<int, LoginBonusData> loginCheckBonusDic;
        // 추가 다이아
        private int loginCheckAdditoryDia;
        // 출석 인덱스
        private int loginBonusCount;

        #region 프로퍼티
        /// <summary>
        /// Set by LoginCheckUIManager to the popup's SetData. It receives a clone of today's data
        /// (or null if the day has no entry) and the extra dia.
        /// </summary>
        public System.Action<LoginBonusData, int> onAniEnd { get; set; }
        #endregion

        #region Unity Function

        void Start()
        {
            // 버튼 초기화
            btnClose = new ButtonAdvancedHelper(goBtnClose);
            btnClose.ButtonText = Constants.Localize.OK;
            btnClose.onClick = onClickedBtnClose;

            // 슬롯[보상연출] 초기화
            Transform _Items = this.transform.FindChild("Items");
            const int arraySize = 7;
            UILabel[] labelDay = null;

            // If "Items" is missing, the arrays stay null, and updateData logs an error and
            // returns before using them.
            if (_Items)
            {
                arrReward = new Reward[arraySize];
                labelDay = new UILabel[arraySize];
                arrChecks = new GameObject[arraySize];

                // 보상 연출
                for (int i = 0; i < arraySize; i++)
                {
                    // Day children are named "1" to "7", without padding.
                    Transform tf = _Items.FindChild((i + 1).ToString());

                    arrReward[i] = new Reward(tf, Reward.E_Mode.RewardItem);

                    labelDay[i] = tf.FindChild("Label Day").GetComponent<UILabel>();

                    arrChecks[i] = tf.FindChild("Check").gameObject;
                }
            }

            CustomUtils.SetActive(goEffect, false);

            loginCheckAdditoryDia = BasisType.LOGIN_CHECK_ADDITORY_DIA.GetInt();

            labelTitle.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1813);
            labelBonusName.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1814);
            labelDiaName.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A143) + " " + loginCheckAdditoryDia;
            labelDescription.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1815);

            if (labelDay != null)
            {
                for (int i = 0; i < labelDay.Length; i++)
                {
                    // The A1816 text is used as a format string, with the 1-based day as its
                    // argument.
                    labelDay[i].text = string.Format(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1816), i + 1);
                }
            }

            if (LoginBonusDataManager.Instance != null)
            {
                loginCheckBonusDic = LoginBonusDataManager.Instance.GetLoginCheckDic();
            }

            updateData();
        }
        #endregion

        private void updateData()
        {
            if (arrReward == null)
            {
                Constants.LogError("arrReward is Null");
                return;
            }

            if (arrChecks == null)
            {
                Constants.LogError("arrChecks is Null");
                return;
            }

            if (loginCheckBonusDic == null)
            {
                Constants.LogError("loginCheckBonusDic is Null");
                return;
            }

            if (SaveDataManager.Instance == null)
            {
                return;
            }

            int i = 0;
            int day = 1;
            // Slot i shows the entry for day i + 1. A day missing from the table leaves its slot
            // unset.
            while (i < arrReward.Length)
            {
                if (loginCheckBonusDic.ContainsKey(day)) {
                    arrReward[i].SetItem(loginCheckBonusDic[day]);
                }

                ++i;
                ++day;
            }

            // 0~6까지의 인덱스로 변경
            loginBonusCount = SaveDataManager.Instance.SaveData.LoginBonusCount - 1;
            SaveDataManager.Instance.SaveData.ResetLoginBonusCount();

            for (int j = 0; j < arrChecks.Length; j++)
            {
                CustomUtils.SetActive(arrChecks[j], j < loginBonusCount);
            }

            // 체크표시 연출
            Invoke("playAnimation", 1f);
        }

        // 애니메이션
        private void playAnimation()
        {
            if (goEffect == null)
            {
                return;
            }

            goEffect.transform.position = arrChecks[loginBonusCount].transform.position;
            CustomUtils.SetActive(goEffect, true);

            // Invoke finds methods by name, so renaming showCheckBox, playAction or playAnimation
            // breaks these delayed calls without a compile error. Counted from the end of
            // updateData, the effect appears at 1 s, today's check at 1.5 s and the reward popup
            // at 2 s.
            Invoke("showCheckBox", 0.5f);
            Invoke("playAction", 1f);
        }

        // 애니메이션이 끝나면 출첵한 날짜의 체크 표시 펼치기
        private void showCheckBox()
        {
            CustomUtils.SetActive(arrChecks[loginBonusCount], true);
        }

        private void playAction()
        {
            int index = loginBonusCount + 1;
            LoginBonusData loginBonusData = null;

            if (loginCheckBonusDic.ContainsKey(index))
                loginBonusData = loginCheckBonusDic[index].Clone();

            // index is back to the 1-based day, so only day 7 adds loginCheckAdditoryDia. The
            // entry is cloned because the popup's SetData changes its ItemCode.
            CustomUtils.Execute(onAniEnd, loginBonusData, index == 7 ? loginCheckAdditoryDia : 0);
        }

        private void onClickedBtnClose(GameObject go)
        {
            if (SoundManager.Instance != null) {
                SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Close)", 0);
            }

            // Hides the whole login check UI, not just this window.
            UIManagerBase<LoginCheckUIManager>.ShowUI(false, null);
        }
    }
}

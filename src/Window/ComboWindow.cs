/*
 * Shows the chain combo table for the player's class in five slots, each with its unlock level,
 * attack increase and a lock marker. The constructor localizes labels, finds the slots and images,
 * hides the images that don't apply and loads level and attack lists from ChainComboManager. Only
 * a Fighter loads two pairs of lists, one-hand and two-hand. UpdateData writes the lists into the
 * slots, and ShowOhs and ShowThs switch the Fighter's view through isOhs and then refresh.
 * ComboTabWindow calls them from its tab clicks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window {
    public class ComboWindow : WindowObject {
        private GameObject uiObject;

        private GameObject comboOhsImg;
        private GameObject comboThsImg;
        private GameObject comboMagImg;
        private GameObject comboThiImg;


        private List<ComboUIObject> comboUIObjectList = new List<ComboUIObject>();

        /// <summary>
        /// Selects which Fighter pair UpdateData shows, with true meaning one-hand. Only ShowOhs
        /// changes it. The Magician and Thief set-up leaves it false through ShowOhs(false), and
        /// their UpdateData branches never read it.
        /// </summary>
        private bool isOhs = true;

        // 리스트
        private List<int> thiComboLevelList;
        /// <summary>
        /// These lists are filled per class in the constructor. Those for other classes stay null
        /// and are read only in their own class branch of UpdateData.
        /// </summary>
        private List<float> thiComboAtkIncPerList;
        private List<int> magComboLevelList;
        private List<int> ohsComboLevelList;
        private List<int> thsComboLevelList;

        private List<float> magComboAtkIncPerList;
        private List<float> ohsComboAtkIncPerList;
        private List<float> thsComboAtkIncPerList;


        public ComboWindow(GameObject uiObject) {
            this.uiObject = uiObject;

            foreach (UILabel comboLabel in uiObject.GetComponentsInChildren<UILabel>()) {
                switch (comboLabel.name) {
                    case "Label Atk":
                        comboLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A640);
                        break;
                    case "Label Level":
                        comboLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A148);
                        break;
                }

            }

            // Slots are the children named "Combo 01" through "Combo 05". The five entries here
            // fix how many rows UpdateData fills.
            for (int i = 1; i <= 5; i++) {
                comboUIObjectList.Add(new ComboUIObject(uiObject.transform.FindChild("Combo 0" + i).gameObject));
            }

            Transform comboImgTF = uiObject.transform.FindChild("UI Combo Image");

            comboOhsImg = comboImgTF.FindChild("Combo Ohs").gameObject;
            comboThsImg = comboImgTF.FindChild("Combo Ths").gameObject;
            comboMagImg = comboImgTF.FindChild("Combo Mag").gameObject;
            comboThiImg = comboImgTF.FindChild("Combo Thi").gameObject;


            // The images must be found before this switch, since ShowOhs and ShowThs set them
            // active. Each ShowOhs or ShowThs call here also plays the click sound.
            switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class) { 
                case Constants.ChainComboEnum.E_Class.Fighter:
                    comboMagImg.SetActive(false);
                    comboThiImg.SetActive(false);
                    // A Fighter starts on one-hand: isOhs keeps its initial true, and only the
                    // two-hand image is hidden.
                    ShowThs(false);

                    ohsComboLevelList = ChainComboManager.Instance.GetLevel(Constants.ChainComboEnum.E_ComboWeaponType.OneHand, Constants.ChainComboEnum.E_Class.Fighter);
                    ohsComboAtkIncPerList = ChainComboManager.Instance.GetAtkIncPer(Constants.ChainComboEnum.E_ComboWeaponType.OneHand, Constants.ChainComboEnum.E_Class.Fighter);

                    thsComboLevelList = ChainComboManager.Instance.GetLevel(Constants.ChainComboEnum.E_ComboWeaponType.TwoHand, Constants.ChainComboEnum.E_Class.Fighter);
                    thsComboAtkIncPerList = ChainComboManager.Instance.GetAtkIncPer(Constants.ChainComboEnum.E_ComboWeaponType.TwoHand, Constants.ChainComboEnum.E_Class.Fighter);

                    break;
                case Constants.ChainComboEnum.E_Class.Magician:
                    ShowOhs(false);
                    ShowThs(false);
                    comboThiImg.SetActive(false);

                    magComboLevelList = ChainComboManager.Instance.GetLevel(Constants.ChainComboEnum.E_ComboWeaponType.Staff, Constants.ChainComboEnum.E_Class.Magician);
                    magComboAtkIncPerList = ChainComboManager.Instance.GetAtkIncPer(Constants.ChainComboEnum.E_ComboWeaponType.Staff, Constants.ChainComboEnum.E_Class.Magician);
                    break;
                case Constants.ChainComboEnum.E_Class.Thief:
                    ShowOhs(false);
                    ShowThs(false);
                    comboMagImg.SetActive(false);

                    thiComboLevelList = ChainComboManager.Instance.GetLevel(Constants.ChainComboEnum.E_ComboWeaponType.Claw, Constants.ChainComboEnum.E_Class.Thief);
                    thiComboAtkIncPerList = ChainComboManager.Instance.GetAtkIncPer(Constants.ChainComboEnum.E_ComboWeaponType.Claw, Constants.ChainComboEnum.E_Class.Thief);
                    break;
                default:
                    Constants.LogError("정의되지 않은 직업입니다.");
                    break;
            }

        }

        public override void Destroy() {

        }

        /// <summary>
        /// The combo tab window is shown whatever show is.
        /// </summary>
        public override void ShowWindow(bool show) {
            uiObject.SetActive(show);
            UIManagerBase<SkillUIManager>.Instance.m_ComboTabWindow.ShowWindow(true);
            base.ShowWindow(show);
        }

        public override void UpdateData() {
            switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class) {

                case Constants.ChainComboEnum.E_Class.Fighter:
                    // A slot is written only when both lists reach its index. With three entries,
                    // slots 4 and 5 keep whatever they showed before.
                    for (int i = 0; i < comboUIObjectList.Count; i++)
                    {
                        if (isOhs)
                        {
                            if (ohsComboLevelList.Count > i && ohsComboAtkIncPerList.Count > i)
                            {
                                comboUIObjectList[i].LevelLabel.text = ohsComboLevelList[i].ToString();
                                // The factor is shown as a truncated percentage: 0.25 gives 25,
                                // written as "25%", and 0.257 gives 25.7, cut to "25%".
                                comboUIObjectList[i].PlusAtkLabel.text = ((int)(ohsComboAtkIncPerList[i] * 100)).ToString() + "%";
                                // A slot is unlocked when its level is at most the player's level.
                                // A level 30 entry is locked for a level 29 player and open at
                                // level 30.
                                if (ohsComboLevelList[i] <= SaveDataManager.Instance.m_PlayerLevel)
                                {
                                    comboUIObjectList[i].LockGO.SetActive(false);
                                }
                                else
                                {
                                    comboUIObjectList[i].LockGO.SetActive(true);
                                }
                            }
                        }
                        else
                        {

                            // Two-hand branch, taken after ShowOhs(false). It uses the same index
                            // bounds and the same lock rule.
                            if (thsComboLevelList.Count > i && thsComboAtkIncPerList.Count > i)
                            {
                                comboUIObjectList[i].LevelLabel.text = thsComboLevelList[i].ToString();
                                comboUIObjectList[i].PlusAtkLabel.text = ((int)(thsComboAtkIncPerList[i] * 100)).ToString() + "%";
                                if (thsComboLevelList[i] <= SaveDataManager.Instance.m_PlayerLevel)
                                {
                                    comboUIObjectList[i].LockGO.SetActive(false);
                                }
                                else
                                {
                                    comboUIObjectList[i].LockGO.SetActive(true);
                                }
                            }
                        }
                    }
                    break;
                case Constants.ChainComboEnum.E_Class.Magician:
                    // Magician and Thief have one list pair each and ignore isOhs.
                    for (int i = 0; i < comboUIObjectList.Count; i++)
                    {
                        if (magComboLevelList.Count > i && magComboAtkIncPerList.Count > i)
                        {
                            comboUIObjectList[i].LevelLabel.text = magComboLevelList[i].ToString();
                            comboUIObjectList[i].PlusAtkLabel.text = ((int)(magComboAtkIncPerList[i] * 100)).ToString() + "%";
                            if (magComboLevelList[i] <= SaveDataManager.Instance.m_PlayerLevel)
                            {
                                comboUIObjectList[i].LockGO.SetActive(false);
                            }
                            else
                            {
                                comboUIObjectList[i].LockGO.SetActive(true);
                            }
                        }
                    }
                    break;
                case Constants.ChainComboEnum.E_Class.Thief:
                    for (int i = 0; i < comboUIObjectList.Count; i++)
                    {
                        if (thiComboLevelList.Count > i && thiComboAtkIncPerList.Count > i)
                        {
                            comboUIObjectList[i].LevelLabel.text = thiComboLevelList[i].ToString();
                            comboUIObjectList[i].PlusAtkLabel.text = ((int)(thiComboAtkIncPerList[i] * 100)).ToString() + "%";
                            if (thiComboLevelList[i] <= SaveDataManager.Instance.m_PlayerLevel)
                            {
                                comboUIObjectList[i].LockGO.SetActive(false);
                            }
                            else
                            {
                                comboUIObjectList[i].LockGO.SetActive(true);
                            }
                        }
                    }
                    break;

                default:
                    Constants.LogError("정의되지 않은 직업입니다.");
                    break;

            }
        }

        public void ShowOhs(bool show)
        {
            // Classes other than Fighter may only hide the image. A show request from them does
            // nothing and plays no sound.
            if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class == Constants.ChainComboEnum.E_Class.Fighter || show == false)
            {
                comboOhsImg.SetActive(show);

                // isOhs follows show, so ShowOhs(false) alone moves the Fighter view to two-hand
                // data on the next refresh.
                isOhs = show;
                if (show == true)
                    UpdateData();

                SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0.0f);//11 09
            }
        }

        public void ShowThs(bool show)
        {
            if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class == Constants.ChainComboEnum.E_Class.Fighter || show == false)
            {
                comboThsImg.SetActive(show);

                // ShowThs leaves isOhs alone and refreshes with whichever list pair ShowOhs last
                // selected.
                if (show == true)
                    UpdateData();
                SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0.0f);//11 09
            }
        }

        /// <summary>
        /// Holds the widgets of one combo slot: the Level and Plus Atk labels under its Label
        /// child, and its Lock object. A label whose name isn't found stays null.
        /// </summary>
        private class ComboUIObject
        {
            public ComboUIObject(GameObject go)
            {
                foreach (UILabel label in go.transform.FindChild("Label").GetComponentsInChildren<UILabel>())
                {
                    switch (label.name)
                    {
                        case "Level":
                            levelLabel = label;
                            break;
                        case "Plus Atk":
                            plusAtkLabel = label;
                            break;
                    }
                }
                lockGO = go.transform.FindChild("Lock").gameObject;
            }

            private UILabel levelLabel;
            public UILabel LevelLabel
            {
                get { return levelLabel; }
                set { levelLabel = value; }
            }
            private UILabel plusAtkLabel;
            public UILabel PlusAtkLabel
            {
                get { return plusAtkLabel; }
                set { plusAtkLabel = value; }
            }
            private GameObject lockGO;
            public GameObject LockGO
            {
                get { return lockGO; }
                set { lockGO = value; }
            }
        }

    }
}

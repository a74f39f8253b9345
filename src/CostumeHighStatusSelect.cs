/*
 * Lets the player pick one costume status option from a grid of checkbox entries. Awake localizes
 * the two fixed labels and wraps each grid child in a CostumeOptionClass, whose click reports the
 * number parsed from the child's name back to onClickedNum. SetCostumeInfo fills the entries from
 * the inventory's status text list, and onClickedNum toggles the selection. Every selection
 * change, including Init's reset to zero, raises OnSelected so the owner can read
 * SelectedOptionNum and SelectedOptionText.
 */
using static Constants;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CostumeHighStatusSelect : MonoBehaviour
{
    #region class CostumeOptionClass

    /// <summary>
    /// Wraps one grid entry: its checkbox, two labels that show the same text, and a number parsed
    /// from the entry's GameObject name. That name must parse as a byte, or byte.Parse throws in
    /// the constructor.
    /// </summary>
    class CostumeOptionClass
    {
        private GameObject myGameObject;

        private UICheckboxAdvanced checkBox;

        private UILabel labelCheck;

        private UILabel labelNormal;

        private byte myNum;

        private string optionText;

        public CostumeOptionClass(Transform tf_Base, Action<byte> onClicked)
        {
            myGameObject = tf_Base.gameObject;
            checkBox = tf_Base.GetComponent<UICheckboxAdvanced>();
            labelCheck = tf_Base.FindChild("CheckLabel").GetComponent<UILabel>();
            labelNormal = tf_Base.FindChild("NormalLabel").GetComponent<UILabel>();
            myNum = byte.Parse(myGameObject.name);

            UIEventListener.Get(myGameObject).onClick = go =>
            {
                onClicked(myNum);
            };

            Init();
        }

        public string OptionText
        {
            get { return optionText; }
        }

        public void Init()
        {
            if (checkBox != null)
                checkBox.isChecked = false;
        }

        /// <summary>
        /// A null or empty text hides the entry, so entries without a status stay invisible; any
        /// other text shows the entry on both labels.
        /// </summary>
        public void SetText(string text)
        {
            optionText = text;

            if (string.IsNullOrEmpty(OptionText))
            {
                setActive(false);
            }
            else
            {
                setActive(true);

                if (labelCheck != null)
                    labelCheck.text = OptionText;

                if (labelNormal != null)
                    labelNormal.text = OptionText;
            }
        }

        private void setActive(bool isActive)
        {
            if (myGameObject)
            {
                if (myGameObject.activeSelf == isActive)
                    return;

                myGameObject.SetActive(isActive);
            }
        }
    }

    #endregion

    private List<CostumeOptionClass> optionList = new List<CostumeOptionClass>();

    private GameObject myGameObject;

    private byte selectedOptionNum;

    public byte SelectedOptionNum
    {
        get { return selectedOptionNum; }
    }

    public string SelectedOptionText
    {
        get
        {
            // Option number n maps to list index n - 1 in grid enumeration order. For example,
            // number 3 reads optionList[2], while the unselected value 0 gives -1 and returns an
            // empty string.
            if (selectedOptionNum - 1 >= 0 && selectedOptionNum - 1 < (int)optionList.Count)
                return optionList[selectedOptionNum - 1].OptionText;

            return string.Empty;
        }
    }

    public Action OnSelected;

    private void Awake()
    {
        myGameObject = gameObject;

        Transform myTr_Root = transform;

        UILabel label = myTr_Root.FindChild("Label description").GetComponent<UILabel>();

        if (label != null)
        {
            label.text = Localize.GetText(Localize.E_LocalizeKey.A963);
        }

        UILabel label2 = myTr_Root.FindChild("Label warning").GetComponent<UILabel>();

        if (label2 != null)
        {
            label2.text = string.Format(Localize.GetText(Localize.E_LocalizeKey.A964), BasisType.COST_OF_PART_CHANGE_COSTUME_STATUS_DIA.GetInt());
        }

        // Iterating a Transform visits its direct children, so each child becomes one option.
        foreach (Transform tf in myTr_Root.FindChild("grid"))
        {
            optionList.Add(new CostumeOptionClass(tf, onClickedNum));
        }
    }

    public void Init()
    {
        // Zero means no selection; the checkboxes are unchecked and OnSelected fires so listeners
        // see the cleared state.
        selectedOptionNum = 0;

        foreach (CostumeOptionClass option in optionList)
        {
            option.Init();
        }

        if(OnSelected != null)
                OnSelected();
    }

    public void SetActive(bool isActive)
    {
        if (myGameObject)
        {
            if (myGameObject.activeSelf == isActive)
                return;

            myGameObject.SetActive(isActive);
        }
    }

    public void SetCostumeInfo(long itemDBID)
    {
        // Entries come in consecutive pairs that are joined into one option text. With five
        // entries, 0+1 and 2+3 become options and the unpaired last one is dropped. A null list
        // leaves the current texts untouched.
        List<string> temp = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusTextList(itemDBID, false);

        if (temp == null)
            return;

        List<string> c_OptionList = new List<string>();

        for (int i = 0; i < temp.Count; i += 2)
        {
            if (i + 1 < temp.Count)
                c_OptionList.Add(temp[i] + temp[i + 1]);
        }

        // Entries beyond the number of pairs get an empty string, which SetText turns into a
        // hidden entry.
        for (int i = 0; i < optionList.Count; i++)
        {
            optionList[i].SetText(((i < c_OptionList.Count) ? c_OptionList[i] : string.Empty));
        }
    }

    private void onClickedNum(byte num)
    {
        // Clicking the already selected number clears the selection to 0, and any other number
        // replaces it.
        if (selectedOptionNum == num)
        {
            selectedOptionNum = 0;
        }
        else
        {
            selectedOptionNum = num;
        }

        if(OnSelected != null)
            OnSelected();
    }
}

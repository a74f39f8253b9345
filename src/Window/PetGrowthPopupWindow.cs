/*
 * Shows the result popup after a pet levels up through growth. The three-argument ShowWindow fills
 * the pet slot, the gained-level text and the before and after level labels. Open hands control
 * back to the growth window's ClickPetGrowth, Exit calls its Init instead, and both hide the
 * popup.
 */
using UnityEngine;
using static Constants.Localize;

namespace Window
{
    public class PetGrowthPopupWindow : WindowObject
    {
        private GameObject uiPopup;
        private ButtonAdvancedHelper btnOpen;
        private ButtonAdvancedHelper btnExit;
        private InventoryItemInfo petInfo;
        private UILabel labelDescription;
        private UILabel labelBeforeLevel;
        private UILabel labelAfterLevel;

        public PetGrowthPopupWindow(GameObject uiPopup)
        {
            this.uiPopup = uiPopup;
            Transform node = uiPopup.transform;

            btnOpen = new ButtonAdvancedHelper(node.FindChild("Btn Open").gameObject);
            btnOpen.onClick += onClickedOpen;
            btnOpen.ButtonText = _getText(E_LocalizeKey.A1052);
            btnExit = new ButtonAdvancedHelper(node.FindChild("Btn Exit").gameObject);
            btnExit.onClick += onClickedExit;
            btnExit.ButtonText = _getText(E_LocalizeKey.A137);
            // Unlike in the compose window, the component is always added rather than looked up
            // first.
            petInfo = node.FindChild("Item Ingredient 01").gameObject.AddComponent<InventoryItemInfo>();
            labelDescription = node.FindChild("Label description").GetComponent<UILabel>();
            GameObject obj = node.FindChild("Result").gameObject;
            labelBeforeLevel = obj.transform.FindChild("Label (Before)").GetComponent<UILabel>();
            labelAfterLevel = obj.transform.FindChild("Label (After)").GetComponent<UILabel>();
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            _goSetActive(uiPopup, show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// The levels come from PetManager's current data for petDBID, so that data must already
        /// hold the new level. Example: beforeLevel 5 with the pet now at level 8 gives a
        /// description with 3 levels gained and labels showing 5 and 8.
        /// </summary>
        public void ShowWindow(int petID, long petDBID, int beforeLevel)
        {
            SoundManager.Instance.PlayEffect("Pet/Common/Pet_Level_Up");
            ShowWindow(true);
            petInfo.SetItem(petID, 1, petDBID);
            PetData data = PetManager.Instance.GetPetInvenByDBID(petDBID);
            labelDescription.text = string.Format(_getText(E_LocalizeKey.A1038), data.m_PetItem.Name, data.Level - beforeLevel);
            labelBeforeLevel.text = _getText(E_LocalizeKey.A148) + " " + beforeLevel;
            labelAfterLevel.text = _getText(E_LocalizeKey.A148) + " " + data.Level;
            // At level 30 or higher the Open button is greyed out and disabled. Below that it is
            // green and enabled.
            if (data.Level >= 30)
            {
                btnOpen.SetButtonEnable(false, "BtnGray");
            }
            else
            {
                btnOpen.SetButtonEnable(true, "BtnGreen");
            }
        }

        public override void UpdateData()
        {
        }

        /// <summary>
        /// Open asks the growth window to continue through ClickPetGrowth before the popup hides.
        /// </summary>
        private void onClickedOpen(GameObject go)
        {
            PetShopUIManager.Instance.m_PetGrowthWindow.ClickPetGrowth();
            ShowWindow(false);
        }

        /// <summary>
        /// Exit resets the growth window through Init instead of continuing.
        /// </summary>
        private void onClickedExit(GameObject go)
        {
            PetShopUIManager.Instance.m_PetGrowthWindow.Init();
            ShowWindow(false);
        }
    }
}

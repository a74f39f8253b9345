/*
 * Shows a title-screen message popup. PopUpState picks the description text from a LoginManager
 * popup state and opens the popup, and the OK button hides it again.
 */
using UnityEngine;

namespace Window
{
    public class TitlePopupWindow : WindowObject
    {
        GameObject uiPopup;
        UILabel descriptionLabel;
        public TitlePopupWindow(GameObject uiPopup)
        {
            this.uiPopup = uiPopup;

            Transform t = uiPopup.transform;

            descriptionLabel = t.FindChild("Description Label").GetComponent<UILabel>();

            UIEventListener.Get(t.FindChild("Btn Okay").gameObject).onClick = onClickedBtnOkay;
        }

        public override void Destroy()
        {
            
        }

        public override void UpdateData()
        {
            
        }

        public override void ShowWindow(bool show)
        {
            uiPopup.SetActive(show);
            base.ShowWindow(show);
        }

        void onClickedBtnOkay(GameObject go)
        {
            ShowWindow(false);
        }

        /// <summary>
        /// Sets the description only for the late-character and late-server states, so any other
        /// state leaves the previous text. The popup is shown in every case.
        /// </summary>
        public void PopUpState(int state)
        {
            if (state == (int)LoginManager.E_LoginPopUpState.LateCharNone)
            {
                descriptionLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A449);
            }
            if (state == (int)LoginManager.E_LoginPopUpState.LateServerNone)
            {
                descriptionLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A450);
            }
            if (state == (int)LoginManager.E_LoginPopUpState.RegisterSameID)
            {
            }
            if (state == (int)LoginManager.E_LoginPopUpState.RequestAccepted)
            {
            }
            if (state == (int)LoginManager.E_LoginPopUpState.NetworkError)
            {
            }
            ShowWindow(true);
        }
    }
}

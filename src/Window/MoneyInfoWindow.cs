/*
 * Shows the player's currencies and action points in the top bar and drives a sliding cash bar.
 * The constructor finds labels, the action point bar and the buttons by name. It wires the cash
 * bar, its buy buttons and every child named "Collider" to the same toggle, and starts with those
 * colliders off. UpdateData fills the currency labels. UpdateTime and UpdateBar show action point
 * data when the window is shown and, after SetEvent(true), whenever ActionPointManager raises its
 * events. isCashBar tracks whether the bar is out, and isLock blocks opening it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Window
{
    public class MoneyInfoWindow : WindowObject
    {
        private UILabel cashLabel;
        private UILabel goldLabel;
        private UILabel buddyLabel;
        private UILabel honorLabel;

        private bool isCashBar = false;
        private bool isLock = false;

        private GameObject cashBar;

        private UILabel label_ACPTime;

        private UILabel label_ACP;

        private Transform acpBarTf;

        private float acpBarLength;

        public UIEventListener.VoidDelegate onClickedCashBar2 = null;

        private List<Collider> colliderList = new List<Collider>();

        private UILabel labelLevel;

        private UILabel labelBtnBuyCash;
        private UILabel labelBtnBuyGold;
        
        public MoneyInfoWindow(GameObject uiTabBar)
        {
			foreach (UILabel label in uiTabBar.GetComponentsInChildren<UILabel>()) {
				switch (label.name) {
				case "Cash Label":
					cashLabel = label;
					break;
				case "Gold Label":
					goldLabel = label;
					break;
				case "Friend Label":
					buddyLabel = label;
					break;
				case "Fame Label":
					honorLabel = label;
					break;
                case "Label Action Point Time":
                    label_ACPTime = label;
                    break;
                case "Label Action Point":
                    label_ACP = label;
                    break;
				}
			}

            // This path is read without null checks, so the "Tab Bar" and "Level Static Label"
            // children must exist.
            labelLevel = uiTabBar.transform.FindChild("Tab Bar").FindChild("Level Static Label").GetComponent<UILabel>();

            acpBarTf = uiTabBar.transform.FindChild("Tab Bar").FindChild("Cash Bar").FindChild("Action").FindChild("Sprite (Action Point)");
            if(acpBarTf != null)
            {
                // The starting x scale is kept as the full-bar length that UpdateBar scales down
                // from.
                acpBarLength = acpBarTf.localScale.x;
            }

            foreach (UIButtonAdvanced btn in uiTabBar.GetComponentsInChildren<UIButtonAdvanced>()) {
				switch (btn.name) {
				case "Cash Bar":
					cashBar = btn.gameObject;
					UIEventListener.Get(cashBar).onClick = onClickedCashBar;
					UIEventListener.Get(cashBar.transform.FindChild("Btn BuyCash").gameObject).onClick = onClickedCashBuy;
					UIEventListener.Get(cashBar.transform.FindChild("Btn BuyGold").gameObject).onClick = onClickedGoldBuy;
                    Transform labelBtnBuyCashTf = cashBar.transform.FindChild("Btn BuyCash").FindChild("BuyCash Label");
                    if (labelBtnBuyCashTf)
                    {
                        labelBtnBuyCash = labelBtnBuyCashTf.GetComponent<UILabel>();
                    }
                    Transform labelBtnBuyGoldTf = cashBar.transform.FindChild("Btn BuyGold").FindChild("BuyGold Label");
                    if (labelBtnBuyGoldTf)
                    {
						labelBtnBuyGold = labelBtnBuyGoldTf.GetComponent<UILabel>();
					}
					break;
				}
			}

			// These colliders also toggle the bar, and ColliderEnable turns them on only while the
			// bar is open, so clicking one closes it.
			foreach (Collider col in uiTabBar.GetComponentsInChildren<Collider>()) {
				if(col.name == "Collider"){
                    colliderList.Add(col);
					UIEventListener.Get(col.gameObject).onClick = onClickedCashBar;
				}
            }

            // This is a static assignment, so the most recently constructed window's handler
            // replaces any earlier one.
            ShopItemsPurchaseWindow.onBtnCancel = onClickedCashBar;

            ColliderEnable(false);
        }

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
			if (goldLabel != null) {
				goldLabel.text = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold.ToString();
			}
			if (cashLabel != null) {
				cashLabel.text = SaveDataManager.Instance.SaveData.Cash.ToString();
			}

            // Honor points are written when a WorldBossUIManager instance exists; buddy points are
            // written only when there is none.
            if (UIManagerBase<WorldBossUIManager>.Instance != null) {
                if (honorLabel != null)
                {
                    honorLabel.text = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint.ToString();
                }
			} else if (buddyLabel != null) {
				buddyLabel.text = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint.ToString();
			}
		}

		public void UpdateData(GameObject go)
		{
			UpdateData();
		}

		public override void ShowWindow(bool show)
		{
            // Action point values are refreshed before the base class runs, on both show and hide.
            UpdateBar();
            UpdateTime();

            base.ShowWindow(show);
		}

        /// <summary>
        /// Handlers are added to or removed from the manager's events, so calls must be paired: two
        /// adds register each handler twice. Nothing happens when there is no manager.
        /// </summary>
        public void SetEvent(bool isAdd)
        {
            if (ActionPointManager.Instance == null)
                return;

            if (isAdd)
            {
                ActionPointManager.Instance.UpdateTime += UpdateTime;
                ActionPointManager.Instance.UpdateBar += UpdateBar;
            }
            else
            {
                ActionPointManager.Instance.UpdateTime -= UpdateTime;
                ActionPointManager.Instance.UpdateBar -= UpdateBar;
            }
        }

        private void UpdateTime()
        {
            if (label_ACPTime != null)
                label_ACPTime.text = ActionPointManager.Instance.IncTime;
        }

        private StringBuilder sb = new StringBuilder(4);

        /// <summary>
        /// Worked case: CurrentAP 30, MaxAP 60 and a full length of 200 give the text "30/60" and
        /// an x scale of 100. At or above MaxAP the full length is used, and zero AP hides the bar.
        /// With MaxAP 0, any positive CurrentAP takes the full-length branch, so no division
        /// happens.
        /// </summary>
        private void UpdateBar()
        {
            sb.Length = 0;
            sb.Append(ActionPointManager.Instance.CurrentAP).Append("/").Append(ActionPointManager.Instance.MaxAP);
            if (label_ACP != null)
            {
                label_ACP.text = sb.ToString();
            }
            if (acpBarTf != null)
            {
                bool result = (ActionPointManager.Instance.CurrentAP > 0);
                acpBarTf.gameObject.SetActive(result);
                if (result)
                {
                    acpBarTf.localScale = new Vector3((ActionPointManager.Instance.CurrentAP >= ActionPointManager.Instance.MaxAP) ? acpBarLength : (acpBarLength * ((float)ActionPointManager.Instance.CurrentAP / (float)ActionPointManager.Instance.MaxAP)), acpBarTf.localScale.y, acpBarTf.localScale.z);
                }
            }
        }




        public void ShowCashBar()
        {
            onClickedCashBar(null);
        }

        /// <summary>
        /// Locking closes the purchase UI if it is visible and retracts an open cash bar. The
        /// closing path of onClickedCashBar does not check isLock, so it still runs after the flag
        /// is set. Unlocking changes only the flag.
        /// </summary>
        public void SetLock(bool isLock)
        {
            if (this.isLock == isLock)
                return;
            this.isLock = isLock;

            if (isLock)
            {
                if(UIManagerBase<GlobalPurchaseUIManager>.IsVisible)
                {
                    UIManagerBase<GlobalPurchaseUIManager>.ShowUI(false, null);
                }
                if(isCashBar)
                {
                    onClickedCashBar(null);
                }
            }
            
        }

		private void onClickedCashBar(GameObject go)
		{
            // An open bar slides to local y 200, plays the close sound and turns the "Collider"
            // objects off. A closed bar refuses while locked; otherwise it slides to y -65,
            // re-enables every collider under the bar and turns the "Collider" objects on.
            if (isCashBar) {
                iTween.MoveTo(cashBar, iTween.Hash("y", 200, "time", 0.4f, "islocal", true, "easetype", "easeInOutBack"));
                SoundManager.Instance.PlayEffect("Effect/UI/button(UI_Close)", 0.0f);
                ColliderEnable(false);
            } else {
                // Returning here skips both the flip of isCashBar and the onClickedCashBar2 call.
                if (isLock == true)
                    return;

                iTween.MoveTo(cashBar, iTween.Hash("y", -65, "time", 0.4f, "islocal", true, "easetype", "easeOutBack"));
                SoundManager.Instance.PlayEffect("Effect/UI/c5_item_tender", 0.0f);

				foreach (Collider col in cashBar.GetComponentsInChildren<Collider>()) {
					col.enabled = true;
				}
				ColliderEnable(true);
            }
			isCashBar = !isCashBar;

            if(onClickedCashBar2 != null)
            {
                onClickedCashBar2(go);
            }
		}

        private void ColliderEnable(bool enable)
        {
            foreach (Collider col in colliderList)
            {
                col.enabled = enable;
				// The objects are deactivated as well as having their colliders disabled, so
				// nothing remains clickable while the bar is closed.
				col.gameObject.SetActive(enable);
            }
        }

		private void onClickedCashBuy(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0.0f);

			// UpdateData is added to the static onUpdate event on every click. The purchase UI
			// then opens in cash mode with the cash checkbox checked, and the final call toggles
			// the cash bar that holds this button.
			Window.GlobalPurchase.ContentWindow.onUpdate += UpdateData;
			UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, ()=>{
				UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, Window.GlobalPurchase.ContentWindow.E_Mode.Cash);
				UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
			}); 

			onClickedCashBar(go);
		}

		private void onClickedGoldBuy(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0.0f);
			// Same flow as the cash button, but in gold mode with the gold checkbox checked.
			Window.GlobalPurchase.ContentWindow.onUpdate += UpdateData;
            UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, ()=>{
				UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, Window.GlobalPurchase.ContentWindow.E_Mode.Gold);
				UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxGold.isChecked = true;
			});

			onClickedCashBar(go);
		}

		public override void OnLocalize()
		{
            labelLevel.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A148);
			// Button texts are only set when their labels were found in the constructor.
			if( labelBtnBuyCash != null ) labelBtnBuyCash.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A494);
			if( labelBtnBuyGold != null ) labelBtnBuyGold.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A495);

		}
    }
}

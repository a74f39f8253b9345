/*
 * Runs a shop panel where the player registers an equipment item or a recipe, sees the required
 * materials against what they own, and sends an upgrade or costume-combine request to the server.
 * Each registration first calls Init, then stores mRecipeData and clickedInfo, and UpdateData
 * fills the four slots and works out isEnableUpgrade. The upgrade button runs its checks, then
 * checkFee, then sendProtocol, which locks the panel, starts the gauge and animation and sends the
 * request. The response handlers apply inventory changes and mark the animation finished, and its
 * callbacks showItem and resultPopup show the reward and call Init again. For costume recipes the
 * two ingredient slots move between Select and SelectCancel states to switch the content tab and
 * take the costume the player picks.
 */
namespace Window
{
    using static Constants;
    using Sfs2X.Entities.Data;
    using System.Collections;
    using UnityEngine;

    public class WeaponShopUpgradeWindow : WindowObject
    {
        /// <summary>
        /// Root object of the panel; ShowWindow toggles it, and the constructor reads every other
        /// reference from its children.
        /// </summary>
        private GameObject uiUpgrade;                           //강화 오브젝트
        /// <summary>
        /// Disabled by Init and enabled only in sendProtocol, so it stays on from sending a request
        /// until the next Init after the result or an error.
        /// </summary>
        private Collider colMain;                               //Enable시 메인 collider

        private Collider colItemUpgrade,                        //강화아이템
                         colLeftIngredient, colRightIngredient, //재료아이템
                         colItemResult;                         //결과아이템

        private ButtonAdvancedHelper btnUpgrade;                //강화버튼

        /// <summary>
        /// Slot views: itemUpgrade shows the recipe's ItemID1, the two ingredients show
        /// ItemID2/ItemID3 or the chosen costumes, and itemResult shows ResultID.
        /// </summary>
        private InventoryItemInfo itemUpgrade,
                                  leftIngredient, rightIngredient,
                                  itemResult;
        /// <summary>
        /// Inventory entry that registered the recipe; UpdateData marks it Upgrade, Init puts it
        /// back to None, and for Upgrade recipes its ItemDBID is sent to the server.
        /// </summary>
        private InventoryItemInfo clickedInfo;                  //강화 등록된 아이템 정보.

        private UISprite uiFilledSprite;                        //애니메이션 게이지
        private InchantAnimation inchantAni;                    //강화 애니메이션

        private RecipeData mRecipeData;                         // 강화 레시피 데이터
        /// <summary>
        /// Stays -1 until a successful server response stores the returned item code; resultPopup
        /// looks up the item name with it.
        /// </summary>
        private int resultItemCode = -1;                        // 강화 결과 아이템
        /// <summary>
        /// Filled only by the costume response and passed to the reward in resultPopup.
        /// </summary>
        private byte resultCostumeGrade = 0;                    // 강화 결과 코스튬 등급

        /// <summary>
        /// Set true by Init and at the start of UpdateData, then cleared by UpdateData whenever any
        /// required material is missing or short.
        /// </summary>
        private bool isEnableUpgrade = false;                   // 강화 가능 여부(재료 보유여부)

        /// <summary>
        /// 현재 등록되어 있는 코스튬의 등급.
        /// </summary>
        private int currentCostumeGrade = 0;
        /// <summary>
        /// Backed by currentCostumeGrade, which is set from the recipe's Costume_grade2 or
        /// Costume_grade3 when the left or right costume slot starts a selection, and reset to 0 by
        /// Init.
        /// </summary>
        public CostumeOption.E_CostumeGrade CurrentCostumeGrade
        {
            get
            {
                return (CostumeOption.E_CostumeGrade)currentCostumeGrade;
            }
        }


        /// <summary>
        /// Looks every part up by its fixed child name; FindChild returns null for a missing name,
        /// so each of these children must exist or construction throws.
        /// </summary>
        public WeaponShopUpgradeWindow(GameObject uiUpgrade)
        {
            this.uiUpgrade = uiUpgrade;
            this.colMain = uiUpgrade.GetComponent<Collider>();

            Transform transform = uiUpgrade.transform;
            this.btnUpgrade = new ButtonAdvancedHelper(transform.FindChild("Btn Upgrade").gameObject, "BtnGreen", "BtnGray");
            this.btnUpgrade.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A907);
            this.btnUpgrade.onClick = onClickedBtnUpgarde;

            GameObject goItemUpgrade = transform.FindChild("Item Upgrade").gameObject;
            GameObject goLeftIngredient = transform.FindChild("Item Ingredient 01").gameObject;
            GameObject goRightIngredient = transform.FindChild("Item Ingredient 02").gameObject;
            GameObject goItemResult = transform.FindChild("Item Result").gameObject;

            // Each construction adds a new InventoryItemInfo to these objects rather than reusing
            // one.
            this.itemUpgrade = goItemUpgrade.AddComponent<InventoryItemInfo>();
            this.leftIngredient = goLeftIngredient.AddComponent<InventoryItemInfo>();
            this.rightIngredient = goRightIngredient.AddComponent<InventoryItemInfo>();
            this.itemResult = goItemResult.AddComponent<InventoryItemInfo>();

            this.itemUpgrade.IsShowPrice = false;
            this.leftIngredient.IsShowPrice = false;
            this.rightIngredient.IsShowPrice = false;
            this.itemResult.IsShowPrice = false;

            // Slot colliders start disabled by Init and are turned on by UpdateData once a recipe
            // is registered.
            this.colItemUpgrade = goItemUpgrade.GetComponent<Collider>();
            this.colLeftIngredient = goLeftIngredient.GetComponent<Collider>();
            this.colRightIngredient = goRightIngredient.GetComponent<Collider>();
            this.colItemResult = goItemResult.GetComponent<Collider>();

            UIEventListener.Get(goItemUpgrade).onClick = onClickedItemUpgrade;
            UIEventListener.Get(goLeftIngredient).onClick = onClickedLeftIngredient;
            UIEventListener.Get(goRightIngredient).onClick = onClickedRightIngredient;
            UIEventListener.Get(goItemResult).onClick = onClickedItemResult;

            Transform aniTr = transform.FindChild("EF_Inchant");
            this.inchantAni = aniTr.GetComponent<InchantAnimation>();
            this.uiFilledSprite = transform.FindChild("FilledSprite (InchantTime)").GetComponent<UISprite>();

            // The animation calls back into showItem to reveal the result slot and into
            // resultPopup to show the reward and reset the panel.
            this.inchantAni.ShowItemEvent = showItem;
            this.inchantAni.ResultEvent = resultPopup;

            // A click on the cash bar subscribes UpdateData to the purchase window's onUpdate, so
            // material counts are rebuilt after a purchase.
            UIManagerBase<WeaponShopUIManager>.Instance.m_MoneyInfoWindow.onClickedCashBar2 = resisterUpdateData;
        }


        /// <summary>
        /// Init runs on both show and hide, so any registered recipe is dropped whenever the panel
        /// is toggled.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            _goSetActive(uiUpgrade, show);

            Init();

            base.ShowWindow(show);
        }

        /// <summary>
        /// Returns the panel to its empty state; the registration methods call it first, so any
        /// earlier recipe, slot contents and remark are cleared before new data is stored.
        /// </summary>
        public void Init()
        {
            mRecipeData = null;
            this.resultItemCode = -1;
            this.resultCostumeGrade = 0;

            // The previous entry's Upgrade remark is cleared before the reference is dropped;
            // without this the old item would keep its mark in the list.
            if (this.clickedInfo != null)
            {
                clickedInfo.e_RemarkType = InventoryItemInfo.E_RemarkType.None;
            }

            this.clickedInfo = null;

            itemUpgrade.IsEnable = false;
            leftIngredient.IsEnable = false;
            rightIngredient.IsEnable = false;
            itemResult.IsEnable = false;

            colMain.enabled = false;
            colItemUpgrade.enabled = false;
            colLeftIngredient.enabled = false;
            colRightIngredient.enabled = false;

            // Starts as true. UpdateData sets it again from the current stock on each call.
            this.isEnableUpgrade = true;

            this.uiFilledSprite.fillAmount = 0f; //fill 게이지 리셋
            this.currentCostumeGrade = 0;

            // The button stays disabled until UpdateData enables it.
            btnUpgrade.SetButtonEnable(false);

            // Rebuilds the content list so it reflects the remark just cleared.
            UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.UpdateWithContentsList();
        }

        /// <summary>
        /// UpgradeIngredient가 'item'을 강화 창에 등록.
        /// </summary>
        public void UpgradeResiterItem(ItemData.Item item, InventoryItemInfo clickedInfo)
        {
            // Clears everything first, so on either failure below the panel is left empty with
            // mRecipeData null.
            Init();

            // Anything that is not an EquipItem yields null here and only shows the message.
            ItemData.EquipItem equipment = item as ItemData.EquipItem;

            if (equipment == null)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A59)/*없음.*/, string.Empty);

                return;
            }

            // The recipe comes from the equipment's UpgradeRecipeID; an unknown ID gives null and
            // the same message.
            this.mRecipeData = RecipeDataManager.Instance.GetRecipeData(equipment.UpgradeRecipeID);
            if (this.mRecipeData == null)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A59)/*없음.*/, string.Empty);

                return;
            }

            // clickedInfo is stored only after the recipe check passes, so on failure it stays
            // null from Init.
            this.clickedInfo = clickedInfo;
            UpdateData();
        }

        /// <summary>
        /// UpgradeIngredient가 'item'을 강화 창에 등록.
        /// </summary>
        public void UpgradeResiterItem(RecipeData data, InventoryItemInfo clickedInfo)
        {
            // Same sequence as the item overload, but with a recipe given directly and no
            // equipment lookup.
            Init();

            if (data == null)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A59)/*없음.*/, string.Empty);

                return;
            }

            this.mRecipeData = data;
            if (mRecipeData == null)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A59)/*없음.*/, string.Empty);

                return;
            }

            this.clickedInfo = clickedInfo;
            UpdateData();
        }

        /// <summary>
        /// clickedInfo의 position에 코스튬 또는 보석 정보를 등록.
        /// </summary>
        public void ResiterIngredient(InventoryItemInfo clickedInfo)
        {
            // The left slot is checked first, so the picked costume goes to whichever slot is
            // waiting in SelectCancel; the click handlers keep at most one slot in that state, and
            // if neither is, nothing is stored.
            if (this.leftIngredient.e_RemarkType == InventoryItemInfo.E_RemarkType.SelectCancel)
            {
                this.leftIngredient.SetItem(clickedInfo.ItemCode, clickedInfo.ItemCount, clickedInfo.ItemDBID);
            }
            else if (this.rightIngredient.e_RemarkType == InventoryItemInfo.E_RemarkType.SelectCancel)
            {
                this.rightIngredient.SetItem(clickedInfo.ItemCode, clickedInfo.ItemCount, clickedInfo.ItemDBID);
            }

            // backSelectTab reads mRecipeData.mRecipeType, so this requires a registered recipe.
            backSelectTab();
        }

        /// <summary>
        /// UpgradeIngredient가 'uii'(sell info item)을 장비 창에서 해제.
        /// </summary>
        public void UnResiterIngredient(InventoryItemInfo clickedInfo)
        {
            // Slots are matched by ItemDBID, left first; initCostumeIngredient does nothing unless
            // the recipe is CostumeUpgrade.
            if (this.leftIngredient.ItemDBID == clickedInfo.ItemDBID)
            {
                initCostumeIngredient(this.leftIngredient);
            }
            else if (this.rightIngredient.ItemDBID == clickedInfo.ItemDBID)
            {
                initCostumeIngredient(this.rightIngredient);
            }

            backSelectTab();
        }

        /// <summary>
        /// Rebuilds every slot from mRecipeData and current stock and recomputes isEnableUpgrade
        /// from scratch; with no recipe it changes nothing.
        /// </summary>
        public override void UpdateData()
        {
            if (this.mRecipeData == null)
            {
                return;
            }

            // Relies on clickedInfo set by the registration method together with the recipe.
            clickedInfo.e_RemarkType = InventoryItemInfo.E_RemarkType.Upgrade;
            isEnableUpgrade = true;

            colItemUpgrade.enabled = true;
            colLeftIngredient.enabled = true;
            colRightIngredient.enabled = true;
            colItemResult.enabled = true;

            // An ID of 0 means the recipe has no such material, so the slot is greyed and does not
            // affect isEnableUpgrade.
            if (this.mRecipeData.ItemID1 == 0)
            {
                itemUpgrade.IsDisable = true;
            }
            else
            {
                UserItemData temp;
                // Owned count and needed count are both shown, e.g. needing 3 while owning 2 gives
                // SetItem(id, 2, 3, 0) and clears isEnableUpgrade.
                if (InventoryManager.Instance.FindItem(this.mRecipeData.ItemID1, out temp, InvenEnum.E_InvenItemMode.Common))
                {
                    this.itemUpgrade.SetItem(this.mRecipeData.ItemID1, temp.ItemCount, this.mRecipeData.ItemCount1, 0);

                    if (temp.ItemCount < this.mRecipeData.ItemCount1)
                    {
                        isEnableUpgrade = false;
                    }
                }
                else
                {
                    // An item not found in the Common inventory is shown as 0 owned and always
                    // blocks the upgrade.
                    this.itemUpgrade.SetItem(this.mRecipeData.ItemID1, 0, this.mRecipeData.ItemCount1, 0);
                    isEnableUpgrade = false;
                }

                itemUpgrade.IsDisable = false;
            }

            // Only Upgrade recipes take fixed materials from ItemID2/ItemID3; costume recipes
            // leave both slots for the player to fill.
            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                if (this.mRecipeData.ItemID2 == 0)
                {
                    leftIngredient.IsDisable = true;
                }
                else
                {
                    UserItemData temp;
                    if (InventoryManager.Instance.FindItem(this.mRecipeData.ItemID2, out temp, InvenEnum.E_InvenItemMode.Common))
                    {
                        this.leftIngredient.SetItem(this.mRecipeData.ItemID2, temp.ItemCount, this.mRecipeData.ItemCount2, 0);

                        if (temp.ItemCount < this.mRecipeData.ItemCount2)
                        {
                            isEnableUpgrade = false;
                        }
                    }
                    else
                    {
                        this.leftIngredient.SetItem(this.mRecipeData.ItemID2, 0, this.mRecipeData.ItemCount2, 0);
                        isEnableUpgrade = false;
                    }
                }

                if (this.mRecipeData.ItemID3 == 0)
                {
                    rightIngredient.IsDisable = true;
                }
                else
                {
                    UserItemData temp;
                    if (InventoryManager.Instance.FindItem(this.mRecipeData.ItemID3, out temp, InvenEnum.E_InvenItemMode.Common))
                    {
                        this.rightIngredient.SetItem(this.mRecipeData.ItemID3, temp.ItemCount, this.mRecipeData.ItemCount3, 0);

                        if (temp.ItemCount < this.mRecipeData.ItemCount3)
                        {
                            isEnableUpgrade = false;
                        }
                    }
                    else
                    {
                        this.rightIngredient.SetItem(this.mRecipeData.ItemID3, 0, this.mRecipeData.ItemCount3, 0);
                        isEnableUpgrade = false;
                    }
                }

                itemUpgrade.IsShowNumberBase = false;
                leftIngredient.IsShowNumberBase = true;
                rightIngredient.IsShowNumberBase = true;
            }
            else if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                // Both costume slots go back to the empty Select state on every update, so a
                // refresh drops any costumes already chosen.
                itemUpgrade.IsShowNumberBase = true;
                initCostumeIngredient(this.leftIngredient);
                initCostumeIngredient(this.rightIngredient);
                rightIngredient.IsEnable = true;
                rightIngredient.SetIcon = null;
                rightIngredient.SetGrade = null;
                rightIngredient.IsDisable = false;
                rightIngredient.IsShowNumberBase = false;
                rightIngredient.HideNumberLabel();
                rightIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.Select;
            }

            // The result is shown greyed; for Upgrade recipes showItem reveals it when the
            // animation reaches that point.
            this.itemResult.SetItem(this.mRecipeData.ResultID);
            this.itemResult.IsDisable = true;
            // Enabled even when materials are short; the click handler then reports the shortage
            // using isEnableUpgrade.
            btnUpgrade.SetButtonEnable(true);
        }

        /// <summary>
        /// Only costume recipes can hold selected costumes, so any other state returns false;
        /// otherwise the DBID is compared with both slots.
        /// </summary>
        public bool IsSelectedCostume(long itemDBID)
        {
            if (this.mRecipeData != null && mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                return this.leftIngredient.ItemDBID == itemDBID || this.rightIngredient.ItemDBID == itemDBID;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Puts a costume slot back into the empty Select state, which the click handlers treat as
        /// ready to open costume selection; it has no effect for Upgrade recipes.
        /// </summary>
        private void initCostumeIngredient(InventoryItemInfo info)
        {

            if (this.mRecipeData == null) return;

            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                info.IsEnable = false;
                info.IsEnable = true;
                info.SetIcon = null;
                info.SetGrade = null;
                info.IsDisable = false;
                info.IsShowNumberBase = false;
                info.HideNumberLabel();
                info.e_RemarkType = InventoryItemInfo.E_RemarkType.Select;
            }
        }


        public override void Destroy()
        {
        }


        /// <summary>
        /// Checks run in order: recipe registered, stock sufficient, then for costumes both slots
        /// filled, with an ItemDBID of 0 counted as empty.
        /// </summary>
        private void onClickedBtnUpgarde(GameObject go)
        {
            if (mRecipeData == null) return;

            if (!this.isEnableUpgrade)
            {
                GlobalMessageBox.Show(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A856)/*슬롯이 잠겨있거나, 재료가 부족.*/, string.Empty);

                return;
            }

            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                if (leftIngredient.ItemDBID == 0 || rightIngredient.ItemDBID == 0)
                {
                    GlobalMessageBox.Show(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A856)/*슬롯이 잠겨있거나, 재료가 부족.*/, string.Empty);

                    return;
                }
            }

            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                checkFee();
            }
            else if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                // Costume combining needs an extra confirmation dialog before the fee check;
                // Upgrade recipes go straight to it.
                GlobalMessageBox.Show(
                    Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A921),/*코스튬 합성을 진행하시겠습니까?*/
                    Constants.Localize.OK,
                    Constants.Localize.NO,
                        (goYes) => { checkFee(); },
                    null,
                    Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A931) /*제목*/
                );
            }
        }

        /// <summary>
        /// Asks for fee confirmation only when the recipe has a fee type other than NONE and a
        /// positive Fee; otherwise it sends at once.
        /// </summary>
        private void checkFee()
        {
            if (this.mRecipeData.mRecipeFeeType != RecipeData.RecipeFeeType.NONE && this.mRecipeData.Fee > 0)
            {
                string temp = string.Empty;
                // The shortage is computed here, when the button is clicked, and the Yes callback
                // uses that captured result rather than checking the balance again.
                bool isNotEnough = false;
                string messageNotEnough = string.Empty;

                // A fee type with no case leaves the label empty and isNotEnough false, so
                // confirming sends the request.
                switch (this.mRecipeData.mRecipeFeeType)
                {
                    case RecipeData.RecipeFeeType.Gold:
                        temp = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A142);

                        // For example, a Gold fee of 500 with 300 gold sets isNotEnough, so Yes
                        // shows the shortage message instead of sending.
                        isNotEnough = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < this.mRecipeData.Fee;
                        messageNotEnough = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A110);
                        break;

                    case RecipeData.RecipeFeeType.Cash:
                        temp = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A143);

                        isNotEnough = SaveDataManager.Instance.SaveData.Cash < this.mRecipeData.Fee;
                        messageNotEnough = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A109);
                        break;

                    case RecipeData.RecipeFeeType.WeaponStone:
                        temp = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A912);

                        // Stone fees are counted from the Common inventory by fixed item codes
                        // rather than from a currency balance.
                        isNotEnough = InventoryManager.Instance.GetItemSize(316600002, Constants.InvenEnum.E_InvenItemMode.Common) < this.mRecipeData.Fee;
                        messageNotEnough = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A914), temp);
                        break;

                    case RecipeData.RecipeFeeType.ArmorStone:
                        temp = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A913);

                        isNotEnough = InventoryManager.Instance.GetItemSize(316600001, Constants.InvenEnum.E_InvenItemMode.Common) < this.mRecipeData.Fee;
                        messageNotEnough = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A914), temp);
                        break;
                }

                GlobalMessageBox.Show(
                    string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A909)/*"{0}:{1}를 사용해서 강화를 진행하시겠습니까?"*/, temp, this.mRecipeData.Fee),
                    Constants.Localize.OK,
                    Constants.Localize.NO,
                    goYes =>
                    {
                        if (isNotEnough)
                        {
                            GlobalMessageBox.Show(messageNotEnough, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23)/*입력창*/,
                                                  goOk =>
                                                  {
                                                      // Only Gold and Cash shortages lead on to the cash
                                                      // bar after the message; stone shortages just show
                                                      // the message.
                                                      if (this.mRecipeData.mRecipeFeeType == RecipeData.RecipeFeeType.Gold ||
                                                          this.mRecipeData.mRecipeFeeType == RecipeData.RecipeFeeType.Cash)
                                                      {
                                                          UIManagerBase<WeaponShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
                                                      }
                                                  });
                        }
                        else
                        {
                            sendProtocol();
                        }
                    },
                    null
                );
            }
            else
            {
                sendProtocol();
            }
        }


        /// <summary>
        /// For Upgrade recipes, clicking the main slot offers to cancel the registration through
        /// Init; for costume recipes it only shows item info.
        /// </summary>
        private void onClickedItemUpgrade(GameObject go)
        {
            if (mRecipeData == null) return;

            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                GlobalMessageBox.Show(
                    Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A911) /*등록을 취소하시겠습니까?*/,
                    Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A225) /*확인*/,
                    Constants.Localize.NO,
                    yes => { Init(); }
                );
            }
            else if (mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.DisableUpgrade, go.GetComponent<InventoryItemInfo>());
            }
        }


        /// <summary>
        /// For Upgrade recipes this only shows item info; for costume recipes it moves the left
        /// slot through its selection states.
        /// </summary>
        private void onClickedLeftIngredient(GameObject go)
        {
            if (mRecipeData == null) return;

            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.DisableUpgrade, go.GetComponent<InventoryItemInfo>());
            }
            else if (mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                switch (this.leftIngredient.e_RemarkType)
                {
                    // None is the state a slot has after a costume was stored into it, so clicking
                    // only shows that costume's info.
                    case InventoryItemInfo.E_RemarkType.None:
                        UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.SelectCancel, go.GetComponent<InventoryItemInfo>());
                        break;

                    case InventoryItemInfo.E_RemarkType.Select:
                        // Entering selection records the required grade for this slot and switches
                        // the content tab to costume selection; ResiterIngredient then fills this
                        // slot.
                        currentCostumeGrade = mRecipeData.Costume_grade2;

                        leftIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.SelectCancel;

                        UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.SetTab(WeaponShopContentWindow.TabMode.SelectCostume);
                        break;

                    case InventoryItemInfo.E_RemarkType.SelectCancel:
                        // Clicking again while waiting cancels the selection and returns to the
                        // costume upgrade tab.
                        leftIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.Select;

                        UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeCostume);
                        break;
                }

                // Forces the other slot out of SelectCancel so only one slot waits for a costume,
                // which ResiterIngredient depends on.
                if (rightIngredient.e_RemarkType == InventoryItemInfo.E_RemarkType.SelectCancel)
                {
                    rightIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.Select;
                }
            }
        }


        /// <summary>
        /// Mirror of onClickedLeftIngredient for the right slot, using Costume_grade3.
        /// </summary>
        private void onClickedRightIngredient(GameObject go)
        {
            if (mRecipeData == null) return;

            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.DisableUpgrade, go.GetComponent<InventoryItemInfo>());
            }
            else if (mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                switch (this.rightIngredient.e_RemarkType)
                {
                    case InventoryItemInfo.E_RemarkType.None:
                        UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.SelectCancel, go.GetComponent<InventoryItemInfo>());
                        break;

                    case InventoryItemInfo.E_RemarkType.Select:
                        currentCostumeGrade = mRecipeData.Costume_grade3;

                        rightIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.SelectCancel;

                        UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.SetTab(WeaponShopContentWindow.TabMode.SelectCostume);
                        break;

                    case InventoryItemInfo.E_RemarkType.SelectCancel:
                        rightIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.Select;

                        UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeCostume);
                        break;
                }

                // Keeps the left slot from also waiting, so ResiterIngredient has only one target.
                if (leftIngredient.e_RemarkType == InventoryItemInfo.E_RemarkType.SelectCancel)
                {
                    leftIngredient.e_RemarkType = InventoryItemInfo.E_RemarkType.Select;
                }
            }
        }


        /// <summary>
        /// For costume recipes, clicking the result offers to cancel, which switches back to the
        /// costume tab and then resets the panel.
        /// </summary>
        private void onClickedItemResult(GameObject go)
        {
            if (mRecipeData == null) return;

            if (this.mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.DisableUpgrade, go.GetComponent<InventoryItemInfo>());
            }
            else if (mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                GlobalMessageBox.Show(
                    Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A911) /*등록을 취소하시겠습니까?*/,
                    Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A225) /*확인*/,
                    Constants.Localize.NO,
                    yes => { backSelectTab(); Init(); }
                );
            }
        }

        /// <summary>
        /// Returns the content window to the tab for the registered recipe type; requires
        /// mRecipeData to be set.
        /// </summary>
        public void backSelectTab()
        {
            if (mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeWeapon);
            }
            else if (mRecipeData.mRecipeType == RecipeData.RecipeType.CostumeUpgrade)
            {
                UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeCostume);
            }
        }

        /// <summary>
        /// Called by the animation; only Upgrade recipes reveal the result slot, while costume
        /// results appear only in the reward popup.
        /// </summary>
        private void showItem()
        {
            if (mRecipeData.mRecipeType == RecipeData.RecipeType.Upgrade)
            {
                itemResult.IsDisable = false;
            }
        }


        /// <summary>
        /// Called by the animation after the response handler has set resultItemCode and
        /// EnchantState; refreshes money and stone displays, shows the reward and clears the panel.
        /// </summary>
        private void resultPopup(InchantAnimation.E_EnchantStage enchantState)
        {
            UIManagerBase<WeaponShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
            UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopStoneWindow.UpdateData();

            string itemName = ItemDataManager.Instance.GetItem(resultItemCode).Name;
            Reward reward = new Reward(null, Reward.E_Mode.RewardItem);

            switch (mRecipeData.mRecipeType)
            {
                case RecipeData.RecipeType.Upgrade:
                    reward.SetItem(resultItemCode, 1, QuestEnum.E_GiftType.Item);
                    break;

                // Costume rewards carry the grade returned by the server alongside the item code.
                case RecipeData.RecipeType.CostumeUpgrade:
                    reward.SetOtherInfo(resultCostumeGrade).SetItem(resultItemCode, 1, QuestEnum.E_GiftType.Costume);
                    break;
            }

            GlobalMessageBox.Show(
                string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A335)/*강화 성공! {0} 획득!*/, itemName),
                Constants.Localize.OK,
                null,
                reward
            );

            // Resetting last clears the registered recipe, so another upgrade needs a new
            // registration.
            Init();
        }


        /// <summary>
        /// Each cash bar click adds UpdateData to the purchase window's onUpdate again.
        /// </summary>
        private void resisterUpdateData(GameObject go)
        {
            GlobalPurchase.ContentWindow.onUpdate += UpdateData;
        }


        /// <summary>
        /// Locks the panel before the request is sent: colMain is enabled, the button disabled, and
        /// the gauge and animation started.
        /// </summary>
        private void sendProtocol()
        {
            if (mRecipeData == null) return;

            SoundManager.Instance.PlayEffect("Effect/UI/Item_Binding", 0f);
            colMain.enabled = true;

            btnUpgrade.SetButtonEnable(false);
            // The coroutine runs on the UI manager, which is why serverError stops coroutines
            // there.
            UIManagerBase<WeaponShopUIManager>.Instance.StartCoroutine(fillGage());
            this.inchantAni.StartAnimationProcess();

            SFSObject sfsObject = SFSObject.NewInstance();
            // Keys are numbered strings: "1" is the recipe ID, then the registered item's DBID for
            // Upgrade, or both selected costume DBIDs for costume recipes.
            switch (mRecipeData.mRecipeType)
            {
                case RecipeData.RecipeType.Upgrade:
                    sfsObject.PutShort("1", mRecipeData.RecipeID);
                    sfsObject.PutLong("2", clickedInfo.ItemDBID);

                    Protocol.RECIPE_UPGRADE.Send(onResponseRecipeUpgrade, sfsObject);
                    break;

                case RecipeData.RecipeType.CostumeUpgrade:
                    sfsObject.PutShort("1", mRecipeData.RecipeID);
                    sfsObject.PutLong("2", this.leftIngredient.ItemDBID);
                    sfsObject.PutLong("3", this.rightIngredient.ItemDBID);

                    Protocol.RECIPE_COSTUME.Send(onResponseRecipeCostume, sfsObject);
                    break;
            }
        }

        /// <summary>
        /// Fills the gauge linearly over animationTime; with the default 2 seconds, fill is 0.25
        /// after 0.5 seconds of frames.
        /// </summary>
        private IEnumerator fillGage(float animationTime = 2f)
        {
            float time = 0f;

            this.uiFilledSprite.fillAmount = 0f;

            while (true)
            {
                // Fill is set before time advances, so the first frame shows 0; once fill reaches
                // 1 it is clamped to exactly 1 and the loop ends.
                if (this.uiFilledSprite.fillAmount < 1f)
                {
                    this.uiFilledSprite.fillAmount = time / animationTime;
                    time += Time.deltaTime;
                }
                else
                {
                    this.uiFilledSprite.fillAmount = 1f;
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// StopAllCoroutines stops every coroutine on the UI manager, not only the gauge, before
        /// the animation and panel are reset.
        /// </summary>
        private void serverError()
        {
            UIManagerBase<WeaponShopUIManager>.Instance.StopAllCoroutines(); //fill게이지 Coroutine reset.

            inchantAni.Init();
            Init();
        }

        //강화 서버 결과 함수.
        private void onResponseRecipeUpgrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // On success, stores the result code, applies each item update from "2", copies gold
            // "3" and cash "4" when present, then sets the animation stage to Finish so it goes on
            // to resultPopup.
            if (isSuccess == true)
            {
                int itemCode = sfsObject.GetInt("1"); //강화된 아이템 데이터코드.
                resultItemCode = itemCode;

                ISFSArray sfsArrayItemUpdate = sfsObject.GetSFSArray("2");
                for (int j = 0; j < sfsArrayItemUpdate.Count; j++)
                {
                    DItemUpdate itupdate = new DItemUpdate();
                    SFSObjectUtil.setSFSObjectToObjectData(sfsArrayItemUpdate.GetSFSObject(j), itupdate);
                    itupdate.UpdateHelper();
                }

                if (sfsObject.ContainsKey("3"))
                {
                    int gold = sfsObject.GetInt("3");
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = gold;
                }

                if (sfsObject.ContainsKey("4"))
                {
                    int cash = sfsObject.GetInt("4");
                    SaveDataManager.Instance.SaveData.Cash = cash;
                }

                inchantAni.EnchantState = InchantAnimation.E_EnchantStage.Finish;
            }
            else
            {
                // On failure, shows the server message, then resets the gauge, animation and
                // panel.
                GlobalMessageBox.Show(rCode.Message, string.Empty);

                serverError();
            }
        }

        /// <summary>
        /// Same flow as the upgrade response, but the grade comes in "2", the item updates in "3",
        /// and no currency values are read.
        /// </summary>
        private void onResponseRecipeCostume(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                int itemCode = sfsObject.GetInt("1"); //강화된 아이템 데이터코드.
                resultItemCode = itemCode;
                byte grade = sfsObject.GetByte("2");
                resultCostumeGrade = grade;

                ISFSArray sfsArrayItemUpdate = sfsObject.GetSFSArray("3");
                for (int j = 0; j < sfsArrayItemUpdate.Count; j++)
                {
                    DItemUpdate itupdate = new DItemUpdate();
                    SFSObjectUtil.setSFSObjectToObjectData(sfsArrayItemUpdate.GetSFSObject(j), itupdate);
                    itupdate.UpdateHelper();
                }

                inchantAni.EnchantState = InchantAnimation.E_EnchantStage.Finish;
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty);

                serverError();
            }
        }
    }
}

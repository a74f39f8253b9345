/*
 * Drives one item slot in an inventory-style UI built from tk2d sprites and NGUI labels. Awake
 * finds the slot's child widgets by their names, stores them in itemUIObject, and then hides the
 * slot. Every SetItem overload passes its arguments to the six-argument SetItem. That method looks
 * the item up and fills in the grade frame, icon, count text, class badge and price, and it resets
 * the remark to None. Setting e_RemarkType turns the remark overlay on or off, sets its text and
 * tint, and also decides whether the slot's collider still takes clicks, through _clickEnable.
 */
using UnityEngine;
using static Constants;

public class InventoryItemInfo : MonoBehaviour
{
    /// <summary>
    /// Every value except None maps to a localized label in _remarkName. The _clickEnable list
    /// decides which values block clicks on the slot.
    /// </summary>
    public enum E_RemarkType
    {
        None,
        //장착중
        Linked,
        //장착중(펫)
        LinkedPet,
        //강화중
        Enchanted,
        //사용중
        Used,
        //봉인중
        Sealed,
        //시착중
        Preview,
        //합성불가
        NotCompose,
        //합성된 장비
        Composed,
        //옵션 변경 불가
        NotChangeOption,
        //코스튬 변경중
        ChangeOutfit,
        //분해됨
        Disassembleed,
        //분해 불가
        NotDisassembleed,
        //강화완료
        EnchantComplete,
        /// <summary>
        /// The values from here down to UpgradeReady have no notes of their own. Of these, Select
        /// and SelectCancel keep the slot clickable, and Processed, Upgrade and UpgradeReady
        /// disable it.
        /// </summary>
        Processed,
        Upgrade,
        Select,
        SelectCancel,
        UpgradeReady,

        //성장 중
        Growth,
        //성장 불가
        NotGrowth,
    }

    /// <summary>
    /// Fetched lazily the first time clickability changes, and then kept for later calls.
    /// </summary>
    private Collider mCollider;
    /// <summary>
    /// Starts as true, so the collider keeps whatever enabled state it had in the prefab until the
    /// first change to false.
    /// </summary>
    private bool isClickable = true;
    private bool _isClickable
    {
        set
        {
            // Acts only on a real change, so calling it again with the same value does nothing. If
            // the object has no Collider, only the flag changes.
            if (isClickable != value)
            {
                isClickable = value;
                if (mCollider == null)
                {
                    mCollider = GetComponent<Collider>();
                }
                if (mCollider != null)
                {
                    mCollider.enabled = isClickable;
                }
            }
        }
    }

    /// <summary>
    /// Holds for every remark except None.
    /// </summary>
    [HideInInspector]
    public bool IsRemark { get { return e_remarkType != E_RemarkType.None; } }

    private E_RemarkType e_remarkType;
    [HideInInspector]
    public E_RemarkType e_RemarkType
    {
        get { return e_remarkType; }
        set
        {
            // The order matters: the field must hold the new value before _clickEnable,
            // _remarkName and _remarkColor are read, because all three switch on it.
            e_remarkType = value;

            _isClickable = _clickEnable;

            // If the prefab has no Remark child, these references stay unset and only clickability
            // changes.
            if (itemUIObject.RemarkGO)
            {
                itemUIObject.RemarkGO.SetActive(IsRemark);
            }

            if (itemUIObject.LabelRemark != null)
            {
                itemUIObject.LabelRemark.text = _remarkName;
            }

            if (itemUIObject.SpriteRemark != null)
            {
                itemUIObject.SpriteRemark.color = _remarkColor;
            }
        }
    }

    /// <summary>
    /// Returns null for None, so clearing the remark also clears the label text while the overlay
    /// is hidden.
    /// </summary>
    private string _remarkName
    {
        get
        {
            switch (e_remarkType)
            {
                //장착중
                case E_RemarkType.Linked: return Localize.GetText(Localize.E_LocalizeKey.A261);
                //장착중(펫)
                case E_RemarkType.LinkedPet: return Localize.GetText(Localize.E_LocalizeKey.A975);
                //강화중
                case E_RemarkType.Enchanted: return Localize.GetText(Localize.E_LocalizeKey.A263);
                //사용중
                case E_RemarkType.Used: return Localize.GetText(Localize.E_LocalizeKey.A262);
                //봉인중
                case E_RemarkType.Sealed: return Localize.GetText(Localize.E_LocalizeKey.A264);
                //시착중
                case E_RemarkType.Preview: return Localize.GetText(Localize.E_LocalizeKey.A260);
                //합성불가
                case E_RemarkType.NotCompose: return Localize.GetText(Localize.E_LocalizeKey.A784);
                //합성된 장비
                case E_RemarkType.Composed: return Localize.GetText(Localize.E_LocalizeKey.A785);
                //옵션 변경 불가
                case E_RemarkType.NotChangeOption: return Localize.GetText(Localize.E_LocalizeKey.A786);
                //분해됨
                case E_RemarkType.Disassembleed: return Localize.GetText(Localize.E_LocalizeKey.A806);
                //분해 불가
                case E_RemarkType.NotDisassembleed: return Localize.GetText(Localize.E_LocalizeKey.A807);
                //강화완료
                case E_RemarkType.EnchantComplete: return Localize.GetText(Localize.E_LocalizeKey.A843);
                //처리된 보상
                case E_RemarkType.Processed: return Localize.GetText(Localize.E_LocalizeKey.A840);
                case E_RemarkType.Upgrade: return Localize.GetText(Localize.E_LocalizeKey.A910);
                case E_RemarkType.ChangeOutfit: return Localize.GetText(Localize.E_LocalizeKey.A917);
                case E_RemarkType.Select: return Localize.GetText(Localize.E_LocalizeKey.A940);
                case E_RemarkType.SelectCancel: return Localize.GetText(Localize.E_LocalizeKey.A928);
                case E_RemarkType.UpgradeReady: return Localize.GetText(Localize.E_LocalizeKey.A929);

                //성장 중
                case E_RemarkType.Growth: return Localize.GetText(Localize.E_LocalizeKey.A1034);
                //성장 불가
                case E_RemarkType.NotGrowth: return Localize.GetText(Localize.E_LocalizeKey.A1037);
                default: return null;
            }
        }
    }

    /// <summary>
    /// Linked, Sealed, Select, SelectCancel and None fall into the default branch, so a slot with
    /// one of those remarks can still be clicked.
    /// </summary>
    private bool _clickEnable
    {
        get
        {
            switch (e_remarkType)
            {
                case E_RemarkType.LinkedPet:
                case E_RemarkType.Enchanted:
                case E_RemarkType.Used:
                case E_RemarkType.Preview:
                case E_RemarkType.NotCompose:
                case E_RemarkType.Composed:
                case E_RemarkType.NotChangeOption:
                case E_RemarkType.ChangeOutfit:
                case E_RemarkType.Disassembleed:
                case E_RemarkType.NotDisassembleed:
                case E_RemarkType.EnchantComplete:
                case E_RemarkType.Processed:
                case E_RemarkType.Upgrade:
                case E_RemarkType.UpgradeReady:
                case E_RemarkType.Growth:
                case E_RemarkType.NotGrowth:
                    return false;
                default:
                    return true;
            }
        }
    }

    /// <summary>
    /// Both colors are black at partial alpha and are applied to the remark sprite as a dimming
    /// layer.
    /// </summary>
    private Color baseColor = new Color(0, 0, 0, 0.5f);
    private Color rightColor = new Color(0, 0, 0, 0.25f);
    private Color _remarkColor
    {
        get
        {
            switch (e_remarkType)
            {
                // Preview dims at alpha 0.25. Every other remark, None included, uses alpha 0.5.
                case E_RemarkType.Preview: return rightColor;
                default: return baseColor;
            }
        }
    }

    /// <summary>
    /// Works as a standing preference. SetItem reads it on every call to decide whether the price
    /// widgets show.
    /// </summary>
    private bool isShowPrice = true;
    [HideInInspector]
    public bool IsShowPrice
    {
        get { return isShowPrice; }
        set
        {
            isShowPrice = value;

            // The label is switched only when PriceGO exists. Without a price sprite the label is
            // left as it is.
            if (itemUIObject.PriceGO != null)
            {
                itemUIObject.PriceGO.SetActive(isShowPrice);

                if (itemUIObject.PriceLabel != null)
                {
                    itemUIObject.PriceLabel.gameObject.SetActive(isShowPrice);
                }
            }
        }
    }

    private bool isShowNumberBase = true;
    [HideInInspector]
    public bool IsShowNumberBase
    {
        get { return isShowNumberBase; }
        set
        {
            isShowNumberBase = value;

            // Uses Unity's overloaded bool check on the object, so a missing Number Base child is
            // simply skipped.
            if (itemUIObject.NumberBaseGO)
            {
                itemUIObject.NumberBaseGO.SetActive(isShowNumberBase);
            }
        }
    }

    /// <summary>
    /// Write-only. A null or empty sprite name hides the icon object, and any other name shows it
    /// and looks up that sprite in the tk2d collection.
    /// </summary>
    [HideInInspector]
    public string SetIcon
    {
        set
        {
            if (itemUIObject.IconGO)
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Checking activeSelf first skips a redundant SetActive call when the object
                    // is already in the wanted state.
                    if (itemUIObject.IconGO.activeSelf)
                    {
                        itemUIObject.IconGO.SetActive(false);
                    }
                }
                else
                {
                    if (!itemUIObject.IconGO.activeSelf)
                    {
                        itemUIObject.IconGO.SetActive(true);
                    }
                    if (itemUIObject.Icon != null)
                    {
                        itemUIObject.Icon.SetSprite(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rules as SetIcon. SetItem passes either null, which hides the frame, or a name built as
    /// "Grade" followed by two digits.
    /// </summary>
    [HideInInspector]
    public string SetGrade
    {
        set
        {
            if (itemUIObject.GradeGO)
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (itemUIObject.GradeGO.activeSelf)
                    {
                        itemUIObject.GradeGO.SetActive(false);
                    }
                }
                else
                {
                    if (!itemUIObject.GradeGO.activeSelf)
                    {
                        itemUIObject.GradeGO.SetActive(true);
                    }
                    if (itemUIObject.Grade != null)
                    {
                        itemUIObject.Grade.SetSprite(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rules as SetIcon. An empty string from SetItem hides the class badge for item types
    /// that have none.
    /// </summary>
    [HideInInspector]
    public string SetJobIcon
    {
        set
        {
            if (itemUIObject.JobIconGO)
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (itemUIObject.JobIconGO.activeSelf)
                    {
                        itemUIObject.JobIconGO.SetActive(false);
                    }
                }
                else
                {
                    if (!itemUIObject.JobIconGO.activeSelf)
                    {
                        itemUIObject.JobIconGO.SetActive(true);
                    }
                    if (itemUIObject.JobIcon != null)
                    {
                        itemUIObject.JobIcon.SetSprite(value);
                    }
                }
            }
        }
    }


    private int itemCode;

    [HideInInspector]
    public int ItemCode { get { return itemCode; } }

    private long itemDBID;

    [HideInInspector]
    public long ItemDBID { get { return itemDBID; } }

    /// <summary>
    /// Defaults to 1 so a slot that was never filled reports a single item.
    /// </summary>
    private int itemCount = 1;

    [HideInInspector]
    public int ItemCount { get { return itemCount; } }

    private int maxItemCount;

    [HideInInspector]
    public int MaxItemCount { get { return maxItemCount; } }

    private bool isEnable;
    [HideInInspector]
    public bool IsEnable
    {
        get { return isEnable; }
        // Disabling clears only the code and DB id. Count, max count, buy type and costume grade
        // keep their last values until the next SetItem.
        set
        {
            isEnable = value;

            itemUIObject.SetActive(value);

            if (!value)
            {
                itemCode = 0;
                itemDBID = 0;
            }
        }
    }


    /// <summary>
    /// When it holds a value, SetItem uses it directly as the costume grade instead of reading the
    /// player's saved inventory.
    /// </summary>
    private byte? byteCostumeGrade;
    [HideInInspector]
    public byte? ByteCostumeGrade { get { return byteCostumeGrade; } }

    private ItemEnum.E_ITEM_PRICE_TYPE itemBuyType;
    [HideInInspector]
    public ItemEnum.E_ITEM_PRICE_TYPE ItemBuyType { get { return itemBuyType; } }

    /// <summary>
    /// E_EquipTarget, IsEquip and IsStorage are stored here for callers. Nothing in this class
    /// reads them.
    /// </summary>
    private InvenEnum.EquipTarget e_EquipTarget;
    [HideInInspector]
    public InvenEnum.EquipTarget E_EquipTarget
    {
        get { return e_EquipTarget; }
        set { e_EquipTarget = value; }
    }

    [HideInInspector]
    public bool IsEquip;

    private bool isStorage;
    [HideInInspector]
    public bool IsStorage
    {
        get { return isStorage; }
        set { isStorage = value; }
    }

    [HideInInspector]
    public bool IsDisable
    {
        // Reports false when the prefab has no Disable child.
        get { return itemUIObject.DisableGO != null ? itemUIObject.DisableGO.activeSelf : false; }
        set
        {
            // Changes nothing when the Disable child is missing or already in the requested state.
            if (itemUIObject.DisableGO != null && itemUIObject.DisableGO.activeSelf != value)
            {
                itemUIObject.DisableGO.SetActive(value);
            }
        }
    }

    private ItemUIObject itemUIObject;
    [HideInInspector]
    public ItemUIObject m_ItemUIObject
    {
        get { return itemUIObject; }
    }

    /// <summary>
    /// Must run before any SetItem or property setter, since they all go through the references it
    /// fills in.
    /// </summary>
    void Awake()
    {
        itemUIObject.myGameObject = gameObject;
        
        // Children are matched by exact object name. GetComponentsInChildren without arguments
        // skips inactive objects, so any widget that is inactive at this point is never
        // registered. If two children share a name, the last one found wins.
        foreach (tk2dSprite mObject in GetComponentsInChildren<tk2dSprite>())
        {
            switch (mObject.name)
            {
                case "Class":
                    itemUIObject.JobIcon = mObject;
                    itemUIObject.JobIconGO = mObject.gameObject;
                    break;
                case "Grade":
                    itemUIObject.Grade = mObject;
                    itemUIObject.GradeGO = mObject.gameObject;
                    break;
                case "Icon":
                    itemUIObject.Icon = mObject;
                    itemUIObject.IconGO = mObject.gameObject;
                    break;
                case "Price":
                    itemUIObject.PriceSprite = mObject;
                    itemUIObject.PriceGO = mObject.gameObject;
                    break;
                case "Disable":
                    itemUIObject.Disable = mObject;
                    itemUIObject.DisableGO = mObject.gameObject;
                    break;
                case "Number Base":
                    itemUIObject.NumberBase = mObject;
                    itemUIObject.NumberBaseGO = mObject.gameObject;
                    break;
            }
        }

        // Only the two labels named here are bound. Any other UILabel in the hierarchy is ignored.
        foreach (UILabel mObject in GetComponentsInChildren<UILabel>())
        {
            switch (mObject.name)
            {
                case "Price Label": itemUIObject.PriceLabel = mObject; break;
                case "Number Label": itemUIObject.NumberLabel = mObject; break;
            }
        }

        // Looks only for a direct child named Remark. Its first UILabel and first tk2dSprite
        // become the remark text and the tint sprite.
        Transform mRemark = transform.FindChild("Remark");
        if (mRemark != null)
        {
            itemUIObject.RemarkGO = mRemark.gameObject;
            itemUIObject.LabelRemark = mRemark.GetComponentInChildren<UILabel>();
            itemUIObject.SpriteRemark = mRemark.GetComponentInChildren<tk2dSprite>();
        }

        // Every slot starts hidden with code and DB id cleared until SetItem fills it.
        IsEnable = false;
    }

    /// <summary>
    /// Reads priceType as a set of flags and applies only the first match, in the order Gold, Cash,
    /// Buddy, Honor. For example, an item priced Gold|Honor shows the gold sprite and GoldBuyCost.
    /// </summary>
    private void setPriceType(ItemData.Item item, ItemEnum.E_ITEM_PRICE_TYPE priceType)
    {
        if ((ItemEnum.E_ITEM_PRICE_TYPE.Gold & priceType) != ItemEnum.E_ITEM_PRICE_TYPE.NONE)
        {
            itemUIObject.PriceSprite.spriteId = itemUIObject.PriceSprite.GetSpriteIdByName("InfoGold");
            if (itemUIObject.PriceLabel != null)
            {
                itemUIObject.PriceLabel.text = item.GoldBuyCost.ToString();
            }
        }
        else if ((ItemEnum.E_ITEM_PRICE_TYPE.Cash & priceType) != ItemEnum.E_ITEM_PRICE_TYPE.NONE)
        {
            itemUIObject.PriceSprite.spriteId = itemUIObject.PriceSprite.GetSpriteIdByName("InfoCash");
            if (itemUIObject.PriceLabel != null)
            {
                itemUIObject.PriceLabel.text = item.CashBuyCost.ToString();
            }
        }
        else if ((ItemEnum.E_ITEM_PRICE_TYPE.Buddy & priceType) != ItemEnum.E_ITEM_PRICE_TYPE.NONE)
        {
            itemUIObject.PriceSprite.spriteId = itemUIObject.PriceSprite.GetSpriteIdByName("InfoFriend");
            if (itemUIObject.PriceLabel != null)
            {
                itemUIObject.PriceLabel.text = item.BuddyBuyCost.ToString();
            }
        }
        else if ((ItemEnum.E_ITEM_PRICE_TYPE.Honor & priceType) != ItemEnum.E_ITEM_PRICE_TYPE.NONE)
        {
            itemUIObject.PriceSprite.spriteId = itemUIObject.PriceSprite.GetSpriteIdByName("InfoHonor");
            if (itemUIObject.PriceLabel != null)
            {
                itemUIObject.PriceLabel.text = item.HonorBuyCost.ToString();
            }
        }
        else if (UIManagerBase<WeaponShopUIManager>.Instance == null || !UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopInchantWindow.IsShow)
        {
            itemUIObject.PriceGO.SetActive(false);
            if (itemUIObject.PriceLabel != null)
            {
                itemUIObject.PriceLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// All state is stored before any checks. If the item lookup later fails, these fields hold the
    /// new values while the widgets still show the previous item.
    /// </summary>
    public void SetItem(int itemCode, int itemCount, int maxItemCount, long itemDBID, ItemEnum.E_ITEM_PRICE_TYPE itemBuyType, byte? byteCostumeGrade)
    {
        this.itemCode = itemCode;
        this.itemDBID = itemDBID;
        this.itemCount = itemCount;
        this.maxItemCount = maxItemCount;
        this.itemBuyType = itemBuyType;
        this.byteCostumeGrade = byteCostumeGrade;

        // Code 0 means an empty slot: the slot is hidden and its code and DB id are cleared.
        if (itemCode == 0)
        {
            IsEnable = false;
        }
        else
        {
            // 레어도 상자
            if (itemCode == -99)
            {
                // This path sets only the grade and icon. Count text, class badge, price and
                // remark keep whatever the previous item left.
                IsEnable = true;

                SetGrade = null;
                SetIcon = "BoxDisable";
            }
            else
            {
                ItemData.Item item = ItemDataManager.Instance.GetItem(itemCode);
                // 제작 목록에서 재료를 클릭한 경우
                if (itemBuyType == ItemEnum.E_ITEM_PRICE_TYPE.Recipe)
                {
                    RecipeData recipeData = RecipeDataManager.Instance.GetRecipeData(itemCode);
                    item = new ItemData.UsableItem();
                    item.Icon = recipeData.Icon;
                    item.E_Grade = ItemEnum.E_ITEM_GRADE.Common;
                    item.IsItemOverlap = true;
                }
                else if (item == null)
                {
                    return;
                }

                IsEnable = true;
                // Resets any remark left over from the slot's previous item. Because None is
                // clickable, this also turns the collider back on.
                e_RemarkType = E_RemarkType.None;

                int gradeIndex;
                ItemData.EquipItem equipItem = item as ItemData.EquipItem;
                if (equipItem != null && equipItem.IsCostume)
                {
                    // For costumes without an explicit grade, the grade is read from the player's
                    // saved inventory using the DB id.
                    if (!byteCostumeGrade.HasValue)
                    {
                        CostumeOption.E_CostumeGrade grade;
                        SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemDBID, out grade);

                        gradeIndex = (int)grade;
                    }
                    else
                    {
                        gradeIndex = byteCostumeGrade.Value;
                    }
                    // Costume grades from 6 upward skip two frame numbers. For example, grade 5
                    // stays 5 and gives "Grade05", while grade 6 becomes 8 and gives "Grade08".
                    if (gradeIndex >= 6)
                    {
                        gradeIndex += 2;
                    }
                }
                else
                {
                    gradeIndex = (int)item.E_Grade;
                }

                // D2 pads to two digits. A gradeIndex of 3 produces the sprite name "Grade03".
                SetGrade = string.Format("{0}{1:D2}", "Grade", gradeIndex);

                // 아이콘
                SetIcon = item.Icon;

                if (itemUIObject.NumberLabel != null)
                {
                    // Only stackable items show a number. Other items get empty text.
                    if (item.IsItemOverlap)
                    {
                        // Only the displayed number is capped. For example, a count of 12000 shows
                        // as "9999", while the red-color test below still compares the raw count.
                        int clampItemCount = Mathf.Clamp(itemCount, 0, 9999);

                        itemUIObject.NumberLabel.text = clampItemCount.ToString();

                        // A max of 0, which most overloads pass, means no " / max" suffix.
                        if (maxItemCount != 0)
                        {
                            itemUIObject.NumberLabel.text += " / " + maxItemCount;

                            // The NGUI color tag turns the text red when the player holds fewer
                            // than needed. For example, count 3 with max 5 shows "3 / 5" in red,
                            // while 5 / 5 keeps the default color.
                            if (itemCount < maxItemCount)
                            {
                                itemUIObject.NumberLabel.text = "[FF0000]" + itemUIObject.NumberLabel.text;
                            }
                        }
                    }
                    else
                    {
                        itemUIObject.NumberLabel.text = string.Empty;
                    }
                }



                // 직업 표시 변경
                if (itemUIObject.JobIcon != null)
                {
                    string gradeStr = string.Empty;
                    // These three types always show the common badge, whatever their class.
                    if (item.E_Type == ItemEnum.E_ITEM_TYPE.CostumeArmor ||
                        item.E_Type == ItemEnum.E_ITEM_TYPE.Helmet || item.E_Type == ItemEnum.E_ITEM_TYPE.Backpack)
                    {
                        gradeStr = "Grade Comm";
                    }
                    else
                    {
                        // Only these item types get a class badge. Any other type, or a class
                        // outside the four listed, leaves gradeStr empty, and SetJobIcon then
                        // hides the badge.
                        if (ItemDataManager.IsWeapon(item.E_Type) || ItemDataManager.IsArmor(item.E_Type) || ItemDataManager.IsAccessory(item.E_Type) || item.E_Type == ItemEnum.E_ITEM_TYPE.RandomBox)
                        {
                            switch (item.E_Class)
                            {
                                case ItemEnum.E_ITEM_CLASS.Fighter:
                                    gradeStr = "Grade Fig"; break;
                                case ItemEnum.E_ITEM_CLASS.Magician:
                                    gradeStr = "Grade Mag"; break;
                                case ItemEnum.E_ITEM_CLASS.Common:
                                    gradeStr = "Grade Comm"; break;
                                case ItemEnum.E_ITEM_CLASS.Thief:
                                    gradeStr = "Grade Thi"; break;
                            }
                        }
                    }
                    SetJobIcon = gradeStr;
                }

                // Clears a disabled look left over from the slot's previous item.
                IsDisable = false;

                // 가격 표시 변경
                if (itemUIObject.PriceGO != null)
                {
                    if (isShowPrice)
                    {
                        // Turned back on every time, because an earlier call to setPriceType may
                        // have hidden the price widgets for an item with no currency.
                        IsShowPrice = true;
                        // 뽑기 가격 오버라이딩
                        if (itemBuyType != ItemEnum.E_ITEM_PRICE_TYPE.NONE && (item.E_ItemPriceType & itemBuyType) != ItemEnum.E_ITEM_PRICE_TYPE.NONE)
                        {
                            setPriceType(item, itemBuyType);
                        }
                        else
                        {
                            setPriceType(item, item.E_ItemPriceType);
                        }
                    }
                    else
                    {
                        IsShowPrice = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Defaults to a count of 1, no max, DB id 0, no buy-type override and no costume grade.
    /// </summary>
    public void SetItem(int itemCode)
    {
        SetItem(itemCode, 1, 0, 0, ItemEnum.E_ITEM_PRICE_TYPE.NONE, null);
    }

    public void SetItem(int itemCode, int itemCount)
    {
        SetItem(itemCode, itemCount, 0, 0, ItemEnum.E_ITEM_PRICE_TYPE.NONE, null);
    }

    /// <summary>
    /// Unlike the other short overloads, this one passes a count of 0. The label shows "0" for
    /// stackable items.
    /// </summary>
    public void SetItem(int itemCode, ItemEnum.E_ITEM_PRICE_TYPE itemBuyType)
    {
        SetItem(itemCode, 0, 0, 0, itemBuyType, null);
    }

    public void SetItem(int itemCode, int itemCount, long itemDBID)
    {
        SetItem(itemCode, itemCount, 0, itemDBID, ItemEnum.E_ITEM_PRICE_TYPE.NONE, null);
    }

    /// <summary>
    /// Lets the caller give the costume grade directly, so SetItem does not look it up in the saved
    /// inventory by DB id.
    /// </summary>
    public void SetItem(int itemCode, int itemCount, long itemDBID, byte? byteCostumeGrade)
    {
        SetItem(itemCode, itemCount, 0, itemDBID, ItemEnum.E_ITEM_PRICE_TYPE.NONE, byteCostumeGrade);
    }

    public void SetItem(int itemCode, int itemCount, long itemDBID, ItemEnum.E_ITEM_PRICE_TYPE itemBuyType)
    {
        SetItem(itemCode, itemCount, 0, itemDBID, itemBuyType, null);
    }

    /// <summary>
    /// The only overload besides the full one that passes a max count, so it is the only short form
    /// that can produce the red "count / max" text.
    /// </summary>
    public void SetItem(int itemCode, int itemCount, int maxItemCount, long itemDBID)
    {
        SetItem(itemCode, itemCount, maxItemCount, itemDBID, ItemEnum.E_ITEM_PRICE_TYPE.NONE, null);
    }

    public void SetItem(int itemCode, int itemCount, ItemEnum.E_ITEM_PRICE_TYPE itemBuyType)
    {
        SetItem(itemCode, itemCount, 0, 0, itemBuyType, null);
    }

    /// <summary>
    /// Clears only the text. The next SetItem writes the count again.
    /// </summary>
    public void HideNumberLabel()
    {
        if (itemUIObject.NumberLabel != null)
        {
            itemUIObject.NumberLabel.text = string.Empty;
        }
    }
}

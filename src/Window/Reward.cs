/*
 * Fills one reward slot of a UI panel, either as a point reward (an icon sprite plus a number) or
 * as an item reward (grade frame, icon, optional class badge, count or amount label, and disable
 * overlay). The mode passed to the constructor decides which child widgets are bound, and the item
 * calls hide the slot unless it is in item mode. The string SetItem overloads parse a code string
 * into an item id, plus an extra number kept in OtherInfo for costumes and pets. The int overloads
 * then choose grade, icon and class sprite names and apply them through setIcon. The overloads
 * with out parameters also return a localized name and description for the same reward.
 */
using UnityEngine;

namespace Window
{
    public class Reward
    {
        /// <summary>
        /// Point mode binds a UISprite icon and a reward label. Item mode binds the grade, icon and
        /// class widgets plus optional labels and the overlay.
        /// </summary>
        public enum E_Mode
        {
            RewardPoint = 0,
            RewardItem = 1,
        }

        private Transform myTransform = null;
        private GameObject myGameobject = null;

        private GameObject objAmount = null;
        private GameObject objNumber = null;
        private GameObject objClass = null;
        private GameObject objDisable = null;

        private UILabel labelReward = null;
        private UILabel labelAmount = null;
        private UILabel labelNumber = null;
        private UISprite spriteIcon = null;
        private tk2dSprite tk2dGrade = null;
        private tk2dSprite tk2dIcon = null;
        private tk2dSprite tk2dClass = null;
        private UITextureForTk2d textureGrade = null;
        private UITextureForTk2d textureIcon = null;
        private UITextureForTk2d textureClass = null;

        private Transform tf_Icon = null;
        /// <summary>
        /// posItem is the icon's layout position, used for items. posOthers sits 7 units higher and
        /// is used for currency-like rewards that show an amount label.
        /// </summary>
        private Vector3 posItem = Vector3.zero;
        private Vector3 posOthers = Vector3.zero;

        /// <summary>
        /// Sprite names are chosen by setGradeAndIcon and applied by setIcon, and they persist
        /// between calls.
        /// </summary>
        private string rewardClass = null;
        private string rewardGrade = null;
        private string rewardIcon = null;

        private bool isVisible = false;
        private bool isDisable = false;

        /// <summary>
        /// Separator between a localized reward word and its amount, as in the word + " +" + 500.
        /// </summary>
        private readonly string STR_PLUS = " +";

        public Reward(Transform tf, E_Mode mode_)
        {
            this.myTransform = tf;
            if (this.myTransform != null)
            {
                this.myGameobject = tf.gameObject;
            }

            // Mode must be set before IsDisable, because the Disable overlay object is only found
            // while item-mode children are being bound.
            this.Mode = mode_;
            // The slot starts hidden until a SetPoint or SetItem call shows it.
            this.IsVisible = false;

            this.IsDisable = false;
        }

        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                this.isVisible = value;
                // SetActive is called only when the active state actually differs. With no game
                // object, only the flag is recorded.
                if (this.myGameobject != null &&
                    this.myGameobject.activeSelf != this.isVisible)
                {
                    this.myGameobject.SetActive(this.isVisible);
                }
            }
        }

        public bool IsDisable
        {
            get { return this.isDisable; }
            set
            {
                this.isDisable = value;
                // Without a Disable child, as in point mode or when the node is missing, only the
                // flag is stored.
                if (this.objDisable != null &&
                    this.objDisable.activeSelf != this.isDisable)
                {
                    this.objDisable.SetActive(this.isDisable);
                }
            }
        }

        private E_Mode mode = E_Mode.RewardPoint;
        private E_Mode Mode
        {
            get { return this.mode; }
            set
            {
                this.mode = value;
                if (this.myTransform != null)
                {
                    // Children are bound again on every assignment. The Icon child is required in
                    // both modes, while Grade, Class, Number Label, Amount Label and Disable are
                    // optional in item mode.
                    switch (this.mode)
                    {
                        case E_Mode.RewardItem:
                            Transform tf_Grade = this.myTransform.FindChild("Grade");
                            if (tf_Grade != null)
                            {
                                this.tk2dGrade = this.myTransform.FindChild("Grade").GetComponent<tk2dSprite>();
                                this.textureGrade = this.myTransform.FindChild("Grade").GetComponent<UITextureForTk2d>();
                            }
                            else
                            {
                                Constants.Log("Grade를 찾을수가 음슴");
                            }

                            this.tf_Icon = this.myTransform.FindChild("Icon");
                            this.tk2dIcon = this.tf_Icon.GetComponent<tk2dSprite>();
                            this.textureIcon = this.tf_Icon.GetComponent<UITextureForTk2d>();
                            // Both positions start at the icon's layout position, then posOthers
                            // is raised by 7 on y; for example, (0, 10, 0) gives (0, 17, 0).
                            this.posItem = this.posOthers = this.tf_Icon.localPosition;
                            this.posOthers.y += 7f;

                            Transform tf_Class = this.myTransform.FindChild("Class");
                            if (tf_Class != null)
                            {
                                this.tk2dClass = tf_Class.GetComponent<tk2dSprite>();
                                this.textureClass = tf_Class.GetComponent<UITextureForTk2d>();
                                this.objClass = tf_Class.gameObject;
                            }

                            Transform tf_Number = this.myTransform.FindChild("Number Label");
                            if (tf_Number != null)
                            {
                                this.labelNumber = tf_Number.GetComponent<UILabel>();
                                this.objNumber = this.labelNumber.gameObject;
                            }

                            Transform tf_Amount = this.myTransform.FindChild("Amount Label");
                            if (tf_Amount != null)
                            {
                                this.labelAmount = tf_Amount.GetComponent<UILabel>();
                                this.objAmount = this.labelAmount.gameObject;
                            }

                            Transform tf_Disable = this.myTransform.FindChild("Disable");
                            if (tf_Disable != null)
                            {
                                this.objDisable = tf_Disable.gameObject;
                            }
                            break;

                        case E_Mode.RewardPoint:
                            this.spriteIcon = this.myTransform.FindChild("Icon").GetComponent<UISprite>();
                            this.labelReward = this.myTransform.FindChild("Label Reward").GetComponent<UILabel>();
                            break;
                    }
                }
            }
        }

        // 캐시 데이터 (팝업 그대로 유지)
        public int ItemCode { get; private set; }
        /// <summary>
        /// Every int-code SetItem overload stores these before its checks, so they hold the last
        /// request even when the slot ends up hidden.
        /// </summary>
        public int ItemSize { get; private set; }
        public Constants.QuestEnum.E_GiftType GiftType { get; private set; }
        public byte OtherInfo { get; private set; }

        public void SetPoint(int point, E_PointType type)
        {
            // Ignored in item mode. The sprite name is the enum member's name, so each E_PointType
            // value needs a sprite of that name.
            if (this.mode == E_Mode.RewardPoint)
            {
                this.IsVisible = true;
                this.spriteIcon.spriteName = type.ToString();
                this.spriteIcon.MakePixelPerfect();
                this.labelReward.text = point.ToString();
            }
        }

        private int getIntItemCode(string itemCode_, Constants.QuestEnum.E_GiftType giftType_)
        {
            int itemCode = 0;
            // Pieces may be separated by commas or colons, and empty pieces are dropped, so
            // "101,,102" yields two entries.
            char[] charSplit = new char[] { ',', ':' };
            string[] itemCodeInfo = itemCode_.Split(charSplit, System.StringSplitOptions.RemoveEmptyEntries);
            if (giftType_ == Constants.QuestEnum.E_GiftType.JobItem)
            {
                // JobItem codes hold one id per class, in order. Class values above 3 step down by
                // one, so class 2 takes the second id and class 5 the fourth. A class outside 1 to
                // the piece count leaves the result at 0, which SetItem treats as nothing to show.
                int class_ = (int)ChainComboManager.Instance.e_Class;
                if (class_ > 3)
                {
                    // 2차와 3차 마도는 한줄이다
                    class_--;
                }

                if (class_ > 0 && class_ <= itemCodeInfo.Length)
                {
                    itemCode = int.Parse(itemCodeInfo[class_ - 1]);
                }
            }
            else if (giftType_ == Constants.QuestEnum.E_GiftType.Costume || giftType_ == Constants.QuestEnum.E_GiftType.Pets)
            {
                // 코스튬, 펫은 레벨까지 파싱해야한다
                if (itemCodeInfo.Length > 0)
                {
                    // For costumes and pets, the first piece is the item id and the second, if
                    // present, goes into OtherInfo; for example, "5001:3" gives id 5001 and
                    // OtherInfo 3. Without a second piece, OtherInfo keeps its previous value.
                    itemCode = int.Parse(itemCodeInfo[0]);
                }

                if (itemCodeInfo.Length > 1)
                {
                    this.OtherInfo = byte.Parse(itemCodeInfo[1]);
                }
            }
            else
            {
                // Other gift types must be a single plain integer. int.Parse throws
                // FormatException on anything else, including a separated list.
                itemCode = int.Parse(itemCode_);
            }

            return itemCode;
        }

        /// <summary>
        /// Returns this so the call can be chained before an int-code SetItem, which reads
        /// OtherInfo for the costume grade and for names.
        /// </summary>
        public Reward SetOtherInfo(byte otherInfo)
        {
            this.OtherInfo = otherInfo;
            return this;
        }

        private bool isCheckItem(Constants.QuestEnum.E_GiftType giftType_)
        {
            // Item work needs item mode, a gift type other than none, and a bound transform. If
            // any of these is missing, SetItem hides the slot.
            if (this.mode != E_Mode.RewardItem)
                return false;

            if (giftType_ == Constants.QuestEnum.E_GiftType.none)
                return false;

            if (myTransform == null)
                return false;

            return true;
        }

        public void SetItem(string itemCode_, int itemSize_, Constants.QuestEnum.E_GiftType giftType_)
        {
            // The string is parsed only after the checks pass, so a code string sent to a slot
            // that ends up hidden is never parsed.
            if (isCheckItem(giftType_))
            {
                int itemCode = getIntItemCode(itemCode_, giftType_);

                this.SetItem(itemCode, itemSize_, giftType_);
            }
            else
            {
                this.IsVisible = false;
            }
        }

        public void SetItem(int itemCode_, int itemSize_, Constants.QuestEnum.E_GiftType giftType_)
        {
            this.ItemCode = itemCode_;
            this.ItemSize = itemSize_;
            this.GiftType = giftType_;

            if (isCheckItem(giftType_))
            {
                // The four item-like gift types look up item data and need a positive id. The
                // remaining types treat the code as an amount.
                if (giftType_ == Constants.QuestEnum.E_GiftType.Item
                    || giftType_ == Constants.QuestEnum.E_GiftType.JobItem
                    || giftType_ == Constants.QuestEnum.E_GiftType.Costume
                    || giftType_ == Constants.QuestEnum.E_GiftType.Pets)
                {
                    // An id of zero or less, including the 0 from an out-of-range JobItem class,
                    // hides the slot and skips setIcon.
                    if (itemCode_ > 0)
                    {
                        setGradeAndIcon(itemCode_, itemSize_);
                    }
                    else
                    {
                        this.IsVisible = false;
                        return;
                    }
                }
                else
                {
                    setGradeAndIcon(itemCode_, giftType_);
                }

                // setIcon applies the chosen sprite names and makes the slot visible.
                setIcon();

            }
            else
            {
                this.IsVisible = false;
            }
        }

        /// <summary>
        /// 최종 보상용( 로그인보너스의 최종 보상, 미션 보상, 자동 보상)
        /// 보상 팝업에 넣기 위해
        /// </summary>
        public void SetItem(LoginBonusData data)
        {
            // Null data returns with the slot's visibility and cached values unchanged.
            if (data == null)
                return;

            SetItem(data.ItemCode,
                    (int)data.ItemAmount,
                    data.RewardType);
        }

        /// <summary>
        /// Follows the same path as the three-argument string overload, and also reports the
        /// reward's display name, which is empty whenever the slot is hidden.
        /// </summary>
        public void SetItem(string itemCode_, int itemSize_, Constants.QuestEnum.E_GiftType giftType_, out string itemName)
        {
            if (isCheckItem(giftType_))
            {
                int itemCode = getIntItemCode(itemCode_, giftType_);

                this.SetItem(itemCode, itemSize_, giftType_, out itemName);
            }
            else
            {
                itemName = string.Empty;
                this.IsVisible = false;
            }
        }

        public void SetItem(int itemCode_, int itemSize_, Constants.QuestEnum.E_GiftType giftType_, out string itemName)
        {
            this.ItemCode = itemCode_;
            this.ItemSize = itemSize_;
            this.GiftType = giftType_;

            if (isCheckItem(giftType_))
            {
                if (giftType_ == Constants.QuestEnum.E_GiftType.Item
                    || giftType_ == Constants.QuestEnum.E_GiftType.JobItem
                    || giftType_ == Constants.QuestEnum.E_GiftType.Costume
                    || giftType_ == Constants.QuestEnum.E_GiftType.Pets)
                {
                    if (itemCode_ > 0)
                    {
                        // If no item data is found, the name is empty but the slot is still shown
                        // with the sprite names already held.
                        var item = setGradeAndIcon(itemCode_, itemSize_);
                        itemName = getRewardName(item);
                    }
                    else
                    {
                        itemName = string.Empty;
                        this.IsVisible = false;
                        return;
                    }
                }
                else
                {
                    setGradeAndIcon(itemCode_, giftType_);
                    itemName = getRewardName(itemCode_, giftType_);
                }

                setIcon();
            }
            else
            {
                itemName = string.Empty;
                this.IsVisible = false;
            }
        }

        public void SetItem(string itemCode_, int itemSize_, Constants.QuestEnum.E_GiftType giftType_, out string itemName, out string desc)
        {
            if (isCheckItem(giftType_))
            {
                int itemCode = getIntItemCode(itemCode_, giftType_);

                this.SetItem(itemCode, itemSize_, giftType_, out itemName, out desc);
            }
            else
            {
                desc = itemName = string.Empty;
                this.IsVisible = false;
            }
        }

        /// <summary>
        /// The widest overload. For item-like gifts, name and description come from the item data;
        /// for currency-like gifts they come from localized text per type. Every hiding path sets
        /// both to empty.
        /// </summary>
        public void SetItem(int itemCode_, int itemSize_, Constants.QuestEnum.E_GiftType giftType_, out string itemName, out string desc)
        {
            this.ItemCode = itemCode_;
            this.ItemSize = itemSize_;
            this.GiftType = giftType_;

            if (isCheckItem(giftType_))
            {
                if (giftType_ == Constants.QuestEnum.E_GiftType.Item
                    || giftType_ == Constants.QuestEnum.E_GiftType.JobItem
                    || giftType_ == Constants.QuestEnum.E_GiftType.Costume
                    || giftType_ == Constants.QuestEnum.E_GiftType.Pets)
                {
                    if (itemCode_ > 0)
                    {
                        var item = setGradeAndIcon(itemCode_, itemSize_);
                        itemName = getRewardName(item);
                        desc = getRewardDesc(item);
                    }
                    else
                    {
                        desc = itemName = string.Empty;
                        this.IsVisible = false;
                        return;
                    }
                }
                else
                {
                    setGradeAndIcon(itemCode_, giftType_);
                    itemName = getRewardName(itemCode_, giftType_);
                    desc = getRewardDesc(giftType_);
                }

                setIcon();
            }
            else
            {
                desc = itemName = string.Empty;
                this.IsVisible = false;
            }
        }

        private ItemData.Item setGradeAndIcon(int itemCode_, int itemSize_)
        {
            ItemData.Item item = ItemDataManager.Instance.GetItem(itemCode_);
            // Sprite names are recomputed only for a found item with nonzero Num. Otherwise
            // rewardClass, rewardGrade and rewardIcon keep their earlier values, and setIcon
            // reuses them.
            if (item != null && item.Num != 0)
            {
                // Equipment-like types get a class badge. Helmets, backpacks and costume armor
                // always use the common badge, whatever E_Class holds.
                if (isShowClassIcon(item.E_Type))
                {
                    if (isCommonCostume(item.E_Type))
                    {
                        this.rewardClass = "Grade Comm";
                    }
                    else
                    {
                        switch (item.E_Class)
                        {
                            case Constants.ItemEnum.E_ITEM_CLASS.Fighter:
                                this.rewardClass = "Grade Fig";
                                break;

                            case Constants.ItemEnum.E_ITEM_CLASS.Magician:
                                this.rewardClass = "Grade Mag";
                                break;

                            case Constants.ItemEnum.E_ITEM_CLASS.Common:
                                this.rewardClass = "Grade Comm";
                                break;

                            case Constants.ItemEnum.E_ITEM_CLASS.Thief:
                                this.rewardClass = "Grade Thi";
                                break;
                        }
                    }
                }
                else
                {
                    this.rewardClass = null;
                }

                int grade;

                // 일반코스튬은 S, SS, UR 등급있
                if (this.GiftType == Constants.QuestEnum.E_GiftType.Costume)
                {
                    // GiftType was stored by SetItem just before this call. Only costume rewards
                    // that are real costume equipment take their grade from OtherInfo, and values
                    // of 6 or more are shifted by 2, so 5 stays 5 but 6 becomes 8.
                    var equip = item as ItemData.EquipItem;
                    if (equip != null && equip.IsCostume)
                    {
                        grade = this.OtherInfo;
                        if (grade >= 6)
                        {
                            grade += 2;
                        }
                    }
                    else
                    {
                        grade = (int)item.E_Grade;
                    }
                }
                else
                {
                    grade = (int)item.E_Grade;
                }

                // The grade sprite name is "Grade" plus two digits; for example, grade 8 gives
                // "Grade08".
                this.rewardGrade = string.Format("{0}{1:D2}", "Grade", grade);
                this.rewardIcon = item.Icon;
            }

            // Item rewards never show the amount label. The number label is shown only for
            // stackable items.
            if (this.objAmount)
            {
                this.objAmount.SetActive(false);
            }
            if (this.objNumber)
            {
                if (item != null)
                {
                    // 개수가 필요한지
                    if (item.IsItemOverlap)
                    {
                        // The count is clamped to 0 through 9999 and hidden at 0; for example,
                        // 12000 displays "9999".
                        int reward = Mathf.Clamp(itemSize_, 0, 9999);
                        this.labelNumber.text = reward.ToString();
                        this.objNumber.SetActive(reward > 0);
                    }
                    else
                    {
                        // 보상 개수는 1 or 0 이라서
                        this.objNumber.SetActive(false);
                    }
                }
                else
                {
                    this.objNumber.SetActive(false);
                }
            }

            // Items use the icon's layout position. This undoes the raised position that a
            // previous currency reward may have set.
            this.tf_Icon.localPosition = posItem;

            return item;
        }

        /// <summary>
        /// For currency-like gifts, the code parameter carries the amount; for example, Gold with
        /// 500 picks the coin icon and shows "+500" in the amount label. A type outside the six
        /// cases keeps the previous icon.
        /// </summary>
        private void setGradeAndIcon(int itemCode_, Constants.QuestEnum.E_GiftType giftType_)
        {
            switch (giftType_)
            {
                case Constants.QuestEnum.E_GiftType.Gold:
                    this.rewardIcon = "Comm_Coin_002";
                    break;

                case Constants.QuestEnum.E_GiftType.Cash:
                    this.rewardIcon = "Comm_Cash_002";
                    break;

                case Constants.QuestEnum.E_GiftType.Exp:
                    this.rewardIcon = "Icon EXP";
                    break;

                case Constants.QuestEnum.E_GiftType.SkillPoint:
                    this.rewardIcon = "Icon SP";
                    break;

                case Constants.QuestEnum.E_GiftType.BuddyPoint:
                    this.rewardIcon = "Icon Friend Point";
                    break;

                case Constants.QuestEnum.E_GiftType.ActionPoint:
                    this.rewardIcon = "Icon Action Point";
                    break;
            }

            if (this.objNumber)
            {
                this.objNumber.SetActive(false);
            }

            if (this.objAmount)
            {
                this.labelAmount.text = "+" + itemCode_;
                this.objAmount.SetActive(true);
            }

            // All currency-like rewards share this one fixed grade frame.
            this.rewardGrade = "Grade09";

            this.tf_Icon.localPosition = posOthers;
        }

        private void setIcon()
        {
            // The class badge is hidden when no class was chosen. Tk2d and texture widgets are
            // each updated only when bound, since a slot may carry either kind or both.
            if (this.objClass)
            {
                if (string.IsNullOrEmpty(this.rewardClass))
                {
                    this.objClass.SetActive(false);
                }
                else
                {
                    this.objClass.SetActive(true);
                    if (this.tk2dClass != null)
                    {
                        this.tk2dClass.SetSprite(rewardClass);
                    }
                    if (this.textureClass != null)
                    {
                        this.textureClass.SpriteName = rewardClass;
                        this.textureClass.MakePixelPerfect();
                    }
                }
            }

            if (this.tk2dGrade != null)
            {
                this.tk2dGrade.SetSprite(this.rewardGrade);
            }
            if (this.textureGrade != null)
            {
                this.textureGrade.SpriteName = this.rewardGrade;
                this.textureGrade.MakePixelPerfect();
            }

            if (this.tk2dIcon != null)
            {
                this.tk2dIcon.SetSprite(this.rewardIcon);
            }
            if (this.textureIcon != null)
            {
                this.textureIcon.SpriteName = this.rewardIcon;
                this.textureIcon.MakePixelPerfect();
            }

            // Visibility is switched on last, after every sprite has been assigned.
            this.IsVisible = true;
        }

        private string getRewardName(ItemData.Item item)
        {
            if (item != null)
            {
                // Costume names put a localized pattern formatted with OtherInfo before the item
                // name. Pet names put OtherInfo and a localized word before it. Other items get
                // their grade color prefix.
                if (this.GiftType == Constants.QuestEnum.E_GiftType.Costume)
                {
                    return string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A776), this.OtherInfo) + item.Name;
                }
                else if (this.GiftType == Constants.QuestEnum.E_GiftType.Pets)
                {
                    return this.OtherInfo + Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A148) + " " + item.Name;
                }
                else
                {
                    return Constants.ItemEnum.GetGradeColorToString(item.E_Grade, false) + item.Name;
                }
            }

            return string.Empty;
        }

        private string getRewardName(int itemCode_, Constants.QuestEnum.E_GiftType giftType_)
        {
            // Returns the localized reward word followed by " +" and the amount; for example, Gold
            // with 500 ends in " +500". Other types give an empty string.
            switch (giftType_)
            {
                case Constants.QuestEnum.E_GiftType.Gold:
                    return NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A142) + this.STR_PLUS + itemCode_;
                case Constants.QuestEnum.E_GiftType.Cash:
                    return NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A143) + this.STR_PLUS + itemCode_;
                case Constants.QuestEnum.E_GiftType.Exp:
                    return NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A144) + this.STR_PLUS + itemCode_;
                case Constants.QuestEnum.E_GiftType.SkillPoint:
                    return NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A145) + this.STR_PLUS + itemCode_;
                case Constants.QuestEnum.E_GiftType.BuddyPoint:
                    return NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A146) + this.STR_PLUS + itemCode_;
                case Constants.QuestEnum.E_GiftType.ActionPoint:
                    return NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A147) + this.STR_PLUS + itemCode_;
                default:
                    return string.Empty;
            }
        }

        private string getRewardDesc(ItemData.Item item)
        {
            if (item != null)
            {
                return item.Description;
            }
            return string.Empty;
        }

        private string getRewardDesc(Constants.QuestEnum.E_GiftType giftType_)
        {
            // Returns one localized description per currency-like type; other types give an empty
            // string.
            switch (giftType_)
            {
                case Constants.QuestEnum.E_GiftType.Gold:
                    return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1368);
                case Constants.QuestEnum.E_GiftType.Cash:
                    return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1369);
                case Constants.QuestEnum.E_GiftType.Exp:
                    return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1370);
                case Constants.QuestEnum.E_GiftType.SkillPoint:
                    return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1371);
                case Constants.QuestEnum.E_GiftType.BuddyPoint:
                    return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1372);
                case Constants.QuestEnum.E_GiftType.ActionPoint:
                    return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1373);
                default:
                    return string.Empty;
            }
        }

        private bool isShowClassIcon(Constants.ItemEnum.E_ITEM_TYPE type)
        {
            // These types show a class badge in setGradeAndIcon.
            switch (type)
            {
                case Constants.ItemEnum.E_ITEM_TYPE.OneHand:
                case Constants.ItemEnum.E_ITEM_TYPE.TwoHand:
                case Constants.ItemEnum.E_ITEM_TYPE.Staff:
                case Constants.ItemEnum.E_ITEM_TYPE.Spear:
                case Constants.ItemEnum.E_ITEM_TYPE.Shield:
                case Constants.ItemEnum.E_ITEM_TYPE.Armor:
                case Constants.ItemEnum.E_ITEM_TYPE.Earring:
                case Constants.ItemEnum.E_ITEM_TYPE.Ring:
                case Constants.ItemEnum.E_ITEM_TYPE.RandomBox:
                case Constants.ItemEnum.E_ITEM_TYPE.Helmet:
                case Constants.ItemEnum.E_ITEM_TYPE.Backpack:
                case Constants.ItemEnum.E_ITEM_TYPE.Claw:
                case Constants.ItemEnum.E_ITEM_TYPE.Katar:
                case Constants.ItemEnum.E_ITEM_TYPE.CoustumeWeapon:
                case Constants.ItemEnum.E_ITEM_TYPE.CostumeArmor:
                    return true;
                default:
                    return false;
            }
        }

        private bool isCommonCostume(Constants.ItemEnum.E_ITEM_TYPE type)
        {
            // A subset of the class-badge types; these always use the common badge.
            switch (type)
            {
                case Constants.ItemEnum.E_ITEM_TYPE.Helmet:
                case Constants.ItemEnum.E_ITEM_TYPE.Backpack:
                case Constants.ItemEnum.E_ITEM_TYPE.CostumeArmor:
                    return true;
                default:
                    return false;
            }
        }
    }
}

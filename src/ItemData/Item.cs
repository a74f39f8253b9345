/*
 * Holds the fields shared by every item kind: identity, type, grade, class, level requirement,
 * prices, flags and per-shop listing values, all stored in plain form. Name and Description are
 * not stored; they are resolved through LanguageUtil from their ids on every read. SortTypeNumber
 * and SortGradeNumber turn the type and grade enums into small ordered integers for sorting.
 * Subclasses call SetThis from their copy constructors to take over every base field before
 * copying their own.
 */
using UnityEngine;


namespace ItemData
{
    [System.Serializable]
	public abstract class Item : IEntity
	{
        /// <summary>
        /// These fields are kept in plain form, unlike the encrypted stat arrays in EquipItem.
        /// </summary>
        private int num;
        private Constants.ItemEnum.E_ITEM_TYPE e_type;
        private Constants.ItemEnum.E_ITEM_GRADE e_grade;
        private Constants.ItemEnum.E_ITEM_PRICE_TYPE e_ItemPriceType;
        private string icon = string.Empty;
        private Constants.ItemEnum.E_ITEM_CLASS e_class;
        private int needLevel;
        private int sellCost;
        private int goldBuyCost;
        private int cashBuyCost;
        private int cashDCBuyCost;
        private int honorBuyCost;
        private int buddyBuyCost;
        private bool nfs;
        private bool itemSave;
        private bool plusPossible;
        private bool plusImport;
        private bool isItemOverlap;
        private int enhance;
        /// <summary>
        /// Shop listings are held as ints and are copied by SetThis, but no code here reads them.
        /// </summary>
        private int isWeaponShop;
        private int isArmorShop;
        private int isCostumeShop;
        private int isAccessoryShop;
        private int isUsableShop;
        private int isBuddyShop;
        private int isCashShop;
        private int isPetShop;
        private int isHonorShop;
		
		/// <summary>
		/// The constructor is protected, so only subclasses such as EquipItem can create instances.
		/// </summary>
		protected Item() {}
		
		/// <summary>
		/// Each concrete item returns its own entity tag here.
		/// </summary>
		public abstract E_EntityType GetMyType();

        public int Num
        {
            get { return num; }
            set { num = value; }
        }

        public Constants.ItemEnum.E_ITEM_TYPE E_Type
        {
            get { return e_type; }
            set { e_type = value; }
        }

        /// <summary>
        /// The type is mapped to a fixed rank, weapons 0 to 5, then armor and accessories,
        /// consumables and costumes up to 20. Any type missing from the switch returns
        /// int.MaxValue, so an ascending sort places it after all listed types.
        /// </summary>
        public int SortTypeNumber
        {
            get
            {
                switch (e_type)
                {
                    case Constants.ItemEnum.E_ITEM_TYPE.OneHand: return 0;
                    case Constants.ItemEnum.E_ITEM_TYPE.TwoHand: return 1;
                    case Constants.ItemEnum.E_ITEM_TYPE.Staff: return 2;
                    case Constants.ItemEnum.E_ITEM_TYPE.Spear: return 3;
                    case Constants.ItemEnum.E_ITEM_TYPE.Claw: return 4;
                    case Constants.ItemEnum.E_ITEM_TYPE.Katar: return 5;
                    case Constants.ItemEnum.E_ITEM_TYPE.Armor: return 6;
                    case Constants.ItemEnum.E_ITEM_TYPE.Earring: return 7;
                    case Constants.ItemEnum.E_ITEM_TYPE.Ring: return 8;
                    case Constants.ItemEnum.E_ITEM_TYPE.Shield: return 9;
                    case Constants.ItemEnum.E_ITEM_TYPE.Food: return 10;
                    case Constants.ItemEnum.E_ITEM_TYPE.HPPotion: return 11;
                    case Constants.ItemEnum.E_ITEM_TYPE.MPPotion: return 12;
                    case Constants.ItemEnum.E_ITEM_TYPE.RandomBox: return 13;
                    case Constants.ItemEnum.E_ITEM_TYPE.Useable: return 14;
                    case Constants.ItemEnum.E_ITEM_TYPE.VIP: return 15;
                    case Constants.ItemEnum.E_ITEM_TYPE.Enhance: return 16;
                    case Constants.ItemEnum.E_ITEM_TYPE.Helmet: return 17;
                    case Constants.ItemEnum.E_ITEM_TYPE.Backpack: return 18;
                    // The enum member keeps its spelling here, and renaming it means changing this
                    // case too.
                    case Constants.ItemEnum.E_ITEM_TYPE.CoustumeWeapon: return 19;
                    case Constants.ItemEnum.E_ITEM_TYPE.CostumeArmor: return 20;
                    default: return int.MaxValue;
                }
            }
        }

        public Constants.ItemEnum.E_ITEM_GRADE E_Grade
        {
            get { return e_grade; }
            set { e_grade = value; }
        }

        /// <summary>
        /// Grades rank from Common as 0 up to SuperLegend as 6; any unlisted grade gets
        /// int.MaxValue and sorts last in ascending order.
        /// </summary>
        public int SortGradeNumber
        {
            get
            {
                switch (e_grade)
                {
                    case Constants.ItemEnum.E_ITEM_GRADE.Common: return 0;
                    case Constants.ItemEnum.E_ITEM_GRADE.Paid: return 1;
                    case Constants.ItemEnum.E_ITEM_GRADE.Rare: return 2;
                    case Constants.ItemEnum.E_ITEM_GRADE.Special: return 3;
                    case Constants.ItemEnum.E_ITEM_GRADE.Unique: return 4;
                    case Constants.ItemEnum.E_ITEM_GRADE.Legend: return 5;
                    case Constants.ItemEnum.E_ITEM_GRADE.SuperLegend: return 6;
                    default:
                        return int.MaxValue;
                }
            }
        }

        public Constants.ItemEnum.E_ITEM_PRICE_TYPE E_ItemPriceType
        {
            get { return e_ItemPriceType; }
            set { e_ItemPriceType = value; }
        }

        /// <summary>
        /// The text is fetched on every read, so a language change shows up without any copy of the
        /// item being updated.
        /// </summary>
        public string Name
        {
            get { return LanguageUtil.ToText(NameID); }
        }

        /// <summary>
        /// Only the ids are stored, and SetThis copies them.
        /// </summary>
        public int NameID { get; set; }

        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public int DescriptionID { get; set; }

        public string Description
        {
            get { return LanguageUtil.ToText(DescriptionID); }
        }

        public Constants.ItemEnum.E_ITEM_CLASS E_Class
        {
            get { return e_class; }
            set { e_class = value; }
        }

        public int NeedLevel 
        {
            get { return needLevel; }
            set { needLevel = value; }
        }

        public int SellCost 
        {
            get { return sellCost; }
            set { sellCost = value; }
        }

        public int GoldBuyCost
        {
            get { return goldBuyCost; }
            set { goldBuyCost = value; }
        }

        public int CashBuyCost
        {
            get { return cashBuyCost; }
            set { cashBuyCost = value; }
        }

        public int CashDCBuyCost
        {
            get { return cashDCBuyCost; }
            set { cashDCBuyCost = value; }
        }

        public int HonorBuyCost
        {
            get { return honorBuyCost; }
            set { honorBuyCost = value; }
        }

        public int BuddyBuyCost
        {
            get { return buddyBuyCost; }
            set { buddyBuyCost = value; }
        }

        public bool NFS
        {
            get { return nfs; }
            set { nfs = value; }
        }

        public bool ItemSave
        {
            get { return itemSave; }
            set { itemSave = value; }
        }

        public bool PlusPossible
        {
            get { return plusPossible; }
            set { plusPossible = value; }
        }

        public bool PlusImport
        {
            get { return plusImport; }
            set { plusImport = value; }
        }

        public bool IsItemOverlap
        {
            get { return isItemOverlap; }
            set { isItemOverlap = value; }
        }

        /// <summary>
        /// Enhance is a separate plain int and is not the encrypted PlusValue that EquipItem adds
        /// to its stats.
        /// </summary>
        public int Enhance
        {
            get { return enhance; }
            set { enhance = value; }
        }

        public int IsWeaponShop
        {
            get { return isWeaponShop; }
            set { isWeaponShop = value; }
        }

        public int IsArmorShop
        {
            get { return isArmorShop; }
            set { isArmorShop = value; }
        }

        public int IsCostumeShop
        {
            get { return isCostumeShop; }
            set { isCostumeShop = value; }
        }

        public int IsAccessoryShop
        {
            get { return isAccessoryShop; }
            set { isAccessoryShop = value; }
        }

        public int IsUsableShop
        {
            get { return isUsableShop; }
            set { isUsableShop = value; }
        }

        public int IsBuddyShop
        {
            get { return isBuddyShop; }
            set { isBuddyShop = value; }
        }

        public int IsCashShop
        {
            get { return isCashShop; }
            set { isCashShop = value; }
        }

        public int IsPetShop
        {
            get { return isPetShop; }
            set { isPetShop = value; }
        }

        public int IsHonorShop
        {
            get { return isHonorShop; }
            set { isHonorShop = value; }
        }


        /// <summary>
        /// Copies every field declared in this class from the source through the public setters.
        /// The source must not be null, and subclass fields are left for the caller to copy.
        /// </summary>
        protected void SetThis(Item item)
        {
            Num = item.Num;
            Icon = item.Icon;
            E_Type = item.E_Type;
            E_Grade = item.E_Grade;
            E_ItemPriceType = item.E_ItemPriceType;
            NameID = item.NameID;
            Icon = item.Icon;
            DescriptionID = item.DescriptionID;
            E_Class = item.E_Class;
            NeedLevel = item.NeedLevel;
            GoldBuyCost = item.GoldBuyCost;
            SellCost = item.SellCost;
            CashBuyCost = item.CashBuyCost;
            BuddyBuyCost = item.BuddyBuyCost;
            NFS = item.NFS;
            ItemSave = item.ItemSave;
            PlusPossible = item.PlusPossible;
            PlusImport = item.PlusImport;
            IsItemOverlap = item.IsItemOverlap;
            Enhance = item.Enhance;
            CashDCBuyCost = item.CashDCBuyCost;
            HonorBuyCost = item.HonorBuyCost;
            IsWeaponShop = item.IsWeaponShop;
            IsArmorShop = item.IsArmorShop;
            IsCostumeShop = item.IsCostumeShop;
            IsAccessoryShop = item.IsAccessoryShop;
            IsUsableShop = item.IsUsableShop;
            IsBuddyShop = item.IsBuddyShop;
            IsCashShop = item.IsCashShop;
            IsPetShop = item.IsPetShop;
            IsHonorShop = item.IsHonorShop;
        }
	}
}

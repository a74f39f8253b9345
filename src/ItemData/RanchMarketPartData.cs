namespace ItemData
{
	/// <summary>
	/// Raw pet record as read from data; PetItem(PetItemDataHelper) copies its fields into a
	/// PetItem.
	/// </summary>
	public class PetItemDataHelper
	{
		public short PetID;		// 펫 아이템 ID
		public int NameID;		// 펫 이름
		public string Icon;		// 리소스
		public byte PetGrade;	// 펫 아이템 등급
		public byte PetType;	// 펫 종류

		public int cash_buy_cost;	// 캐쉬 구매 가격
		public int sale_cost;		// 판매가격

		public string IconThumbnail;
		public int descriptionID;

		public byte shop_tab;		//pet shop tab
		public byte random_include;		//pet shop random view
	}

	/// <summary>
	/// 펫 아이템 정보 레코드 클래스
	/// </summary>
	public class PetItem : Item
	{
		/// <summary>
		/// Defaults shared by every pet item. The other constructors chain here first, so record
		/// values set after this call override these defaults.
		/// </summary>
		public PetItem()
		{
			this.E_Class = Constants.ItemEnum.E_ITEM_CLASS.Common;
			this.ItemSave = false;
			this.PlusPossible = true;
			this.IsItemOverlap = false;
			this.NeedLevel = 1;
		}

		/// <summary>
		/// SetThis copies the base item fields. PetType and IconThumbnail have private setters, so
		/// they are copied here.
		/// </summary>
		public PetItem(PetItem item)
			: this()
		{
			this.SetThis(item);
			this.PetType = item.PetType;
			this.IconThumbnail = item.IconThumbnail;
		}

		public PetItem(PetItemDataHelper helper)
			: this()
		{
			this.Num = helper.PetID;
			this.NameID = helper.NameID;
			this.Icon = helper.Icon;
			// Grade is cast straight to the enum, while the type goes through a key lookup. An
			// unknown type key leaves PetType without a valid entry, which GetTextPetType handles.
			this.E_Grade = Constants.ToEnum<Constants.ItemEnum.E_ITEM_GRADE>(helper.PetGrade);
			this.PetType = Constants.PetTypeEnum.PetType.GetByKey(helper.PetType);
			this.IconThumbnail = helper.IconThumbnail;
			// Pets are always priced in cash; the record carries no price type.
			this.E_ItemPriceType = Constants.ItemEnum.E_ITEM_PRICE_TYPE.Cash;

			this.CashBuyCost = helper.cash_buy_cost;
			this.SellCost = helper.sale_cost;
			this.DescriptionID = helper.descriptionID;
			this.IsPetShop = helper.shop_tab;
		}

		/// <summary>
		/// 펫 타입
		/// </summary>
		public Constants.PetTypeEnum.PetType PetType { get; private set; }

		/// <summary>
		/// 썸네일 아이콘
		/// </summary>
		public string IconThumbnail { get; private set; }

		/// <summary>
		/// 펫 타입 텍스트 얻기
		/// </summary>
		public string GetTextPetType()
		{
			// An unknown type key can leave PetType null, so "Null" is shown instead of the lookup
			// throwing.
			if (this.PetType == null) return "Null";
			return Constants.Localize.GetText(this.PetType.Value);
		}

		public override E_EntityType GetMyType()
		{
			return E_EntityType.PetItem;
		}
	}
}

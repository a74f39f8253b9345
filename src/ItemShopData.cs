using DataReadHelper;
using System;
using UnityEngine;

/// <summary>
/// 상점 아이템 리스트 정보
/// </summary>
public class ItemShopData
{
	/// <summary>
	/// Read-only shop entry built once from its data row.
	/// </summary>
	public readonly int ShopIndex;
	private readonly int name_id;
	private readonly int description_id;
	public readonly string Icon;
	private readonly int gift;
	public readonly int BonusGift;
	public readonly E_CostType CostType;
	public readonly int Cost;
	public readonly int DivisionDia;
	public readonly short DivisionDays;
	private readonly float usd;

	public readonly string ProductID;
	public readonly string adbrix_first_time_param;

	public ItemShopData(ItemShopDataHelper helper)
	{
		this.ShopIndex = helper.shop_index;
		this.name_id = helper.name_id;
		this.description_id = helper.description_id;
		this.Icon = helper.icon;

		// 구글 판매가격 매칭용 Product ID
		this.ProductID = helper.google_product_id;

		// 골드/캐쉬/다이아로 선물 제공되는 경우
		this.gift = helper.gift;

		// 추가 보너스로 선물되는 캐쉬
		this.BonusGift = helper.bounus_gift;

		// 지불 비용 타입
		this.CostType = (E_CostType)helper.cost_type;

		// 비용
		this.Cost = helper.cost;

		// 다이아로 구매할 경우 나누어서 지불할 할부 금액
		this.DivisionDia = helper.division_dia;

		// 다이아로 구매할 경우 나누어 지불할 할부 기간
		this.DivisionDays = helper.division_days;

		// 달러 비용일 경우
		this.usd = helper.usd;
		
		//ADBrix first time purchasing event parameter
		this.adbrix_first_time_param = helper.adbrix_first_time_param;
	}

	/// <summary>
	/// 레벨을 제외한 이름
	/// </summary>
	public string Name
	{
		get
		{
			return LanguageUtil.ToText(name_id);
		}
	}

	/// <summary>
	/// 설명
	/// </summary>
	public string Description
	{
		get
		{
			return LanguageUtil.ToText(description_id);
		}
	}

	/// <summary>
	/// 캐쉬 전체 지급 개수
	/// </summary>
	public int TotalGift
	{
		get
		{
			// Base gift plus bonus: a gift of 100 with a bonus of 20 gives 120.
			return this.gift + this.BonusGift;
		}
	}

	public String CostName
	{
		get {
			// USD shows the raw float. Other types use thousands separators, e.g. 12500 becomes
			// "12,500". With "#,###", a cost of 0 prints as an empty string.
			if(CostType == E_CostType.USD){
				return usd.ToString();
			} 
			else {
				return Cost.ToString("#,###");
			}
		}
	}
}

using UnityEngine;
using System;

/// <summary>
/// Basis 테이블의 Var1 컬럼에 대한 Key 셋
/// </summary>
public class BasisType : EnhancedEnum.EnumBaseType<BasisType>
{
	#region 스태틱 생성자
	/// <summary> 케릭터 슬롯 다이아</summary>
	public static readonly BasisType CHARACTER_SLOT_DIA = new BasisType(1, "케릭터 슬롯 다이아", DataUnit.INTEGER);
	/// <summary> 출석 체크 추가 보상</summary>
	public static readonly BasisType LOGIN_CHECK_ADDITORY_DIA = new BasisType(2, "출석 체크 추가 보상", DataUnit.INTEGER);
	/// <summary> 스킬 포인트 초기화 가격</summary>
	public static readonly BasisType COST_OF_RESET_SKILL_POINT = new BasisType(3, "스킬 포인트 초기화 가격", DataUnit.INTEGER);
	/// <summary> 의뢰 게시판 일일 퀘스트 초기화 가격</summary>
	public static readonly BasisType COST_OF_RESET_DAILY_QUEST_LIST = new BasisType(4, "의뢰 게시판 일일 퀘스트 초기화 가격", DataUnit.INTEGER);
	/// <summary> 전체 코스튬 옵션 변경 다이아 가격</summary>
	public static readonly BasisType COST_OF_ALL_CHANGE_COSTUME_STATUS_DIA = new BasisType(5, "전체 코스튬 옵션 변경 다이아 가격", DataUnit.INTEGER);
	/// <summary> 부분 코스튬 옵션 변경 다이아 가격</summary>
	public static readonly BasisType COST_OF_PART_CHANGE_COSTUME_STATUS_DIA = new BasisType(6, "부분 코스튬 옵션 변경 다이아 가격", DataUnit.INTEGER);
	/// <summary> 친구 부활 골드 가격</summary>
	public static readonly BasisType COST_OF_FRIEND_REVIVE_GOLD = new BasisType(7, "친구 부활 골드 가격", DataUnit.INTEGER);
	/// <summary> 펫 스킬 변경 다이아 가격</summary>
	public static readonly BasisType COST_OF_PET_SKILL_CHANG_DIA = new BasisType(8, " 펫 스킬 변경 다이아 가격", DataUnit.INTEGER);
	/// <summary> 펫 육성 다이아 가격</summary>
	public static readonly BasisType COST_OF_PET_GROWTH_DIA = new BasisType(9, "펫 육성 다이아 가격", DataUnit.INTEGER);
	/// <summary> 길드 창단 골드 금액</summary>
	public static readonly BasisType COST_OF_GUILD_CREATE_GOLD = new BasisType(10, "길드 창단 골드 금액", DataUnit.INTEGER);
	/// <summary> 리그전을 하기 위해 필요한 행동력</summary>
	public static readonly BasisType NEED_AP_OF_LEAGUE_BATTLE = new BasisType(11, " 리그전을 하기 위해 필요한 행동력", DataUnit.INTEGER);
	/// <summary> PVP HP 비율</summary>
	public static readonly BasisType PVP_HP_RATE = new BasisType(12, "PVP HP 비율", DataUnit.INTEGER);

	/// <summary> 눈내리는마을 </summary>
	public static readonly BasisType IS_TOWN_SNOW = new BasisType(13, "눈내리는마을", DataUnit.BOOLEAN);
	#endregion

	/// <summary> 데이터 유닛</summary>
	public readonly DataUnit Data_Unit;

	/// <summary>
	/// Key is the Var1 value in the Basis table. dataUnit decides which getter gives a meaningful
	/// value.
	/// </summary>
	public BasisType(int key, string value, DataUnit dataUnit) : base(key, value)
	{
		Data_Unit = dataUnit;
	}


	#region static 값반환
	/// <summary> 키값으로 반환 </summary>
	public static BasisType GetByKey(int key)
	{
		return GetBaseByKey(key);
	}
	#endregion

	#region 값반환
	/// <summary> 테이블에 저장된 Bool 값을 반환 </summary>
	public bool GetBool()
	{
		// If the table manager does not exist yet, each getter returns its type's default instead
		// of throwing.
		if (BasisDataManager.Instance == null) return false;
		return BasisDataManager.Instance.GetBool(this);
	}

	/// <summary> 테이블에 저장된 Int 값을 반환 </summary>
	public int GetInt()
	{
		if (BasisDataManager.Instance == null) return 0;
		return BasisDataManager.Instance.GetInt(this);
	}

	/// <summary> 테이블에 저장된 String 값을 반환 </summary>
	public string GetString()
	{
		if (BasisDataManager.Instance == null) return string.Empty;
		return BasisDataManager.Instance.GetString(this);
	}

	/// <summary> 테이블에 저장된 퍼센트 또는 퍼밀에 대한 Float 값을 반환 </summary>
	public float GetFloat()
	{
		// Only PERCENT and PERMILLE entries convert. Every INTEGER or BOOLEAN entry returns 0 here
		// and should be read with GetInt or GetBool.
		if (Data_Unit != DataUnit.PERCENT && Data_Unit != DataUnit.PERMILLE)
			return 0f;

		int i = GetInt();

		// A stored 250 gives 2.5f as PERCENT and 0.25f as PERMILLE.
		if (Data_Unit == DataUnit.PERCENT)
			return i * 0.01f;
		else
			return i * 0.001f;
	}
	#endregion
}

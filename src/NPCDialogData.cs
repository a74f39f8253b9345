using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One shop NPC line and the purchase conditions it is shown for.
/// </summary>
public class NPCDialogData
{
    /// <summary>
    /// 다이얼로그가 실행될 상점 type
    /// </summary>
    public ShopName shopName;
	public Constants.Localize.E_LocalizeKey dialogKey;
	/// <summary>
	/// Read from the localization table on every access, so it follows the current language.
	/// </summary>
	public string dialog	{	get { return LanguageUtil.ToText( dialogKey );} }

    /// <summary>
    /// 구입가능 장비 type
    /// 구입가능 장비 type이 NONE이면 상점에서 실행되는 다이얼로그 이다.
    /// </summary>
    public List<Constants.ItemEnum.E_ITEM_TYPE> itemType;

    /// <summary>
    /// 구입가능 장비 Grade
    /// </summary>
    public List<Constants.ItemEnum.E_ITEM_GRADE> itemGrade;

    /// <summary>
    /// 구매 비용
    /// </summary>
    public int buyCost;

    /// <summary>
    /// 다이얼로그가 출력되는 타이밍
    /// </summary>
    public PrintTiming printTiming;

    /// <summary>
    /// 다이얼로그가 실행될 상점 type
    /// </summary>
    public enum ShopName
    {
        WeaponShop = 0,
        ArmorShop,
        UsableShop,
        AccessoryShop,
        CashShop,
        FriendShop,
        Dungeon,
        PetShop,
    }

    /// <summary>
    /// 다이얼로그가 실행될 타이밍
    /// 전체출력 : 구매 무시, 취소가 발생해도 출력된다.
    /// 구매시   : 구매시만 출력된다.
    /// 취소시   : 구매취소시만 출력된다.
    /// </summary>
    public enum PrintTiming
    {
        Everything = 0,
        Buy,
        Cancle,
    }

    /// <summary>
    /// Describes a single purchase event used to pick a dialog line; every field defaults to NONE,
    /// 0 or Everything.
    /// </summary>
    public class PrintCondition
    {
        public Constants.ItemEnum.E_ITEM_TYPE itemType;
        public Constants.ItemEnum.E_ITEM_GRADE itemGrade;
        public int buyCost;
        public PrintTiming printTiming;

        public PrintCondition(   Constants.ItemEnum.E_ITEM_TYPE type = Constants.ItemEnum.E_ITEM_TYPE.NONE
                               , Constants.ItemEnum.E_ITEM_GRADE grade = Constants.ItemEnum.E_ITEM_GRADE.NONE
                               , int cost = 0
                               , PrintTiming timing = PrintTiming.Everything)
        {
            itemType = type;
            itemGrade = grade;
            buyCost = cost;
            printTiming = timing;
        }
    }
}

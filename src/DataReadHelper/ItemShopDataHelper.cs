using Sfs2X.Entities.Data;

namespace DataReadHelper
{
/// <summary>
/// Raw shop row. ItemShopData does not read name, gift_type, item_count or apple_product_id.
/// </summary>
public class ItemShopDataHelper
{
	public int shop_index;           //상점 리스트 인덱스	

	public string name;				//strLoc.id
	public int name_id;               //아이템 이름 //999

	public int description_id;        //아이템 상세 설명 //998
	public string icon;                //아이콘 리소스명
	public byte gift_type;             //처음 가입자 지급 여부

	public int gift;                  //캐쉬 획득시 지급 개수 - custom
	public short item_count;           //아이템 묶음 개수
	public int bounus_gift;           //보너스 캐쉬 증정 개수 - custom

	public byte cost_type;             //지불 타입
	public int cost;                  //지불 가격 - custom
	public int division_dia;          //할부시 매달 나누어져 지불해야하는 다이아 개수 - custom
	public short division_days;        //할부 기간 - custom

	/// <summary>
	/// Displayed only when cost_type casts to E_CostType.USD.
	/// </summary>
	public float usd;					// USD price - custom

	public string apple_product_id;
	public string google_product_id;
	public string adbrix_first_time_param;
}
}

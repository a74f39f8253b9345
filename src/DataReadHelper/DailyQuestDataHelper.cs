namespace DataReadHelper
{
	public class DailyQuestDataHelper{
	   public short dquest_id;//,INT,0,
	   public int name_id;//,INT,0,
	   public int description_id;//,INT,0,
	   /// <summary>
	   /// Holds the string ID used to display the completion condition. A separate ID exists
	   /// because the text differs when the condition has a variable and when it does not.
	   /// </summary>
	   public int comp_text_id;//,INT,0, 완료 조건을 표시해 주는 string ID. 완료 조건에 변수가 있는 경우와 없는 경우 문자열이 다르기 때문에 추가 했습니다.
	   public byte comp_category;//,TINYINT,0,
	   public string comp_value;//,VARCHAR50,0,

	   public int exppoint;//,INT,0,
	   public int money;//,INT,0,
	   public byte gift_type1;//,TINYINT,0, 1:item_id(CSV_TBL_Item:item_tid), Gold, Gem, ExpPoint, VIP. F_CAT_GAMEITEM, F_CAT_GOLD, F_CAT_GEM, F_CAT_EXPPOINT
	   /// <summary>
	   /// Read according to gift_type1: an item code or the shown value. It is kept as a string for
	   /// that reason.
	   /// </summary>
	   public string gift1;//,INT,0, 각 e_gift_type에 따라 아이템 코드, 보이는값
	   /// <summary>
	   /// Item count paired with gift1.
	   /// </summary>
	   public short item_count1;//,SMALLINT (CSV_TBL_Item:item_count), 개수.
	
	   public byte gift_type2;//,TINYINT (e_gift_type), 1:item_id(CSV_TBL_Item:item_tid), Gold, Gem, ExpPoint, VIP. F_CAT_GAMEITEM, F_CAT_GOLD, F_CAT_GEM, F_CAT_EXPPOINT
	   public string gift2;//,INT,0, 각 e_gift_type에 따라 아이템 코드, 보이는값
	   public short item_count2;//,SMALLINT (CSV_TBL_Item:item_count), 개수.   
   public string icon;
		
	}

}

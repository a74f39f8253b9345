/*
 * Holds one quest's definition for game code, plus a separate raw record type for quest rows.
 * QuestData works out its category from QuestNumber. It looks up its display strings through
 * LanguageUtil.ToText each time a text property is read, and it can be duplicated through its copy
 * constructor. QuestDataHelper is only a set of public fields that use narrower byte and short
 * types.
 */
using System;
using System.Collections.Generic;
using DataReadHelper;

[Serializable]
public class QuestData
{
	public int QuestCode;
	
	public int ChapterNumber;
	
	public int StageNumber;

	// QuestNumber가 -1이면 Daily Quest
	// QuestNumber가 0이면 Main Quest
	// 이외는 Mission Quest
	public int QuestNumber = -1;
	
	/// <summary>
	/// The check tests 0 before -1, and every other value, such as 3 or -2, falls to Mission. A
	/// newly constructed QuestData reports Daily because QuestNumber starts at -1.
	/// </summary>
	public QUEST_TYPE QuestType
	{
		get
		{
			if( QuestNumber == 0 )
				return QUEST_TYPE.Main;
			else if( QuestNumber == -1 )
				return QUEST_TYPE.Daily;
			else
				return QUEST_TYPE.Mission;
			
		}
	}

	public int QuestSystem;
	public Constants.QuestEnum.E_CompletionCategory QuestCompletionCategory;
	public List<string> QuestCompletionValueList;
	
	public int QuestCompletionValue1;
	public int QuestCompletionValue2;

	public int RewardExp;
	public int RewardGold;
	public Constants.QuestEnum.E_GiftType GiftType1;
	public Constants.QuestEnum.E_GiftType GiftType2;

	public string RewardItem1;
	public string RewardItem2;
	public int RewardItem1Size;
	public int RewardItem2Size;

	public int QuestRecommendLevel;
	public int QuestLimitLevel;
	
	public string QuestIcon;
	
	public int QuestNameID { get; set; }
	
	public int QuestDescriptionID { get; set; }
	
	public int QuestOptionTextID { get; set; }
	
	public int QuestInfoID { get; set; }
	
	public int NeedActionPoint;
	public int NeedVIPActionPoint;

	/// <summary>
	/// Each of the four text properties looks up its string again from the stored ID on every read,
	/// so nothing is cached and setting a new ID changes the text with no further step.
	/// </summary>
	public string QuestName
	{
		get
		{
			return LanguageUtil.ToText( QuestNameID );
		}
	}
	public string QuestDescription
	{
		get
		{
			return LanguageUtil.ToText( QuestDescriptionID );
		}
	}
	public string QuestInfo
	{
		get
		{
			return LanguageUtil.ToText( QuestInfoID );
		}
	}
	public string QuestOptionText
	{
		get
		{
			return LanguageUtil.ToText( QuestOptionTextID );
		}
	}
	
	public QuestData()
	{
	}
	
	/// <summary>
	/// Copies every field of data, which must not be null. Strings are shared since they cannot
	/// change, while QuestCompletionValueList gets its own new list, so later edits to one copy do
	/// not reach the other.
	/// </summary>
	public QuestData( QuestData data )
	{
		QuestCode = data.QuestCode;
		ChapterNumber = data.ChapterNumber;
		StageNumber = data.StageNumber;
		
		QuestNumber = data.QuestNumber;
		
		QuestNameID = data.QuestNameID;
		QuestDescriptionID = data.QuestDescriptionID;
		QuestInfoID = data.QuestInfoID;
		QuestOptionTextID = data.QuestOptionTextID;
		QuestSystem = data.QuestSystem;
		
		QuestCompletionCategory = data.QuestCompletionCategory;
		QuestCompletionValue1 = data.QuestCompletionValue1;
		QuestCompletionValue2 = data.QuestCompletionValue2;
		
		// A null list in the source leaves this copy's list null rather than empty.
		if( data.QuestCompletionValueList != null )
			QuestCompletionValueList = new List<string>(data.QuestCompletionValueList);

		RewardExp = data.RewardExp;
		RewardGold = data.RewardGold;
		GiftType1 = data.GiftType1;
		GiftType2 = data.GiftType2;
	
		RewardItem1 = data.RewardItem1;
		RewardItem2 = data.RewardItem2;
		RewardItem1Size = data.RewardItem1Size;
		RewardItem2Size = data.RewardItem2Size;
	
		QuestRecommendLevel = data.QuestRecommendLevel;
		QuestLimitLevel = data.QuestLimitLevel;
	
		QuestIcon = data.QuestIcon;
		
		NeedActionPoint = data.NeedActionPoint;
		NeedVIPActionPoint = data.NeedVIPActionPoint;
	}
}

namespace DataReadHelper
{
	/// <summary>
	/// Field-for-field record using byte and short widths; byte fields such as chapt_no,
	/// limit_level and need_action_point can hold at most 255.
	/// </summary>
	public class QuestDataHelper
	{
		public short quest_id;
		
		public byte chapt_no;
		
		public byte stage_no;
		
		public byte squest_no;
		
		public byte limit_level;
		
		public byte need_action_point;
		
		public byte vip_action_point;
		
		public short pre_quest_id;
		
		public int name_id;
		
		public int description_id;
		
		public int info_id;
		
		public int q_option_id;
	
		public byte q_mode;
		
		public short system;
		
		public byte comp_category;
		
		public string comp_value;
		
		public int exppoint;
		
		public int money;
		
		public byte gift_type1;
		
		public string gift1;
		
		public short item_count1;
		
		public byte gift_type2;
		
		public string gift2;
		
		public short item_count2;
		
		public byte recommend_level;
		
		public string icon;
		
		public short stage_max_monster;
		
		public float drop_item;
		
		public short drop_gold_min;
		
		public short drop_gold_max;
	}
}

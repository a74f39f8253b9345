using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using SaveDataNamespace;

/// <summary>
/// The quest tables: the stage quests ("QuestData": each stage's main quest, QuestNumber 0, and
/// its mission quests 1 to 5) and the daily quests ("DailyQuestData", QuestNumber -1), read when
/// NetworkManager raises LoadingEvent. A stage quest's code is chapter * 1000 + stage * 10 +
/// quest number, as the code packs it elsewhere.
/// Sits on the managers prefab with the other table loaders.
/// </summary>
public class QuestDataManager : Singleton<QuestDataManager>
{
	private Dictionary<int, QuestData> questDic = new Dictionary<int, QuestData>();

	private void Awake()
	{
		NetworkManager.LoadingEvent += readQuestData;
	}

	private void OnDestroy()
	{
		NetworkManager.LoadingEvent -= readQuestData;
	}

	private void readQuestData(string iv, ref StringBuilder sb)
	{
		Dictionary<int, QuestData> dic = new Dictionary<int, QuestData>();

		foreach (DataReadHelper.QuestDataHelper row in DataTableReader.Read<DataReadHelper.QuestDataHelper>(iv, Constants.Resource.E_DataType.QuestData, ref sb))
		{
			QuestData data = new QuestData();
			data.QuestCode = row.quest_id;
			data.ChapterNumber = row.chapt_no;
			data.StageNumber = row.stage_no;
			data.QuestNumber = row.squest_no;
			data.QuestNameID = row.name_id;
			data.QuestDescriptionID = row.description_id;
			data.QuestInfoID = row.info_id;
			data.QuestOptionTextID = row.q_option_id;
			data.QuestSystem = row.system;
			setConditionAndRewards(data, row.comp_category, row.comp_value, row.exppoint, row.money,
				row.gift_type1, row.gift1, row.item_count1, row.gift_type2, row.gift2, row.item_count2);
			data.QuestRecommendLevel = row.recommend_level;
			data.QuestLimitLevel = row.limit_level;
			data.QuestIcon = row.icon;
			data.NeedActionPoint = row.need_action_point;
			data.NeedVIPActionPoint = row.vip_action_point;

			// On a repeated code the first row stays.
			if (!dic.ContainsKey(data.QuestCode))
				dic.Add(data.QuestCode, data);
		}

		foreach (DataReadHelper.DailyQuestDataHelper row in DataTableReader.Read<DataReadHelper.DailyQuestDataHelper>(iv, Constants.Resource.E_DataType.DailyQuestData, ref sb))
		{
			QuestData data = new QuestData();
			data.QuestCode = row.dquest_id;
			data.QuestNumber = -1;
			data.QuestNameID = row.name_id;
			data.QuestDescriptionID = row.description_id;
			// The condition text of a daily quest.
			data.QuestOptionTextID = row.comp_text_id;
			setConditionAndRewards(data, row.comp_category, row.comp_value, row.exppoint, row.money,
				row.gift_type1, row.gift1, row.item_count1, row.gift_type2, row.gift2, row.item_count2);
			data.QuestIcon = row.icon;

			if (!dic.ContainsKey(data.QuestCode))
				dic.Add(data.QuestCode, data);
		}

		questDic = dic;
	}

	/// <summary>
	/// What a stage quest's row and a daily quest's row both carry: the completion condition and the
	/// two rewards.
	/// </summary>
	private static void setConditionAndRewards(QuestData data, byte compCategory, string compValue, int exp, int gold,
		byte giftType1, string gift1, short count1, byte giftType2, string gift2, short count2)
	{
		data.QuestCompletionCategory = (Constants.QuestEnum.E_CompletionCategory)compCategory;
		setCompletionValue(data, compValue);
		data.RewardExp = exp;
		data.RewardGold = gold;
		data.GiftType1 = (Constants.QuestEnum.E_GiftType)giftType1;
		data.RewardItem1 = gift1;
		data.RewardItem1Size = count1;
		data.GiftType2 = (Constants.QuestEnum.E_GiftType)giftType2;
		data.RewardItem2 = gift2;
		data.RewardItem2Size = count2;
	}

	/// <summary>
	/// comp_value is a comma list: the first number is QuestCompletionValue1 (the count or the
	/// percent to reach), the second QuestCompletionValue2 (a monster kind, an item code), and
	/// every word goes lower-cased into QuestCompletionValueList (monster, NPC or scene names, "hp",
	/// "mp" ...). For example "10,3,goblin" gives 10, 3 and [goblin].
	/// </summary>
	private static void setCompletionValue(QuestData data, string compValue)
	{
		data.QuestCompletionValueList = new List<string>();
		if (string.IsNullOrEmpty(compValue))
			return;

		int numberCount = 0;
		string[] parts = compValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i].Trim();
			int number;
			if (numberCount < 2 && int.TryParse(part, out number))
			{
				if (numberCount == 0)
					data.QuestCompletionValue1 = number;
				else
					data.QuestCompletionValue2 = number;
				numberCount++;
			}
			else if (part.Length > 0)
			{
				data.QuestCompletionValueList.Add(part.ToLower());
			}
		}
	}

	/// <summary>
	/// A copy of the quest, or null for an unknown code.
	/// </summary>
	public QuestData GetQuest(int questCode)
	{
		QuestData data;
		return questDic.TryGetValue(questCode, out data) ? new QuestData(data) : null;
	}

	/// <summary>
	/// The stage quest of the chapter and stage with that quest number (0: the main quest).
	/// </summary>
	public QuestData GetQuest(int chapter, int stage, int questNumber)
	{
		return GetQuest(GetQuestCode(chapter, stage, questNumber));
	}

	/// <summary>
	/// The code of the stage quest: the table's row for the chapter, stage and quest number, or
	/// chapter * 1000 + stage * 10 + quest number when the table has none.
	/// </summary>
	public int GetQuestCode(int chapter, int stage, int questNumber)
	{
		int code = chapter * 1000 + stage * 10 + questNumber;
		QuestData data;
		if (questDic.TryGetValue(code, out data) && data.ChapterNumber == chapter && data.StageNumber == stage && data.QuestNumber == questNumber)
			return code;

		foreach (QuestData row in questDic.Values)
		{
			if (row.QuestNumber == questNumber && row.ChapterNumber == chapter && row.StageNumber == stage)
				return row.QuestCode;
		}
		return code;
	}

	/// <summary>
	/// Whether the chosen character has cleared the quest: a main quest when its stage is cleared,
	/// a mission quest when the stage's quest record reaches it. Daily quests never count here.
	/// </summary>
	public bool IsClearQuest(int questCode)
	{
		QuestData data;
		if (!questDic.TryGetValue(questCode, out data))
		{
			// A code outside the table is read as it is packed.
			data = new QuestData();
			data.ChapterNumber = questCode / 1000;
			data.StageNumber = (questCode % 1000) / 10;
			data.QuestNumber = questCode % 10;
		}

		if (data.QuestNumber < 0)
			return false;

		if (data.QuestNumber == 0)
			return StageDataManager.Instance.StageClearCheck(data.ChapterNumber, data.StageNumber);

		PlayerData player = SaveDataManager.Instance == null ? null : SaveDataManager.Instance.m_PlayerData;
		QuestNumberData record;
		if (player == null || !player.m_UserQuestData.QuestCompleteDic.TryGetValue(new ChapterData(data.ChapterNumber, data.StageNumber), out record))
			return false;

		return record.IsClear(data.QuestNumber);
	}
}

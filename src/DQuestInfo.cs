using System.Collections.Generic;

/// <summary>
/// The scenario progress at one stage (quest end, character join and mission map replies):
/// chapter and stage, the quest number reached and the quest number whose reward waits, and
/// main_quest_end 1 when the stage's main quest is done. Public fields are the wire order.
/// </summary>
public class DQuestInfo
{
	public byte chapt;
	public byte stage;
	public short squest;
	public short r_squest;
	public byte main_quest_end;

	public DQuestInfo() {}

	/// <summary>
	/// Records the stage's quest numbers and the stage as cleared, once its main quest is done. A
	/// join or map reply passes isInit for the record that is also the starting position; it is
	/// recorded the same way.
	/// </summary>
	public void UpdateHelper(bool isInit = false)
	{
		SaveDataNamespace.PlayerData playerData = SaveDataManager.Instance.m_PlayerData;
		SaveDataNamespace.ChapterData key = new SaveDataNamespace.ChapterData(chapt, stage);
		Dictionary<SaveDataNamespace.ChapterData, QuestNumberData> questDic = playerData.m_UserQuestData.QuestCompleteDic;
		if (main_quest_end == 1)
		{
			// A stage is in the quest record once its main quest is done (QuestManager.IsCleardMainQuest).
			questDic[key] = new QuestNumberData(squest, r_squest);
			Dictionary<int, List<int>> clearDic = playerData.m_UserStageData.ClearStageDic;
			if (!clearDic.ContainsKey(chapt))
			{
				clearDic.Add(chapt, new List<int>());
			}
			if (!clearDic[chapt].Contains(stage))
			{
				clearDic[chapt].Add(stage);
			}
		}
	}
}

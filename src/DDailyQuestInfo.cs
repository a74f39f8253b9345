/*
 * Holds one daily quest's state; UpdateHelper records its completion count and reward item number
 * under the quest id.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DDailyQuestInfo
{
	public short dquest_id;
	public short comp_count;
	public byte quest_end;
	public byte item_num;
	
	public DDailyQuestInfo() {}
	
    public void UpdateHelper()
    {
	    SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.Add( dquest_id, comp_count );
	    SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic.Add( dquest_id, item_num );
    }
}

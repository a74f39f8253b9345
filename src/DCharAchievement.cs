/*
 * Applies one server achievement record to the player's saved achievement data. UpdateHelper first
 * looks up the id and does nothing when it is unknown. Then active 0 marks the achievement
 * complete, 1 stores the current progress count, and 2 stores the table's completion value as the
 * count. Any other active value changes nothing.
 */
using Sfs2X.Entities.Data;

public class DCharAchievement
{
	public int achieve_id;
    public short progress;
    public byte active;		// 업적 진행도(0 완료, 1 카운트, 2 만점)
    
	public DCharAchievement(){}
	
    public void UpdateHelper()
    {
        AchievementData data = AchievementDataManager.Instance.GetAchievement(achieve_id);
	    if( data != null )
	    {
		    switch(active)
		    {
		    case 0 :
                    // 업적 완료일 경우 기존 해결한 리스트에 추가
                    if (SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCompleteList.Contains(achieve_id) == false)
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCompleteList.Add(achieve_id);
                    }
			    break;
		    case 1 :
                    // 완료되지 않을 경우 카운트 업데이트
                    if (SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCountDic.ContainsKey(achieve_id))
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCountDic[achieve_id] = (int)progress;
                    }
                    else
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCountDic.Add(achieve_id, (int)progress);
                    }
			    break;
		    case 2 :
                    // 업적 만점일 경우 최고 카운트로 변경
                    if (SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCountDic.ContainsKey(achieve_id))
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCountDic[achieve_id] = data.CompleteValue;
                    }
                    else
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserAchievementData.AchievementCountDic.Add(achieve_id, data.CompleteValue);
                    }
			    break;
		    }
	    }
    }
}

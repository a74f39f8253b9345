/*
 * Copies a character's extra state from the server into the saved character data in one call to
 * UpdateHelper.
 */
using Sfs2X.Entities.Data;

using static Constants;

public class DCharExtInfo
{
	public int cid;
	public byte buddy_count;
	public int tutorial_finish;	// 유저에게 업데이트 시키자.
	public byte league_finish;
	public byte league_invite_count;
	public byte quest_step;
	public byte event_item_step;
    public byte free_skill_init_used;

	public DCharExtInfo() {}

    public void UpdateHelper()
    {
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.SendBuddyCount = buddy_count;
        // Byte flags become true only when they equal exactly 1.
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeagueFinished = (league_finish == 1);
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount = league_invite_count;
        // The raw int becomes the tutorial flag set, and then two flags are OR'd in, so those two
        // always read as finished whatever the server sent.
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.TutorialEnum = (TutorialEnum)tutorial_finish;

        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.TutorialEnum |= TutorialEnum.TutorialKakao;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.TutorialEnum |= TutorialEnum.TutorialLeague;

        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.EventServerStep = event_item_step;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep = quest_step;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsFreeSkillInitUsed = (free_skill_init_used == 1);
    }
}

/*
 * Holds a character's progress in one event dungeon: five mission clear flags and the quest data
 * used while playing it.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class DCharEventDungeon
{
	public int cid;
	public int event_seq;
	public byte free_join;
	public byte squest1_clear;
	public byte squest2_clear;
	public byte squest3_clear;
	public byte squest4_clear;
	public byte squest5_clear;
	public byte reward_squest_no;
	
	public DCharEventDungeon()
	{
		
	}
	
	public bool IsClearMission(int missionNum)
	{
		// Mission numbers 1 to 5 map to the matching flag, which counts as cleared only when it
		// equals 1; any other number returns false.
		switch(missionNum)
		{
			case 1:
			return squest1_clear == 1 ? true : false;
			case 2:
			return  squest2_clear == 1 ? true : false;
			case 3:
			return squest3_clear == 1 ? true : false;
			case 4:
			return squest4_clear == 1 ? true : false;
			case 5:
			return squest5_clear == 1 ? true : false;
		}

		return false;
	}
    // 이벤트 던전 인게임에서 사용된 퀘스트 데이터를 저장한다.
	public QuestData CurrentQuestData
    { 
        get; 
        set; 
    }
    public void ClearCurrentQuestData()
    {
        CurrentQuestData = null;
    }
}

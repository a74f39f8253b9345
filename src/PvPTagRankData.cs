/*
 * Holds PvP tag ranking data: the player's record and rank point, reward timing, pre-battle costs,
 * and the ranking list, which Sort orders in place.
 */
using System;
using System.Collections.Generic;

public class PvPTagRankData
{
	public long Rank;
	public double Score;

	public bool IsMyData;

	public int WinCount;
	public int LoseCount;
	public int DrawCount;
	public int ContiWinCount;

	public int RankPoint;

	public short ItemRand;
	public short ItemRandKey;

	public long EndGapTime; // 종료 날짜
	public long RewardGapTime; // 보상 날짜

	public int RankKind; // 1 : 공격 | 2 : 부활
	public short QuestID;

	public long StartRank;

	public List<DMultiRankingData> RankList;
	
	#region 전투 전 보상 소비량
	public int		CunsumeCash1;
	public int		CunsumeCash2;
	public int		CunsumeCash3;
	public int		CunsumeGold;
	
	public byte		RewardFloa;
	#endregion
	
	public PvPTagRankData ()
	{
		// The list starts empty, never null.
		RankList = new List<DMultiRankingData>();
	}

	public void Sort()
	{
		// Sorts ascending by each entry's r field, so the smallest r comes first.
		this.RankList.Sort((DMultiRankingData a, DMultiRankingData b) => a.r.CompareTo(b.r));
	}
}

using System;
using System.Collections.Generic;

namespace Multi.Object
{
    public class DungeonInfoData
    {
        public int Seq;

        // Dungeon 명
        public string DungeonName;

        // Dungeon 설명
        public string DungeonDesc;

        // 던젼 시작 시간
        public long StartTime;

        // 던젼 끝나는 시간
        public long EndTime;

        // Quest ID List
        public List<int> QuestIDList;

        // Ranking 점수 Seq 또는 옵션 Seq
        public int RankSeq;

        // 나의 Ranking
        public long MyRank;

        // 나의 점수
        public double MyRankPoint;

        #region Constructor
        /// <summary>
        /// A value of -1 in MyRank and MyRankPoint means no rank has been received yet.
        /// </summary>
        public DungeonInfoData()
        {
            QuestIDList = new List<int>();
            MyRank = -1;
            MyRankPoint = -1;
        }
        #endregion
    }
}

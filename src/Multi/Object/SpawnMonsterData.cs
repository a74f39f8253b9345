namespace Multi.Object
{
    /// <summary>
    /// Spawn Monster Data
    /// </summary>
    public class SpawnMonsterData
    {
        /// <summary>
        /// CID that the spawned monsters aggro on.
        /// </summary>
        public int aggroCID;    // Aggor 할 Cid
        public byte size;   //몬스터 수

        public short[] monsterIndexs = null;
    }

    /// <summary>
    /// Spawn Monster Data
    /// </summary>
    public class SpawnMonsterWaveData
    {
        /// <summary>
        /// Wave payload; spawnMonsterDatas holds one entry per group.
        /// </summary>
        public byte protocol;

        public byte count;  //몬스터 wave count (only use server-side)

        public SpawnMonsterData[] spawnMonsterDatas = null;
    }
}

using UnityEngine;

namespace WorldBossReward {
    /// <summary>
    /// 레이드 레벨에 따른 보상 타입
    /// </summary>
    public enum E_WorldBossReewardType {
        Enter,           //최소 보상 
        Percent,         //퍼센트 보상 
        Rank,            //순위 보상
    }
}

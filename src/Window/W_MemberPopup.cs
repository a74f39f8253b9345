using UnityEngine;

namespace Window {
    /// <summary>
    /// Each value picks which view a member popup shows. None sits last, so it takes the highest
    /// ordinal and adding a view before it keeps the others numbered as they are.
    /// </summary>
    public enum PopupState {
        MyRanking,//내 순위 보기 - 월드 보스가 아니라 필드 보스일 때, 멤버 터치
        WeeklyRanking,//내 주간 순위 보기 - 필드 보스일 때
        RewardList,//보상 보기
        None,
    }
    /// <summary>
    /// M_Gold is fixed at 0 and the rest follow in order, so reordering or inserting a kind changes
    /// every later integer value.
    /// </summary>
    public enum E_PointType {
        M_Gold = 0,             // 골드
        M_Fame,                 // 명성
        M_Cash,                 // 캐시
        M_Friend,               // 우정            
        M_Exp,                  // 경험치
    }
    /// <summary>
    /// Each value is the action an item button performs; DisableProcess and DisableUpgrade name the
    /// disabled states.
    /// </summary>
    public enum E_ButtonMode {
        Equip,              // 장착
        UnEquip,            // 장착 해제
        Keep,               // 보관
        GetBack,            // 찾기
        BoxOpen,            // 오픈
        BuyItem,            // 아이템 판매
        Enchant,            // 강화
        UseItem,            // 사용
        Register,           // 등록
        UnRegister,         // 등록해제
        UnSeal,             // 봉인 해제
        ChangeOption,       // 옵션 변경
        Process,            // 작업 시작
        DisableProcess,     // 작업 시작 불가
        Disassemble,        // 분해하기
        WeaponUpgrade,      // 무기 승급
        CostumeUpgrade,     // 복장 승급
        DisableUpgrade,     // 승급 불가
        Select,             // 선택
        SelectCancel,        //선택 해제
    }
}

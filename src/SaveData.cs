/*
 * Holds account-wide save state: the character list, storage items, cash and VIP time, review
 * state and the event dungeon schedule, plus two serializable records for quest progress and
 * friend action cooldowns. QuestNumberData works out progress answers (start point, cleared, far)
 * from a completed quest number and a pending reward number. Time checks compare DateTime.UtcNow
 * ticks plus NetworkManager.Instance.DelayTime against server timestamps converted by
 * Constants.TimeStampToDateTimeUtc. IsCheckCurrentEventDungeonSeq is the only code that sets the
 * current event, so it must run before CurrentEventDungeonSeq, CurrentEventDungeonInfo or
 * GetEventDungeonTime can report one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using SaveDataNamespace;

[Serializable]
public class QuestNumberData
{
    [XmlAttribute("QuestNumber")]
    [SerializeField]
    public int QuestNumber;

    [XmlAttribute("RewardQuestNumber")]
    [SerializeField]
    public int RewardQuestNumber;

    public QuestNumberData() { }

    public QuestNumberData(int questNumber, int rewardQuestNumber)
    {
        this.QuestNumber = questNumber;
        this.RewardQuestNumber = rewardQuestNumber;

    }

    //퀘스트 보상을 받아야 하는 상태인지
    public bool IsRemainedReward()
    {
        // A nonzero RewardQuestNumber marks a reward still owed; zero means none is pending.
        return RewardQuestNumber != 0 ? true : false;
    }

    /// <summary>
    /// Returns 1 or 2. With a reward pending the argument is ignored: 1 when QuestNumber is below
    /// RewardQuestNumber (Quest 2, Reward 3 gives 1). With none pending, 1 only when questNumber is
    /// beyond QuestNumber (Quest 3 with argument 4 gives 1, argument 3 gives 2).
    /// </summary>
    public int IsReward(int questNumber)
    {
        if (this.IsRemainedReward())
        {
            if (this.QuestNumber < this.RewardQuestNumber)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            if (questNumber > this.QuestNumber)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }

    public int LastQuestNumber()
    {
        return QuestNumber > RewardQuestNumber ? QuestNumber : RewardQuestNumber;
    }

    /// <summary>
    /// Progress resumes at the owed reward quest if one is pending, otherwise at the quest after
    /// the highest number, kept within 0 to 4. Example: Quest 4, Reward 0 gives 5, clamped to 4;
    /// Quest 1, Reward 2 gives 2.
    /// </summary>
    public int QuestStartPoint()
    {

        int point;
        if (this.IsRemainedReward())
        {
            point = RewardQuestNumber;
        }
        else
        {
            point = LastQuestNumber() + 1;
        }

        return Mathf.Clamp(point, 0, 4);
    }

    //멀리있는 경우!
    public bool IsClose(int questNumber)
    {
        // IsReward gets LastQuestNumber(), so with no reward pending and a non-negative
        // QuestNumber it yields 2 and QuestNumber is the reference; with a reward ahead of
        // QuestNumber it yields 1 and RewardQuestNumber is used. True when questNumber is more
        // than one past the reference: reference 3 with questNumber 5 gives true, 4 gives false.
        switch (IsReward(LastQuestNumber()))
        {
            case 1:
                return RewardQuestNumber + 1 < questNumber;
            default:
                return QuestNumber + 1 < questNumber;
        }
    }

    //성공인경우!
    public bool IsClear(int questNumber)
    {
        // Uses the same reference as IsClose; cleared when questNumber is at or below it. Example:
        // Quest 2, Reward 3 gives reference 3, so IsClear(3) is true and IsClear(4) is false.
        switch (IsReward(LastQuestNumber()))
        {
            case 1:
                return RewardQuestNumber >= questNumber;
            default:
                return QuestNumber >= questNumber;
        }
    }
}

[Serializable]
public class KakaoFriendTimeInfo
{
    public enum TimeType
    {
        Invite, Cheer, Challenge
    }

    [XmlElement("FriendKakaoID")]
    public string FriendKakaoID;   //친구_Id

    [XmlElement("InviteTime")]
    public DateTime InviteTime;    //초대하기_시간

    [XmlElement("CheerTime")]
    public DateTime CheerTime;     //응원하기_시간

    [XmlElement("ChallengeTime")]
    public DateTime ChallengeTime; //도전하기_시간

    public KakaoFriendTimeInfo() {}

    /// <summary>
    /// Only the time for the given type is set; the other two keep the DateTime default value.
    /// </summary>
    public KakaoFriendTimeInfo(string friendKakaoID, DateTime time, TimeType type)
    {
        FriendKakaoID = friendKakaoID;
        switch(type)
        {
            case TimeType.Invite: InviteTime = time; break;
            case TimeType.Cheer: CheerTime = time; break;
            case TimeType.Challenge: ChallengeTime = time; break;
        }
    }

    /// <summary>
    /// Returns when the action is available again: invite 31 days after InviteTime, cheer at the
    /// start of the day after CheerTime (Date drops the time of day), challenge 5 minutes after
    /// ChallengeTime. Values outside the three enum members get DateTime.UtcNow.
    /// </summary>
    public DateTime GetTime(TimeType type)
    {
        switch (type)
        {
            case TimeType.Invite: return InviteTime.AddDays(31d); //31일
            case TimeType.Cheer: return CheerTime.AddDays(1d).Date; //1일
            case TimeType.Challenge: return ChallengeTime.AddMinutes(5d); //5분
            default: return DateTime.UtcNow;
        }
    }
}

public class SaveData
{
    private int storageCount;
    private int cash;
    private int blankSlot;
    private long vip_dt;

    public enum E_ReviewState { Init, Later, Finished }

    private E_ReviewState reviewState;


    #region field
    public List<PlayerData> SaveDataList = new List<PlayerData>();

    public List<UserItemData> StorageItemList = new List<UserItemData>(); //창고 아이템

    private Dictionary<int, DEventDungeonInfo> eventDungeonInfoDic = new Dictionary<int, DEventDungeonInfo>(); //이벤트 던전 각 정보 데이터

    private DEventDungeonInfo currentEventDungeonInfo; //현재 이벤트 던전 이벤트 정보
    #endregion

    /// <summary>
    /// Clears lists, counters, event dungeon entries and jump-character state; reviewState,
    /// MainCharacterID, LoginBonusCount, DivisionRemainDT and currentEventDungeonInfo are left as
    /// they are.
    /// </summary>
    public void init()
    {
        SaveDataList.Clear();
        StorageItemList.Clear();
        storageCount = 0;
        cash = 0;
        blankSlot = 0;
        UserID = 0;
        vip_dt = 0;
        eventDungeonInfoDic.Clear();
        this.IsCreateableJumpCharacter = false;
        this.JumpCharacterLevel = 0;
    }

    //창고
    public int StoragePage
    {
        get
        {
            // Nine slots per page, rounded up: 10 slots gives 2. On an exact multiple of nine (0
            // included) an extra page is added, limited to 1 to 5: 0 gives 1, 18 gives 3, 45 stays
            // 5. Counts that are not multiples skip that clamp.
            int page = (this.storageCount + 9 - 1) / 9;

            // 모자르면 구매 슬롯이 필요하다는 표시가 되도록 남는 페이지를 보여준다.
            if (this.storageCount % 9 == 0)
                page = Mathf.Clamp(page + 1, 1, 5);

            return page;
        }
    }

    public int StorageCount
    {
        get
        {
            return this.storageCount;
        }
        set
        {
            // The inventory content window is refreshed only while that UI is visible, but the
            // storage window is refreshed whenever a StorageUIManager instance exists.
            this.storageCount = value;

            if (UIManagerBase<InventoryUIManager>.IsVisible)
                UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();

            if (UIManagerBase<StorageUIManager>.Instance)
                UIManagerBase<StorageUIManager>.Instance.m_StorageWindow.UpdateData();
        }
    }

    /// <summary>
    /// 유저의 Cash 정보
    /// </summary>
    public int Cash
    {
        get { return cash; }
        set
        {
            this.cash = value;
        }
    }

    /// <summary>
    /// 유저의 빈 슬롯갯수를 가진다.
    /// </summary>
    public int BlankSlot
    {
        get
        {
            return blankSlot;
        }
        set
        {
            this.blankSlot = value;
        }
    }

    /// <summary>
    /// 유저 고유 넘버
    /// </summary>
    public int UserID { get; set; }

    /// <summary>
    /// 유저 VIP General 남은 시간 정보
    /// </summary>
    public long VIP_dt
    {
        get { return vip_dt; }
        set
        {
            this.vip_dt = value;
			// Refreshes the battle VIP buff display when a BattleUIManager instance exists.
			if (UIManagerBase<BattleUIManager>.Instance) UIManagerBase<BattleUIManager>.Instance.m_BattleBuffWindow.UpdateVIPBuff();
        }
    }

    public bool IsVIP
    {
        get
        {
            // VIP is active while current UTC ticks plus DelayTime are still before VIP_dt
            // converted to UTC; equal ticks count as expired.
            return DateTime.UtcNow.Ticks + NetworkManager.Instance.DelayTime < Constants.TimeStampToDateTimeUtc(this.VIP_dt).Ticks ? true : false;
        }
    }

    /// <summary>
    /// 현재 유저의 게임 리뷰요청 상태.
    /// </summary>
    public E_ReviewState mReviewState
    {
        get { return reviewState; }
        set { this.reviewState = value; }
    }

    /// <summary>
    /// 메인 캐릭터 ID
    /// </summary>
    public int MainCharacterID { get; set; }


    /// <summary>
    /// 60레벨 캐릭터 소환 조건 충족 상태
    /// </summary>
    public bool IsCreateableJumpCharacter { get; set; }


    /// <summary>
    /// 60레벨 캐릭터 소환을 했다면, 그때의 캐릭터 레벨
    /// </summary>
    public int JumpCharacterLevel { get; set; }

    public byte LoginBonusCount { get; set; }

    /// <summary>
    /// 기습출현 이용권 남은시간
    /// </summary>
    public long DivisionRemainDT
    {
        get;
        private set;
    }

    /// <summary>
    /// 기습출현 이용권 구입가능 여부
    /// </summary>
    public bool IsBuyableDivisionDia
    {
        get
        {
            // Zero means no ticket time is recorded, so buying is allowed.
            if (this.DivisionRemainDT == 0)
                return true;

            long gameDT = DateTime.UtcNow.Ticks + NetworkManager.Instance.DelayTime;
            // Otherwise buyable only once the stored end time is strictly earlier than the
            // adjusted current time.
            return getTicks(this.DivisionRemainDT) < gameDT ? true : false;
        }
    }

    /// <summary>
    /// 이벤트 던전의 단계 정보 Dictionary
    /// Key : EventSeq
    /// Value : 이벤트 던전 정보
    /// </summary>
    public Dictionary<int, DEventDungeonInfo> EventDungeonInfoDic
    {
        get { return this.eventDungeonInfoDic; }
    }

    /// <summary>
    /// 현재 진행중인 이벤트 던전의 EventSeq
    /// </summary>
    public int CurrentEventDungeonSeq
    {
        get
        {
            if (this.currentEventDungeonInfo != null)
                return this.currentEventDungeonInfo.event_seq;
            else
                return -1;
        }
    }

    /// <summary>
    /// 현재 이벤트 던전
    /// </summary>
    public DEventDungeonInfo CurrentEventDungeonInfo
    {
        get { return this.currentEventDungeonInfo; }
    }

    /// <summary>
    /// 현재 유저의 시간과 Slot_dt 시간을 대조하여 진행중인 이벤트 던전을 체크
    /// </summary>
    /// <returns></returns>
    public bool IsCheckCurrentEventDungeonSeq()
    {
        if (this.eventDungeonInfoDic != null)
        {
            long gameDT = DateTime.UtcNow.Ticks + NetworkManager.Instance.DelayTime;

            foreach (KeyValuePair<int, DEventDungeonInfo> pair in this.eventDungeonInfoDic)
            {
                // Both bounds are inclusive, and the first match in dictionary enumeration order
                // becomes current. When nothing matches, false is returned and any earlier current
                // event stays set.
                if (getTicks(pair.Value.start_dt) <= gameDT && getTicks(pair.Value.end_dt) >= gameDT)
                {
                    this.currentEventDungeonInfo = pair.Value;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Converts a server timestamp to UTC ticks so it can be compared with the adjusted game time.
    /// </summary>
    private long getTicks(long serverDT)
    {
        return Constants.TimeStampToDateTimeUtc(serverDT).Ticks;
    }

    /// <summary>
    /// 진행 이벤트 던전의 시작,종료 시간 정보를 DateTime으로 반환
    /// </summary>
    public bool GetEventDungeonTime(out DateTime startTime, out DateTime endTime)
    {
        DEventDungeonInfo info = null;
        // CurrentEventDungeonSeq is -1 when no current event is set, so the lookup then fails
        // unless an entry is keyed -1.
        if (this.eventDungeonInfoDic.ContainsKey(this.CurrentEventDungeonSeq) == true)
        {
            info = this.eventDungeonInfoDic[this.CurrentEventDungeonSeq];
            startTime = Constants.TimeStampToDateTimeUtc(info.start_dt).ToLocalTime();
            endTime = Constants.TimeStampToDateTimeUtc(info.end_dt).ToLocalTime();
            return true;
        }
        else
        {
            // On failure both outputs are the local current time and false is returned.
            startTime = DateTime.Now;
            endTime = DateTime.Now;
            return false;
        }
    }

    public void ResetLoginBonusCount()
    {
        this.LoginBonusCount = 0;
    }

    public void SetDivisionRemainDT(long divisionRemainDT)
    {
        this.DivisionRemainDT = divisionRemainDT;
    }
}

/*
 * Tracks progress on the current stage's main quest and on the player's daily quests, and reports
 * stage results to the server. Awake binds CompleteQuest to the static onQuestUpdate delegates of
 * many gameplay and UI components, and OnDestroy unbinds them. Each event updates
 * CurrentQuestValue for the stage quest and the daily counts in save data. Monster and combo daily
 * counts are also buffered in QuestMonsterCount. When a stage ends, one of the SetComplete methods
 * sends an end request and flushes the buffered daily counts. The server response handlers apply
 * character, action-point and reward data, then run the ResultQuestClear coroutine to show the
 * result screen.
 */
using SaveDataNamespace;
using Sfs2X.Entities.Data;
using ItemData;
using Window;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DungeonDataNamespace;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Shared singleton reference. Awake sets it for the first instance, the Instance getter can
    /// find it lazily, and OnApplicationQuit clears it.
    /// </summary>
    static QuestManager instance;
    public Action<Constants.QuestEnum.E_CompletionCategory> onUpdateQuest;

    /// <summary>
    /// Backing store for CurrentQuestValue. Its meaning depends on the stage quest's category: an
    /// event count for counted categories, 0 or 1 for TimeAttack, and for Percent either a
    /// percentage or the -1 latch set by IsCompleteQuest.
    /// </summary>
    int currentQuestValue;

    /// <summary>
    /// Quest codes marked as read. ReadQuest keeps the list free of duplicates, RemoveDailyQuest
    /// drops entries, and ResetReadQuestList empties it.
    /// </summary>
    List<int> readQuestList = new List<int>(3);

    // 몬스터 퀘스트는 모아서 한 번에 받는다. key = QuestCode | value = MosterCount
    public Dictionary<int, int> QuestMonsterCount = new Dictionary<int, int>(3);

    /// <summary>
    /// Falls back to a scene search when Awake has not yet run on any instance. If nothing is found
    /// it logs an error and returns null, so callers must tolerate null.
    /// </summary>
    public static QuestManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(QuestManager)) as QuestManager;

                if (instance == null)
                    Constants.LogError("Fail to get QuestManager Instance");
            }
            return instance;
        }
    }

    /// <summary>
    /// Drops the static reference at shutdown so the getter does not keep returning this component.
    /// </summary>
    void OnApplicationQuit()
    {
        instance = null;
    }

    /// <summary>
    /// The first instance becomes the singleton. A duplicate destroys its whole root object and
    /// returns before addEvent, so CompleteQuest is never bound twice. The duplicate's own
    /// OnDestroy then removes only delegates targeting itself, which were never added, so removing
    /// them has no effect.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            instance = this;

        else if (instance != this)
        {
            Destroy(transform.root.gameObject);
            return;
        }

        addEvent();
    }

    /// <summary>
    /// Unbinds CompleteQuest from every static source so the delegates stop calling into a
    /// destroyed manager.
    /// </summary>
    void OnDestroy()
    {
        removeEvent();
    }


    /// <summary>
    /// 현재 스테이지 퀘스트 횟수.
    /// </summary>
    public int CurrentQuestValue
    {
        get { return currentQuestValue; }
        // Every write, including those from Reset and the Percent recalculation, refreshes the
        // battle hit-count window. A BattleUIManager instance must therefore exist whenever this
        // is set.
        set
        {
            currentQuestValue = value;
            UIManagerBase<BattleUIManager>.Instance.m_BattleHitCountWindow.UpdateData();
        }
    }

    /// <summary>
    /// 스테이지 퀘스트 성공했는지.
    /// </summary>
    public bool IsStageQuestSuccessed { get; set; }

    /// <summary>
    /// 스테이지 클리어 했는지.
    /// </summary>
    public bool IsFInishedStage { get; set; }

    /// <summary>
    /// 스테이지 퀘스트 깐 횟수 초기화 시킴.
    /// </summary>
    public void Reset(bool isResurrection = false)
    {
        // On resurrection, only the pass/fail categories tested below are reset. For example, a
        // Monster quest at 5 kills keeps 5 after a revive, while a NoSkill quest goes back to 0.
        // Without resurrection, or with no StageManager, everything is always reset.
        if (isResurrection && StageManager.Instance)
        {
            if (StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.Percent
                && StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.HitCount
                && StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.NoSkill
                && StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.NoObstacle
                && StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.NoItem
                && StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.NoDash
                && StageManager.Instance.m_QuestData.QuestCompletionCategory != Constants.QuestEnum.E_CompletionCategory.NoAuto)
            {
                return;
            }
        }

        // Clearing IsFInishedStage matters because IsCompleteQuest reports Failing instead of
        // Complete while it is false.
        IsStageQuestSuccessed = IsFInishedStage = false;

        CurrentQuestValue = 0;
    }

    /// <summary>
    /// 시나리오 퀘스트를 완료한 수.
    /// </summary>
    public int CurrentScenarioQuestCount
    {
        get
        {
            // Sums the cleared-stage lists of chapter keys up to 10. For example, 10 stages
            // cleared in chapter 1 and 3 in chapter 2 gives 13. Keys above 10 are skipped.
            int count = 0;
            foreach (KeyValuePair<int, List<int>> stageClearData in SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic)
            {
                if (stageClearData.Key <= 10)   // Stage10까지면 시나리오는 끝
                    count += stageClearData.Value.Count;
            }
            return count;
        }
    }

	public int CurrentMainQuestCode
	{
		get
        {
            // Finds the next main quest to play from the save data's cleared-stage dictionary.
            var stageDic = SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic;

            // Counts chapter keys up to 10 and uses that count as the current chapter. The lookup
            // below therefore relies on chapters being stored as consecutive keys starting at 1.
            int chapterNum = 0;

            foreach (var item in stageDic)
            {
                if (item.Key <= 10)
                    chapterNum++;
            }

            // DungeonDataList ClearDic에 넣기 때문에 아래 수식으로 대체
            if (chapterNum == 0) return
                QuestDataManager.Instance.GetQuestCode(1, 1, 0);

			// Worked example: with keys {1,2} and 4 stages cleared in chapter 2 of 10, the result
			// is GetQuestCode(2,5,0). With all 10 stages cleared, it is GetQuestCode(3,1,0).
			int stageCount = stageDic[chapterNum].Count;

            // At chapter 10 with 9 stages cleared, the code stays on chapter 10 stage 9 rather
            // than advancing past the last chapter.
            if (chapterNum == 10 && stageCount == 9) return
                QuestDataManager.Instance.GetQuestCode(chapterNum, stageCount, 0);

            if (stageCount	== StageDataManager.Instance.StageCount(chapterNum)) return
                QuestDataManager.Instance.GetQuestCode(chapterNum + 1, 1, 0);

			return
                QuestDataManager.Instance.GetQuestCode(chapterNum, stageCount + 1, 0);
		}
	}

	public int LastMainQuestCode
	{
		get
        {
            // Scans chapters from 10 down to 1 and takes the last stage of the first chapter that
            // exists. If no chapter exists, the result is GetQuestCode(0,0,0).
            int chapterNum = 0;
            int stageNum = 0;
            for (int i = 10; i > 0; i--)
            {
                if (StageDataManager.Instance.ChapterContainsKey(i))
                {
                    chapterNum = i;
                    stageNum = StageDataManager.Instance.StageCount(chapterNum);
                    break;
                }
            }

			return
                QuestDataManager.Instance.GetQuestCode(chapterNum, stageNum, 0);
        }
	}

    #region Check Quest Open
    /// <summary>
    /// This is the handler every bound onQuestUpdate source calls, with the event's category and an
    /// optional target string. It does nothing without player data or while the loaded level name
    /// contains "Direction".
    /// </summary>
    public void CompleteQuest(Constants.QuestEnum.E_CompletionCategory category, string completion)
    {
        if (SaveDataManager.Instance.m_PlayerData == null)
            return;

        if (LoadingManager.loadedLevelName.Contains("Direction"))
            return;

        //정해진 스테이지 메인 퀘스트 완료 체크
        if (IsFInishedStage == false)
        {
            // The stage-quest switch tests the quest's own category, not the event's. TimeAttack
            // and Percent are therefore recomputed on any event, while the default branch counts
            // only matching events.
            if (StageManager.Instance)
            {
                QuestData questData = StageManager.Instance.m_QuestData;
                switch (questData.QuestCompletionCategory)
                {
                    case Constants.QuestEnum.E_CompletionCategory.NONE:
                        break;
                    case Constants.QuestEnum.E_CompletionCategory.TimeAttack:
                        // Sets 0 while InfinityTowerBattleUIManager is visible and 1 otherwise.
                        // IsCompleteQuest treats 0 as the passing value for TimeAttack.
                        CurrentQuestValue = UIManagerBase<InfinityTowerBattleUIManager>.IsVisible ? 0 : 1;
                        break;
                    case Constants.QuestEnum.E_CompletionCategory.Percent:
                        // Integer percentage of current over maximum. For example, 37 of 120 hp
                        // gives 3700 / 120 = 30.
                        if (questData.QuestCompletionValueList.Contains("hp"))
                        {
                            // Once IsCompleteQuest has latched -1, the value is no longer
                            // recomputed, so a failed Percent quest stays failed for the rest of
                            // the stage.
                            if (CurrentQuestValue != -1)
                                CurrentQuestValue = 100 * CharacterManager.Instance.m_PlayerHealth.CurHealth
                                                          / CharacterManager.Instance.m_PlayerHealth.MaxHealth;
                        }
                        else if (questData.QuestCompletionValueList.Contains("mp"))
                        {
                            if (CurrentQuestValue != -1)
                                CurrentQuestValue = 100 * CharacterManager.Instance.m_PlayerHealth.CurMana
                                                          / CharacterManager.Instance.m_PlayerHealth.MaxMana;
                        }
                        break;
                    default:
                        // Counts the event only when isCompletion matches its category and target
                        // against this stage's quest.
                        if (isCompletion(StageManager.Instance.m_QuestData, category, completion))
                            CurrentQuestValue++;
                        break;
                }
            }
        }

        //일퀘 체크
        List<int> keyList = new List<int>(3);
        // Matching keys are collected first and the counts changed in a second loop, because
        // changing a Dictionary value during enumeration throws InvalidOperationException. Quests
        // already complete are skipped.
        foreach (KeyValuePair<int, int> kvp in SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic)
        {
            int questCode = kvp.Key;
            if (IsCompleteQuest(questCode, kvp.Value) == Quest_CompleteType.Complete)
                continue;

            if (isCompletion(QuestDataManager.Instance.GetQuest(questCode), category, completion))
                keyList.Add(questCode);
        }

        foreach (int key in keyList)
        {
            // The saved count goes up by one at once. After that the server is told either later
            // in a batch or right away, depending on the quest's category.
            SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic[key]++;

			QuestData questData = QuestDataManager.Instance.GetQuest(key);
			// These categories fire often, so their increments are buffered per quest code. They
			// are sent later by ReqDailyQuestUpdateAll or ReqDailyQuestUpdate.
			if (questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Monster
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.MonsterPrefab
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.ComboCount
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.ComboSum)
			{
				if (QuestMonsterCount.ContainsKey(key) == false)
					QuestMonsterCount.Add(key, 0);

				QuestMonsterCount[key]++;
			}

            else if (questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Enchant
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Friend
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Inven
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Level
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.MailSend
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.NPC
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.PvE
				|| questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.SceneEnter
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Sell
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Item
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.NoItem
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Partner
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.PartnerHelp
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.PartnerEnter
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.NoPartner
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Making
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Disassemble
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Pet
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.PetUpgrade
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.PetChange
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.DownAtk
                || questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.SkillKill)
            {
                // Other daily categories send one update per event: key "1" is the quest code and
                // key "2" is an increment of 1. The code is cast to short, so quest codes must fit
                // in a short.
                SFSObject sfsObject = SFSObject.NewInstance();
                sfsObject.PutShort("1", (short)key);
                sfsObject.PutShort("2", 1);
                Protocol.DAILY_QUEST_UPDATE.Send(onResponseDailyQuestUpdate, sfsObject);
            }
            else
            {
                // Daily categories in neither list are counted locally but never sent.
                Constants.Log("일퀘 카테코리 성격상 맞지 않음");
            }
        }
        keyList.Clear();

        // Runs after every event, even when no quest matched.
        refreshQuestIcon();
    }

    /// <summary>
    /// Decides whether one event counts toward a quest. A null quest logs an error and returns
    /// false, and a category mismatch always returns false.
    /// </summary>
    bool isCompletion(QuestData questData, Constants.QuestEnum.E_CompletionCategory category, string completion)
    {
        if (questData == null)
        {
            Constants.LogError("데이터가 음슴");
            return false;
        }

        if (questData.QuestCompletionCategory != category)
            return false;

        switch (questData.QuestCompletionCategory)
        {
            // For these categories, a matching category alone counts.
            case Constants.QuestEnum.E_CompletionCategory.Inven:
            case Constants.QuestEnum.E_CompletionCategory.ComboCount:
            case Constants.QuestEnum.E_CompletionCategory.HitCount:
            case Constants.QuestEnum.E_CompletionCategory.NoSkill:
            case Constants.QuestEnum.E_CompletionCategory.NoObstacle:
            case Constants.QuestEnum.E_CompletionCategory.MailSend:
            case Constants.QuestEnum.E_CompletionCategory.Sell:
            case Constants.QuestEnum.E_CompletionCategory.Enchant:
            case Constants.QuestEnum.E_CompletionCategory.ComboSum:
            case Constants.QuestEnum.E_CompletionCategory.NoItem:
            case Constants.QuestEnum.E_CompletionCategory.PartnerHelp:
            case Constants.QuestEnum.E_CompletionCategory.NoPartner:
            case Constants.QuestEnum.E_CompletionCategory.NoPartnerDie:
            case Constants.QuestEnum.E_CompletionCategory.NoDash:
            case Constants.QuestEnum.E_CompletionCategory.Solo:
            case Constants.QuestEnum.E_CompletionCategory.Making:
            case Constants.QuestEnum.E_CompletionCategory.Disassemble:
            case Constants.QuestEnum.E_CompletionCategory.Pet:
            case Constants.QuestEnum.E_CompletionCategory.PetUpgrade:
            case Constants.QuestEnum.E_CompletionCategory.PetChange:
            case Constants.QuestEnum.E_CompletionCategory.DownAtk:
            case Constants.QuestEnum.E_CompletionCategory.SkillKill:
            case Constants.QuestEnum.E_CompletionCategory.NoAuto:
                return true;

            // For these categories, a null or empty value list accepts any target. Otherwise the
            // lowercased target must appear in the list, so list entries must be stored in
            // lowercase to ever match.
            case Constants.QuestEnum.E_CompletionCategory.NPC:
            case Constants.QuestEnum.E_CompletionCategory.Item:
            case Constants.QuestEnum.E_CompletionCategory.Friend:
            case Constants.QuestEnum.E_CompletionCategory.PvE:
            case Constants.QuestEnum.E_CompletionCategory.SceneEnter:
                {
                    if (questData.QuestCompletionValueList == null)
                        return true;
                    if (questData.QuestCompletionValueList.Count == 0)
                        return true;
                    return questData.QuestCompletionValueList.Contains(completion.ToLower());
                }
            case Constants.QuestEnum.E_CompletionCategory.Partner:
            case Constants.QuestEnum.E_CompletionCategory.PartnerEnter:
            case Constants.QuestEnum.E_CompletionCategory.MonsterPrefab:
                {
                    if (questData.QuestCompletionValueList == null)
                        return true;
                    if (questData.QuestCompletionValueList.Count == 0)
                        return true;
                    return questData.QuestCompletionValueList.Contains(completion.ToLower());
                }
            // A Monster target is a type digit followed by a name. The first character must be a
            // digit, or int.Parse throws.
            case Constants.QuestEnum.E_CompletionCategory.Monster:
                {
                    if (questData.QuestCompletionValueList == null)
                        return true;
                    if (questData.QuestCompletionValueList.Count == 0)
                        return true;

                    // 네이밍 : prefab/level/name

                    int monsterType = int.Parse(completion.Substring(0, 1));
                    // QuestCompletionValue2 of 3 accepts any monster type. For example, "2goblin"
                    // with Value2 2 and "goblin" in the list matches, but the same target with
                    // Value2 1 does not.
                    bool flag = questData.QuestCompletionValue2 == 3 || monsterType == questData.QuestCompletionValue2;
                    return !flag ? false : questData.QuestCompletionValueList.Contains(completion.Substring(1).ToLower());
                }
            // Categories not listed, such as Level, Percent, TimeAttack, Collect and NONE, never
            // count through this path.
            default:
                {
                    return false;
                }
        }
    }
    #endregion

    #region get Quest Condition
    /// <summary>
    /// Returns None for an unknown quest code. Otherwise it returns one of Complete, None,
    /// InComplete or Failing. Failing marks a pass/fail quest that is still on track while the
    /// stage has not finished.
    /// </summary>
    public Quest_CompleteType IsCompleteQuest(int questCode, int questValue)
    {
        QuestData questData = QuestDataManager.Instance.GetQuest(questCode);
        if (questData != null)
        {
            switch (questData.QuestCompletionCategory)
            {
                case Constants.QuestEnum.E_CompletionCategory.NONE:
                    return Quest_CompleteType.Complete;

                // Counted categories are Complete once the count reaches QuestCompletionValue1.
                // For example, with a target of 10, a count of 9 is None and 10 is Complete.
                case Constants.QuestEnum.E_CompletionCategory.Monster:
                case Constants.QuestEnum.E_CompletionCategory.NPC:
                case Constants.QuestEnum.E_CompletionCategory.Level:
                case Constants.QuestEnum.E_CompletionCategory.Inven:
                case Constants.QuestEnum.E_CompletionCategory.ComboCount:
                case Constants.QuestEnum.E_CompletionCategory.Friend:
                case Constants.QuestEnum.E_CompletionCategory.PvE:
                case Constants.QuestEnum.E_CompletionCategory.MailSend:
                case Constants.QuestEnum.E_CompletionCategory.Sell:
                case Constants.QuestEnum.E_CompletionCategory.Enchant:
                case Constants.QuestEnum.E_CompletionCategory.ComboSum:
                case Constants.QuestEnum.E_CompletionCategory.SceneEnter:
                case Constants.QuestEnum.E_CompletionCategory.Partner:
                case Constants.QuestEnum.E_CompletionCategory.PartnerHelp:
                case Constants.QuestEnum.E_CompletionCategory.NoPartner:
                case Constants.QuestEnum.E_CompletionCategory.PartnerEnter:
                case Constants.QuestEnum.E_CompletionCategory.Making:
                case Constants.QuestEnum.E_CompletionCategory.Disassemble:
                case Constants.QuestEnum.E_CompletionCategory.MonsterPrefab:
                case Constants.QuestEnum.E_CompletionCategory.Pet:
                case Constants.QuestEnum.E_CompletionCategory.PetUpgrade:
                case Constants.QuestEnum.E_CompletionCategory.PetChange:
                case Constants.QuestEnum.E_CompletionCategory.DownAtk:
                case Constants.QuestEnum.E_CompletionCategory.SkillKill:
                    return questValue >= questData.QuestCompletionValue1 ? Quest_CompleteType.Complete : Quest_CompleteType.None;

                // A Solo quest below its target becomes InComplete once the stage has finished,
                // since no more solo runs can be added to it.
                case Constants.QuestEnum.E_CompletionCategory.Solo:
                    // 솔플 횟수 1회 이상이 달성이고 처치완료 후 성공이 확정 된 스테이지 이후부터는 성공(클리어) 
                    return questValue >= questData.QuestCompletionValue1 ? Quest_CompleteType.Complete :
                        IsFInishedStage ? Quest_CompleteType.InComplete : Quest_CompleteType.None;

                // This is a ceiling rule. With a limit of 5, a count of 3 is Failing during play
                // and Complete after the stage ends, while a count of 5 or more is InComplete.
                case Constants.QuestEnum.E_CompletionCategory.HitCount:
                    return questValue < questData.QuestCompletionValue1 ?
                        (IsFInishedStage ? Quest_CompleteType.Complete : Quest_CompleteType.Failing) : Quest_CompleteType.InComplete;

                case Constants.QuestEnum.E_CompletionCategory.TimeAttack:
                case Constants.QuestEnum.E_CompletionCategory.NoSkill:
                case Constants.QuestEnum.E_CompletionCategory.NoObstacle:
                case Constants.QuestEnum.E_CompletionCategory.NoItem:
                case Constants.QuestEnum.E_CompletionCategory.NoPartnerDie:
                case Constants.QuestEnum.E_CompletionCategory.NoDash:
                case Constants.QuestEnum.E_CompletionCategory.NoAuto:
                    // These categories pass only while nothing was counted. A single counted event
                    // makes them InComplete.
                    return questValue == 0 ?
                        (IsFInishedStage ? Quest_CompleteType.Complete : Quest_CompleteType.Failing) : Quest_CompleteType.InComplete;

                case Constants.QuestEnum.E_CompletionCategory.Item:
                    return questValue >= questData.QuestCompletionValue1 ? Quest_CompleteType.Complete : Quest_CompleteType.None;

                // This branch reads and writes CurrentQuestValue, not only questValue.
                case Constants.QuestEnum.E_CompletionCategory.Percent:
                    {
                        // When the passed value is below the threshold, CurrentQuestValue is
                        // latched to -1, unless it is 0 right after a Reset. For example, with a
                        // threshold of 50 and a value of 40, it latches and stays InComplete.
                        if (questValue < questData.QuestCompletionValue1 && CurrentQuestValue != 0)
                            CurrentQuestValue = -1;

                        return CurrentQuestValue == -1 ? Quest_CompleteType.InComplete :
                            (IsFInishedStage ? Quest_CompleteType.Complete : Quest_CompleteType.Failing);
                    }

                case Constants.QuestEnum.E_CompletionCategory.Collect:
                    // Unlike the counted categories, an unmet Collect quest reports Failing rather
                    // than None.
                    return questValue >= questData.QuestCompletionValue1 ? Quest_CompleteType.Complete : Quest_CompleteType.Failing;

                default:
                    return Quest_CompleteType.None;
            }
        }
        return Quest_CompleteType.None;
    }

    /// <summary>
    /// Returns true for the categories listed, which are judged as pass or fail rather than
    /// accumulated. An unknown code or any other category gives false.
    /// </summary>
    public bool IsPassOrFail(int questCode)
    {
        QuestData questData = QuestDataManager.Instance.GetQuest(questCode);
        if (questData != null)
        {
            switch (questData.QuestCompletionCategory)
            {
                case Constants.QuestEnum.E_CompletionCategory.NPC:
                case Constants.QuestEnum.E_CompletionCategory.Level:
                case Constants.QuestEnum.E_CompletionCategory.Inven:
                case Constants.QuestEnum.E_CompletionCategory.TimeAttack:
                case Constants.QuestEnum.E_CompletionCategory.Percent:
                case Constants.QuestEnum.E_CompletionCategory.HitCount:
                case Constants.QuestEnum.E_CompletionCategory.NoSkill:
                case Constants.QuestEnum.E_CompletionCategory.NoObstacle:
                case Constants.QuestEnum.E_CompletionCategory.NoDash:
                case Constants.QuestEnum.E_CompletionCategory.Solo:
                case Constants.QuestEnum.E_CompletionCategory.NoAuto:
                    return true;
            }
        }
        return false;
    }

    public Quest_CompleteType IsCompleteScenarioQuest()
    {
        // Looks up the final-quest entry for the player's current quest step.
        var data = FinalQuestData.Instance.GetData(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep);
        // An entry whose IsNextReward is false never reports Complete, whatever the clear count.
        if (data != null && data.IsNextReward == false) return Quest_CompleteType.None;

        // Compares the scenario clear count with the entry's CountClearStage, or with the fixed 73
        // when no entry exists. For example, a CountClearStage of 20 with 20 clears is Complete.
        return CurrentScenarioQuestCount >= (data == null ? 73 : data.CountClearStage)
            			? Quest_CompleteType.Complete : Quest_CompleteType.None;
    }
    #endregion

    #region Q.remove DailyQuest
    /// <summary>
    /// Removes a daily quest from the count and reward dictionaries and from the read list. Codes
    /// not present are skipped.
    /// </summary>
    public void RemoveDailyQuest(int questCode)
    {
        Constants.Log("삭제하는 퀘스트 번호 = ", questCode);

        //Q.daily delete
        if (SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.ContainsKey(questCode))
            SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.Remove(questCode);
        if (SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic.ContainsKey(questCode))
            SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic.Remove(questCode);

        if (IsReadQuest(questCode))
            readQuestList.Remove(questCode);

        refreshQuestIcon();
    }

    /// <summary>
    /// The mission icon window is refreshed only if MissionUIManager exists. The battle windows are
    /// refreshed unconditionally, so BattleUIManager must exist.
    /// </summary>
    void refreshQuestIcon()
    {
        if (MissionUIManager.Instance)
            MissionUIManager.Instance.m_IconWindow.UpdateData();

        UIManagerBase<BattleUIManager>.Instance.m_BattleQuestIconWindow.UpdateData();
		UIManagerBase<BattleUIManager>.Instance.m_BattleQuestInfoWindow.UpdateData();
    }
    #endregion Q.remove DailyQuest

    #region ETC
    /// <summary>
    /// Canstage.
    /// </summary>
    /// <param name="chapterNum">Chapter_num.</param>
    /// <param name="stageNum">Stage_num.</param>
    public bool CanStartStage(int chapterNum, int stageNum)
    {
        // Chapter 1 stage 1 can always be started.
        if (chapterNum == 1 && stageNum == 1)
            return true;// 가장 처음의 스테이지는 클리어 하지 않아도 된다.

        // The first stage of a chapter that some dungeon lists as its start chapter can always be
        // started.
        if(stageNum == 1)
        {
            if(DungeonDataManager.Instance.DungeonDataList.Exists(a =>
                    a.DungeonStartChapter == chapterNum)) return true;
        }

        // Otherwise the previous stage must already be cleared. For example, (3,4) needs stage 3
        // of chapter 3 cleared.
        stageNum--;

        // chapter 1
        if (chapterNum == 1)
        {
            // This branch is only reached for chapter 1 stage 1, which already returned above.
            if (stageNum == 0)
                stageNum = 1;
        }

        else
        {
            // The first stage of a later chapter needs the previous chapter's last stage. For
            // example, (3,1) with 10 stages in chapter 2 checks chapter 2 stage 10.
            if (stageNum == 0)
            {
				// 다른 챕터의 스테이지의 끝
                chapterNum--;
                stageNum = StageDataManager.Instance.StageCount(chapterNum);
            }
        }

        // 같은 챕터의 이미 오픈 된 이전 스테이지여야함
        if (SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic.ContainsKey(chapterNum)
            && SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic[chapterNum].Contains(stageNum))
        {
            return true;
        }

        return false;
    }

    public bool IsCleardMainQuest(ChapterData chapterData)
    {
        // Looks up the dictionary by the ChapterData object itself, so matching depends on
        // ChapterData's equality.
        return SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic.ContainsKey(chapterData);
    }

    public void CompleteStageAndQuestIconRefresh()
    {
        // Setting the flag turns Failing into Complete for the HitCount, Percent and no-use
        // categories in IsCompleteQuest. The icons are refreshed so they show this.
        IsFInishedStage = true;
        refreshQuestIcon();
    }
    #endregion ETC

    //퀘스트 완료 처리
    public void SetCompleteMissionQuest()
    {
        // Ends the current stage. It judges the stage quest, sends one of three end requests and
        // then flushes the buffered daily counts.
        if (StageManager.Instance == null) return;

        QuestData questData = StageManager.Instance.m_QuestData;
        if (questData == null) return;

        int questCode = questData.QuestCode;

        // Success is recomputed only outside multi dungeons. Inside one, IsStageQuestSuccessed
        // keeps whatever value it already has.
        if (!MultiDungeonManager.Instance.IsDungeonPlaying)
            IsStageQuestSuccessed = IsCompleteQuest(questCode, CurrentQuestValue) == Quest_CompleteType.Complete;

        if (LoadingManager.IsEventDungeon)
        {
            // Event dungeon payload: "1" is the event dungeon sequence, "2" the mission number,
            // "3" the success flag, "4" the final gold and "5" the VIP flag.
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("1", SaveDataManager.Instance.SaveData.CurrentEventDungeonSeq);
            sfsObject.PutByte("2", StageManager.Instance.QuestMissionNum);
            sfsObject.PutByte("3", IsStageQuestSuccessed ? (byte)1 : (byte)0);
            sfsObject.PutInt("4", StageManager.Instance.FinalGold);
            sfsObject.PutByte("5", SaveDataManager.Instance.SaveData.IsVIP ? (byte)1 : (byte)0);
            Protocol.EVENT_DUNGEON_END.Send(onResponseEventDungeonEnd, sfsObject);
        }
        else if (MultiDungeonManager.Instance.IsMissionDungeonPlaying)
        {
            // Mission network payload: "1" is the success flag, "2" the final gold and "3" the VIP
            // flag.
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutByte("1", IsStageQuestSuccessed ? (byte)1 : (byte)0);
            sfsObject.PutInt("2", StageManager.Instance.FinalGold);
            sfsObject.PutByte("3", SaveDataManager.Instance.SaveData.IsVIP ? (byte)1 : (byte)0);
            Protocol.MISSION_NEWTWORK_END.Send(onMissionNewtworkEnd, sfsObject);
        }
        else
        {
            // The stage's StageMaxMonster is sent as key "4" only when the Monster achievement for
            // this chapter needs updating. Otherwise 0 is sent.
            bool isAchieve = AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.Monster
                        , questData.ChapterNumber);

            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutShort("1", (short)questCode);
            sfsObject.PutByte("2", IsStageQuestSuccessed ? (byte)1 : (byte)0);
            sfsObject.PutInt("3", StageManager.Instance.FinalGold);
            sfsObject.PutShort("4", isAchieve ? (short)StageManager.Instance.m_StageData.StageMaxMonster : (short)0);
            sfsObject.PutByte("5", SaveDataManager.Instance.SaveData.IsVIP ? (byte)1 : (byte)0);
            Protocol.QUEST_END.Send(onResponseQuestEnd, sfsObject);
        }

        // Starts the one-at-a-time daily flush without waiting for the end response.
        ReqDailyQuestUpdateAll();
    }

    // 일시 난입 방 종료
    public void SetCompleteMultiEvent()
    {
        // The stage is marked finished in every case. The end request with result code 1 and gold
        // 0 is sent only for a multi-event dungeon, while the daily flush always runs.
        IsFInishedStage = true;
        if(LoadingManager.IsMultiEventDungeon)
        {
            var objects = new Sfs2X.Entities.Data.SFSObject();
            objects.PutByte("1", (byte)1); // Code
            objects.PutInt("2", 0); // 획득한 골드
            objects.PutByte("3", SaveDataManager.Instance.SaveData.IsVIP ? (byte)1 : (byte)0); // Vip

            Protocol.REQUEST_DUNGEON_END.Send(onResponseEventDungeonEnd, objects);
        }
        ReqDailyQuestUpdateAll();
    }

    public void SetCompleteTrialTower()
    {
        // Marks the stage finished but does not recompute IsStageQuestSuccessed.
        IsFInishedStage = true;

        SFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutInt("1", StageManager.Instance.TrialTowerSeq);
        sfsObject.PutShort("2", (short)StageManager.Instance.m_QuestData.QuestCode);
        sfsObject.PutInt("3", 0);
        sfsObject.PutByte("4", SaveDataManager.Instance.SaveData.IsVIP ? (byte)1 : (byte)0);
        // Key "5" is whatever StageManager.StopTimeCount returns, read at the moment the request
        // is built.
        sfsObject.PutInt("5", StageManager.Instance.StopTimeCount());
        Protocol.TRIALTOWER_END.Send(onResponseTrialTowerEnd, sfsObject);
    }

    /// <summary>
    /// Flushes buffered daily counts as a chain of single requests. First, unfinished combo quests
    /// are cleared.
    /// </summary>
    public void ReqDailyQuestUpdateAll()
    {
        removeDailyQuest_ComboCount();

        short questCodeKey = 0;

        // Only the first nonzero entry is sent. Its response handler,
        // onResponseDailyQuestUpdateAll, calls this method again on success. For example, {101:3,
        // 205:7} sends 101, then 205, and the third call sends nothing.
        foreach (KeyValuePair<int, int> kvp in QuestMonsterCount)
        {
            short monsterCount = (short)kvp.Value;

            // Zero entries are neither sent nor removed.
            if (monsterCount != 0)
            {
                questCodeKey = (short)kvp.Key;

                SFSObject sfsObject = SFSObject.NewInstance();
                sfsObject.PutShort("1", questCodeKey);
                sfsObject.PutShort("2", monsterCount);
                Protocol.DAILY_QUEST_UPDATE.Send(onResponseDailyQuestUpdateAll, sfsObject);
                break;
            }
        }

        // The entry is removed as soon as it is sent, so a failed response does not resend it. On
        // failure the chain stops and the remaining entries stay buffered.
        if (questCodeKey != 0 && QuestMonsterCount.ContainsKey(questCodeKey))
            QuestMonsterCount.Remove(questCodeKey);
    }

    /// <summary>
    /// A combo quest below its target has its saved count set back to 0 and its buffered increments
    /// dropped. For example, 18 of 30 becomes 0, so combo progress does not carry over between
    /// stages.
    /// </summary>
    void removeDailyQuest_ComboCount()
    {
        List<int> keyList = new List<int>(3);
        foreach (KeyValuePair<int, int> kvp in SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic)
        {
            int questCode = kvp.Key;

            QuestData questData = QuestDataManager.Instance.GetQuest(questCode);
            if (questData != null && questData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.ComboCount
                && kvp.Value < questData.QuestCompletionValue1)
            {
                keyList.Add(questCode);
            }
        }
        // Changes are applied after the enumeration for the same reason as in CompleteQuest.
        foreach (int key in keyList)
        {
            SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic[key] = 0;

            if(QuestMonsterCount.ContainsKey(key))
                QuestMonsterCount.Remove(key);
        }
    }

    /// <summary>
    /// Sends the buffered count of one quest and removes it. Unlike the chain, this does not
    /// continue to other entries.
    /// </summary>
    public void ReqDailyQuestUpdate(int questCode_)
    {
        short questCodeKey = 0;

        if (QuestMonsterCount.ContainsKey(questCode_))
        {
            short monsterCount = (short)QuestMonsterCount[questCode_];

            if (monsterCount != 0)
            {
                questCodeKey = (short)questCode_;

                SFSObject sfsObject = SFSObject.NewInstance();
                sfsObject.PutShort("1", questCodeKey);
                sfsObject.PutShort("2", monsterCount);
                Protocol.DAILY_QUEST_UPDATE.Send(onResponseDailyQuestUpdate, sfsObject);
            }
        }

        if (questCodeKey != 0 && QuestMonsterCount.ContainsKey(questCodeKey))
            QuestMonsterCount.Remove(questCodeKey);
    }

    // Result에서 보상 보여주는 처리.
    IEnumerator ResultQuestClear(List<int> rewardList, bool canItemReward, bool isVip, int plusExp, int plusGold)
    {
        // Polls once per frame until the level-up window closes.
        while (UIManagerBase<LevelUpInfoManager>.IsVisible)
            yield return null;

        if (StageManager.Instance)
        {
            QuestData data = StageManager.Instance.m_QuestData;
            // Mission quests show a popup first and wait 3 seconds before the result window opens.
            if (data.QuestType == QUEST_TYPE.Mission)
            {
                // 미션 던전에서는 팝 처리
                MissionResultPopupManager.ShowPopup(data.QuestName, data.QuestIcon);
                yield return new WaitForSeconds(3f);
            }
        }

        // This message is shown when the server reports that item rewards could not be granted.
        if (!canItemReward)
            GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A723), string.Empty);

        // The result window is filled and shown only if ResultUIManager exists. Otherwise the
        // rewards are not shown.
        if (UIManagerBase<ResultUIManager>.Instance != null)
        {
            UIManagerBase<ResultUIManager>.Instance.m_ResultClearWindow.RewardItemList = rewardList;
            UIManagerBase<ResultUIManager>.Instance.IsVIP = isVip;
            UIManagerBase<ResultUIManager>.Instance.PlusExp = plusExp;
            UIManagerBase<ResultUIManager>.Instance.PlusGold = plusGold;

            UIManagerBase<ResultUIManager>.Instance.ShowWindow();
        }
    }

    #region Not Received Message
    /// <summary>
    /// Marks a quest as read. Repeat calls have no effect.
    /// </summary>
    public void ReadQuest(int questCode)
    {
        if (IsReadQuest(questCode))
            return;

        readQuestList.Add(questCode);
    }

    public bool IsReadQuest(int questCode)
    {
        return readQuestList.Contains(questCode);
    }

    public void ResetReadQuestList()
    {
        readQuestList.Clear();
    }
    #endregion

    #region on response quest
    /// <summary>
    /// A successful mission end response is parsed with the event dungeon end layout.
    /// </summary>
    void onMissionNewtworkEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            Debug.Log("보상 데이터.");
            onResponseEventDungeonEnd(isSuccess, sfsObject, rCode);
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

        /// <summary>
        /// Parses the normal stage end response. Keys "1", "2", "3", "6" and "10" are read without
        /// a presence check, while "4", "5", "7", "8" and "9" are optional.
        /// </summary>
        void onResponseQuestEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            //result objects
			DQuestInfo dQuestInfo = new DQuestInfo();
			// Fills a DQuestInfo from key "1" and calls its UpdateHelper.
			SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), dQuestInfo);
			dQuestInfo.UpdateHelper();

			ISFSObject charSFSObject = sfsObject.GetSFSObject("2");
			// The CharUpdateData is constructed only for its constructor's effect; the instance is
			// not kept.
			new CharUpdateData(charSFSObject);

            // 아이템 리워드 정보
			List<int> rewardList = new List<int>();
			// Each drop reward contributes its quest_drop_id to the list passed to the result
			// screen.
			ISFSArray dQuestDropRewardArray = sfsObject.GetSFSArray("3");
            for (int i = 0; i < dQuestDropRewardArray.Count; i++)
            {
                DQuestDropReward dQuestDropReward = new DQuestDropReward();
                SFSObjectUtil.setSFSObjectToObjectData(dQuestDropRewardArray.GetSFSObject(i), dQuestDropReward);
                rewardList.Add(dQuestDropReward.quest_drop_id);
            }


			if (sfsObject.ContainsKey("4"))
			{
				int ap = sfsObject.GetInt("4");
				Constants.DSLog.AddDebug("actionPoint", ap);
				ActionPointManager.Instance.ActionPoint = ap;
			}
			if (sfsObject.ContainsKey("5"))
			{
				long apRefreshTime = sfsObject.GetLong("5");
				Constants.DSLog.AddDebug("actionPointTime", apRefreshTime);
				ActionPointManager.Instance.ActionPointTime = apRefreshTime;
			}

            // The VIP flag counts as set only when the byte equals 1.
            bool isVip = sfsObject.GetByte("6") == 1;
            Constants.DSLog.AddDebug("isVip", isVip);

			if (sfsObject.ContainsKey("7"))
			{
				int tutorialEnum = sfsObject.GetInt("7");
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.TutorialEnum = (Constants.TutorialEnum)tutorialEnum;
            }

			int eventExp = 0;
			int eventGold = 0;
			if (sfsObject.ContainsKey("8"))
			{
				eventExp = sfsObject.GetInt("8");
                Constants.DSLog.AddDebug("eventExpPoint", eventExp);
			}
			if (sfsObject.ContainsKey("9"))
			{
				eventGold = sfsObject.GetInt("9");
                Constants.DSLog.AddDebug("eventGoldPoint", eventGold);
			}

            // TRUE: 아이템 리워드 가능. FALSE : 아이템 리워드 불가능. 장착할 카드에 도달하지 않았음.
            bool canItemReward = (sfsObject.GetByte("10") == 1);

			// 성과
			if (StageManager.Instance)
			{
				int chapterNum = StageManager.Instance.m_StageData.ChapterNumber;
				int stageNum = StageManager.Instance.m_StageData.StageNumber;
				int maxMonsterCount = StageManager.Instance.m_StageData.StageMaxMonster;

            	AchievementManager.Instance.UpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.Monster, chapterNum, maxMonsterCount);
				
	            AchievementManager.Instance.UpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.StageClear
	                                                        , StageManager.Instance.m_QuestData.QuestCode);
				
				// 스테이지 달성
				if (StageDataManager.Instance.StageCount(chapterNum) == stageNum)
				{
					switch (chapterNum)
                    {
					case 1:
						GoogleAchieveType.Chapter01AllClear.UpdateAchieve(1);
						break;
					case 2:
						GoogleAchieveType.Chapter02AllClear.UpdateAchieve(1);
						break;
					case 3:
						GoogleAchieveType.Chapter03AllClear.UpdateAchieve(1);
						break;
					case 4:
						GoogleAchieveType.Chapter04AllClear.UpdateAchieve(1);
						break;
					case 5:
						GoogleAchieveType.Chapter05AllClear.UpdateAchieve(1);
						break;
					case 6:
						GoogleAchieveType.Chapter06AllClear.UpdateAchieve(1);
						break;
					case 7:
						GoogleAchieveType.Chapter07AllClear.UpdateAchieve(1);
						break;
					case 8:
						GoogleAchieveType.Chapter08AllClear.UpdateAchieve(1);
						break;
					case 9:
						GoogleAchieveType.Chapter09AllClear.UpdateAchieve(1);
						break;
					case 10:
						GoogleAchieveType.Chapter10AllClear.UpdateAchieve(1);
						break;
					}
				}

				// 몬스터 킬.
				GoogleAchieveType.MonsterKill100.UpdateAchieve(maxMonsterCount);
				GoogleAchieveType.MonsterKill500.UpdateAchieve(maxMonsterCount);
				GoogleAchieveType.MonsterKill1000.UpdateAchieve(maxMonsterCount);
				GoogleAchieveType.MonsterKill10000.UpdateAchieve(maxMonsterCount);
			}

            // Item buffs are reset before the result coroutine starts.
            BuffManager.Instance.ResetBuffItem();

            StartCoroutine(ResultQuestClear(rewardList, canItemReward, isVip, eventExp, eventGold));
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

    /// <summary>
    /// Event dungeon end layout: "1" is copied into the saved event dungeon info, "2" is the
    /// character update, "3" is the int array of rewards, "4" and "5" are the optional action point
    /// values, "6" is VIP and "7" is the item reward flag.
    /// </summary>
    void onResponseEventDungeonEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo);
			ISFSObject charSFSObject = sfsObject.GetSFSObject("2");
			new CharUpdateData(charSFSObject);
            int[] array = sfsObject.GetIntArray("3");
            List<int> rewardList = new List<int>(array);

            if (sfsObject.ContainsKey("4"))
            {
                int ap = sfsObject.GetInt("4");
                Constants.DSLog.AddDebug("actionPoint", ap);
                ActionPointManager.Instance.ActionPoint = ap;
            }
            if (sfsObject.ContainsKey("5"))
            {
                long apRefreshTime = sfsObject.GetLong("5");
                Constants.DSLog.AddDebug("actionPointTime", apRefreshTime);
                ActionPointManager.Instance.ActionPointTime = apRefreshTime;
            }

            bool isVip = sfsObject.GetByte("6") == 1;
            Constants.DSLog.AddDebug("isVip", isVip);

            // TRUE: 아이템 리워드 가능. FALSE : 아이템 리워드 불가능. 장착할 카드에 도달하지 않았음.
            bool canItemReward = (sfsObject.GetByte("7") == 1);

            BuffManager.Instance.ResetBuffItem();
            // This layout carries no event experience or gold, so both are passed as 0.
            StartCoroutine(ResultQuestClear(rewardList, canItemReward, isVip, 0, 0));
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

    /// <summary>
    /// Trial tower end layout: "1" is the character update, "2" the rewards, "3" and "4" the
    /// optional action point values, "5" VIP, "6" and "7" the optional event experience and gold,
    /// "8" the item reward flag and "9" to "12" the scores.
    /// </summary>
    void onResponseTrialTowerEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            ISFSObject charSFSObject = sfsObject.GetSFSObject("1");
            var update = new CharUpdateData(charSFSObject);

            int[] array = sfsObject.GetIntArray("2");
            List<int> rewardList = new List<int>(array);
            
            if (sfsObject.ContainsKey("3"))
            {
                int ap = sfsObject.GetInt("3");
                Constants.DSLog.AddDebug("actionPoint", ap);
                ActionPointManager.Instance.ActionPoint = ap;
            }
            if (sfsObject.ContainsKey("4"))
            {
                long apRefreshTime = sfsObject.GetLong("4");
                Constants.DSLog.AddDebug("actionPointTime", apRefreshTime);
                ActionPointManager.Instance.ActionPointTime = apRefreshTime;
            }

            bool isVip = sfsObject.GetByte("5") == 1;
            Constants.DSLog.AddDebug("isVip", isVip);

			int eventExp = 0;
			int eventGold = 0;
			if (sfsObject.ContainsKey("6"))
			{
				eventExp = sfsObject.GetInt("6");
                Constants.DSLog.AddDebug("eventExpPoint", eventExp);
			}
			if (sfsObject.ContainsKey("7"))
			{
				eventGold = sfsObject.GetInt("7");
                Constants.DSLog.AddDebug("eventGoldPoint", eventGold);
			}

            // TRUE: 아이템 리워드 가능. FALSE : 아이템 리워드 불가능. 장착할 카드에 도달하지 않았음.
            bool canItemReward = (sfsObject.GetByte("8") == 1);

            int clearScore = sfsObject.GetInt("9");
            int clearTime = sfsObject.GetInt("10");
            int addScroe = sfsObject.GetInt("11");
            int totalScore = sfsObject.GetInt("12");
            // The score popup is filled in the callback after the tower result UI is shown. The
            // generic result coroutine starts right after, without waiting for it.
            UIManagerBase<TrialTowerResultUIManager>.ShowUI(true, () =>
                {
                    UIManagerBase<TrialTowerResultUIManager>.Instance.m_ResultPopupWindow.SetScore(clearScore, clearTime, addScroe, totalScore);
                });

            BuffManager.Instance.ResetBuffItem();
            StartCoroutine(ResultQuestClear(rewardList, canItemReward, isVip, eventExp, eventGold));
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

    /// <summary>
    /// The local count was already raised before sending, so success needs no action and only
    /// errors are reported.
    /// </summary>
    void onResponseDailyQuestUpdate(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (!isSuccess)
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

    /// <summary>
    /// Each successful reply triggers the next batch send, which keeps the ReqDailyQuestUpdateAll
    /// chain going until no nonzero entry remains.
    /// </summary>
    void onResponseDailyQuestUpdateAll(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
            ReqDailyQuestUpdateAll();
        else
            GlobalMessageBox.Show(rCode.Message, string.Empty);
    }
    #endregion on response quest

    /// <summary>
    /// This list must match removeEvent exactly. A source added here but not there would keep
    /// calling a destroyed manager.
    /// </summary>
    void addEvent()
    {
        // Quest
        setEventCompleteQuest(ref StageMonster.onQuestUpdate, true);
        setEventCompleteQuest(ref ComboCountManager.onQuestUpdate, true);
        setEventCompleteQuest(ref AttackButton.onQuestUpdate, true);
        setEventCompleteQuest(ref StageManager.onQuestUpdate, true);
        setEventCompleteQuest(ref PlayerHealth.onQuestUpdate, true);
        setEventCompleteQuest(ref PlayerAttack.onQuestUpdate, true);
        setEventCompleteQuest(ref SkillAnimation.onQuestUpdate, true);
        setEventCompleteQuest(ref ChatPopupInfoWindow.onQuestUpdate, true);
        setEventCompleteQuest(ref FriendUIManager.onQuestUpdate, true);
        setEventCompleteQuest(ref LeagueBattleResultPopupWindow.onQuestUpdate, true);
        setEventCompleteQuest(ref LetterWindow.onQuestUpdate, true);
        setEventCompleteQuest(ref WeaponShopInchantWindow.onQuestUpdate, true);
        setEventCompleteQuest(ref InventoryManager.onQuestUpdate, true);
        setEventCompleteQuest(ref LoadingManager.onQuestUpdate, true);
        setEventCompleteQuest(ref ResultBox.onQuestUpdate, true);
        setEventCompleteQuest(ref UsableItem.onQuestUpdate, true);
        setEventCompleteQuest(ref PlayerAI.onQuestUpdate, true);
        setEventCompleteQuest(ref UsableShopMakingWindow.onQuestUpdate, true);
        setEventCompleteQuest(ref UsableShopDisassembleWindow.onQuestUpdate, true);
        setEventCompleteQuest(ref EnemyAttack.onQuestUpdate, true);
        setEventCompleteQuest(ref OptionManager.onQuestUpdate, true);
        setEventCompleteQuest(ref PetManager.onQuestUpdate, true);
        setEventCompleteQuest(ref PetShopUIManager.onQuestUpdate, true);
    }

    void removeEvent()
    {
        // Quest
        setEventCompleteQuest(ref StageMonster.onQuestUpdate, false);
        setEventCompleteQuest(ref ComboCountManager.onQuestUpdate, false);
        setEventCompleteQuest(ref AttackButton.onQuestUpdate, false);
        setEventCompleteQuest(ref StageManager.onQuestUpdate, false);
        setEventCompleteQuest(ref PlayerHealth.onQuestUpdate, false);
        setEventCompleteQuest(ref PlayerAttack.onQuestUpdate, false);
        setEventCompleteQuest(ref SkillAnimation.onQuestUpdate, false);
        setEventCompleteQuest(ref ChatPopupInfoWindow.onQuestUpdate, false);
        setEventCompleteQuest(ref FriendUIManager.onQuestUpdate, false);
        setEventCompleteQuest(ref LeagueBattleResultPopupWindow.onQuestUpdate, false);
        setEventCompleteQuest(ref LetterWindow.onQuestUpdate, false);
        setEventCompleteQuest(ref WeaponShopInchantWindow.onQuestUpdate, false);
        setEventCompleteQuest(ref InventoryManager.onQuestUpdate, false);
        setEventCompleteQuest(ref LoadingManager.onQuestUpdate, false);
        setEventCompleteQuest(ref ResultBox.onQuestUpdate, false);
        setEventCompleteQuest(ref UsableItem.onQuestUpdate, false);
        setEventCompleteQuest(ref PlayerAI.onQuestUpdate, false);
        setEventCompleteQuest(ref UsableShopMakingWindow.onQuestUpdate, false);
        setEventCompleteQuest(ref UsableShopDisassembleWindow.onQuestUpdate, false);
        setEventCompleteQuest(ref EnemyAttack.onQuestUpdate, false);
        setEventCompleteQuest(ref OptionManager.onQuestUpdate, false);
        setEventCompleteQuest(ref PetManager.onQuestUpdate, false);
        setEventCompleteQuest(ref PetShopUIManager.onQuestUpdate, false);
    }

    /// <summary>
    /// The delegate is passed by ref because += and -= produce a new delegate that must be stored
    /// back into the static field. Without ref, only a local copy would change.
    /// </summary>
    void setEventCompleteQuest(ref Action<Constants.QuestEnum.E_CompletionCategory, string> action, bool isAdd)
    {
        if (isAdd)
            action += CompleteQuest;
        else
            action -= CompleteQuest;
    }
}

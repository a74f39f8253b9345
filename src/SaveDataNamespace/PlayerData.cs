/*
 * Groups one character's save state into nested data classes: inventory with costume options,
 * skill equips, achievements, quests, stages and the character profile. The PlayerData constructor
 * creates all of them empty. Costume option text runs from CostumeOptionDic through
 * GetCostumeStatusTextList, which lays out a fixed list of alternating stat name and value
 * strings, into GetCostumeStatusText, which joins them. Skill equips are kept in two four-slot
 * sets, addressed as a single eight-position range by SetEquipSkillDic and GetEquipSkill. Some
 * setters reach into shared singletons: counts refresh visible UI windows, Exp pushes into
 * CharacterManager, and GuildID fires SaveDataManager.OnChangeGuildID and an achievement update.
 */
using UnityEngine;


using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SaveDataNamespace
{
    /// <summary>
    /// SaveData 클래스가 Plist 데이터를 가진다면,
    /// PlayerData 클래스는 그 Plist를 스크립트에서 관리하는 유저데이터 클래스이다.
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// 월드보스 관련 정보 Data
        /// </summary>
        public WorldBossInfoData m_WorldBossInfoData;

        /// <summary>
        /// 유저의 난이도 별 스테이지 클리어 정보 Data
        /// </summary>
        public DCharEventDungeon m_EventDungeonInfo;

        /// <summary>
        /// 유저의 로그인 보상 정보 Data
        /// </summary>
        public DLoginBonus m_LoginBonus;

        public UserInventoryData m_UserInventoryData;
        public UserSkillData m_UserSkillData;
        public UserAchievementData m_UserAchievementData;
        public UserQuestData m_UserQuestData;
        public UserStageData m_UserStageData;
        public UserCharacterData m_UserCharacterData;

        /// <summary>
        /// Creates every sub-object, so a freshly built PlayerData has no null members.
        /// </summary>
        public PlayerData()
        {
            // PlayerData의 Default 생성
            m_WorldBossInfoData = new WorldBossInfoData();
            m_EventDungeonInfo = new DCharEventDungeon();
            m_LoginBonus = new DLoginBonus();
            m_UserInventoryData = new UserInventoryData();
            m_UserSkillData = new UserSkillData();
            m_UserAchievementData = new UserAchievementData();
            m_UserQuestData = new UserQuestData();
            m_UserStageData = new UserStageData();
            m_UserCharacterData = new UserCharacterData();
        }

        /// <summary>
        /// 데이터 변조 감지 시 에러 메시지를 띄우고 앱을 종료한다.
        /// </summary>
        public static void showError()
        {
            // Quitting is requested in two ways: from the message box button callback, and through
            // NetworkManager.Instance.AutoApplicationQuit(3f), which is called right after the box
            // is shown.
            Constants.Log("변조됨");
            GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A22), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), delegate(GameObject go)
            {
                Application.Quit();
            }, null, null);
            NetworkManager.Instance.AutoApplicationQuit(3f);
        }

        /// <summary>
        /// 유저 인벤토리 데이터
        /// </summary>
        public class UserInventoryData
        {
            /// <summary>
            /// Backing value for InventoryCount; write through the property so the inventory
            /// windows get refreshed.
            /// </summary>
            private int inventoryCount;
            public List<UserItemData> ItemList = new List<UserItemData>();
            public List<UserItemData> CostumeItemList = new List<UserItemData>();
            /// <summary>
            /// Holds one equipped item per EquipTarget key.
            /// </summary>
            public Dictionary<Constants.InvenEnum.EquipTarget, UserItemData> EquipItemDic = new Dictionary<Constants.InvenEnum.EquipTarget, UserItemData>();
            /// <summary>
            /// Keyed by item DB ID and maintained through AddCostumeOption and RemoveCostumeOption.
            /// </summary>
            private Dictionary<long, CostumeOption> costumeOptionDic = new Dictionary<long, CostumeOption>();

            public int InventoryPage
            {
                get
                {
                    // Twelve slots per page, rounded up: 13 gives 2. On an exact multiple of
                    // twelve (0 included) an extra page is added, limited to 1 to 10, so 0 gives
                    // 1, 24 gives 3 and 120 stays 10.
                    int page = (this.inventoryCount + 12 - 1) / 12;

                    // 모자르면 구매 슬롯이 필요하다는 표시가 되도록 남는 페이지를 보여준다.
                    if (this.inventoryCount % 12 == 0)
                        page = Mathf.Clamp(page + 1, 1, 10);

                    return page;
                }
            }

            public int InventoryCount
            {
                get
                {
                    return this.inventoryCount;
                }
                set
                {
                    // Each refresh is gated on its own UI being visible: the inventory content
                    // window, and the inventory panel inside the storage UI.
                    this.inventoryCount = value;
                    if (UIManagerBase<InventoryUIManager>.IsVisible)
                        UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();

                    if (UIManagerBase<StorageUIManager>.IsVisible)
                        UIManagerBase<StorageUIManager>.Instance.m_InventoryContentWindow.UpdateData();
                }
            }

            /// <summary>
            /// 코스튬 옵션 리스트 Key : 아이템DBID, Value : 코스튬 옵션 정보
            /// </summary>
            public Dictionary<long, CostumeOption> CostumeOptionDic
            {
                get { return this.costumeOptionDic; }
            }

            /// <summary>
            /// 코스튬 옵션 리스트 Add
            /// </summary>
            /// <param name="itemDBID"></param>
            /// <param name="options"></param>
            public void AddCostumeOption(long itemDBID, CostumeOption options)
            {
                // Removing first lets the Add below replace an existing entry instead of throwing
                // on a duplicate key.
                if (this.costumeOptionDic.ContainsKey(itemDBID))
                {
                    this.costumeOptionDic.Remove(itemDBID);
                }
                this.costumeOptionDic.Add(itemDBID, options);
            }

            /// <summary>
            /// 코스튬 옵션 리스트 Remove
            /// </summary>
            /// <param name="itemDBID"></param>
            public void RemoveCostumeOption(long itemDBID)
            {
                // Removing an ID that has no entry does nothing.
                if (this.costumeOptionDic.ContainsKey(itemDBID))
                {
                    this.costumeOptionDic.Remove(itemDBID);
                }
            }

            /// <summary>
            /// 코스튬 옵션 정보 획득
            /// </summary>
            /// <param name="itemDBID"></param>
            /// <returns></returns>
            public bool GetCostumeOption(long itemDBID, out Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> dic)
            {
                // dic stays null whenever false is returned; on success it is the OptionDic of the
                // stored entry.
                dic = null;
                if (this.costumeOptionDic.ContainsKey(itemDBID))
                {
                    dic = this.costumeOptionDic[itemDBID].OptionDic;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 코스튬 옵션 아이템 등급 반환
            /// </summary>
            /// <param name="itemDBID"></param>
            /// <param name="costumeGrade"></param>
            /// <returns></returns>
            public bool GetCostumeGrade(long itemDBID, out CostumeOption.E_CostumeGrade costumeGrade)
            {
                // Grade1 is only a placeholder for items without an entry, so check the return
                // value.
                costumeGrade = CostumeOption.E_CostumeGrade.Grade1;
                if (this.costumeOptionDic.ContainsKey(itemDBID))
                {
                    costumeGrade = this.costumeOptionDic[itemDBID].e_CostumeGrade;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 코스튬 옵션 스테이터스 텍스트 반환 (,로 계속해서 이어짐)
            /// </summary>
            /// <param name="itemDBID"></param>
            /// <param name="isKey"></param>
            /// <param name="isValue"></param>
            /// <param name="isLine"></param>
            /// <returns></returns>
            public string GetCostumeStatusText(long itemDBID, bool isKey = true, bool isValue = true, bool isLine = false)
            {
                // With neither names nor values requested there is nothing to join.
                if (!isKey && !isValue)
                    return string.Empty;

                StringBuilder builder = new StringBuilder(32);
                bool isSplit = false;


                // key = 초록=일반, 보라색 옵션 ex) 힘
                // value = +0
                foreach (string s in this.GetCostumeStatusTextList(itemDBID))
                {
                    // The list alternates name, value, name, value, so toggling isSplit treats the
                    // 1st, 3rd, 5th and 7th entries as names and the rest as values. Example: a
                    // name followed by "+5%" yields the name with +5% directly after it. An item
                    // with options always gives eight entries, so isLine adds four line breaks
                    // even when the trailing pairs are empty strings.
                    isSplit = !isSplit;
                    if (isSplit)
                    {
                        if (isKey)
                            builder.Append(s);
                        continue;
                    }
                    else
                    {
                        if (isValue)
                            builder.Append(s);
                        if (isLine)
                            builder.AppendLine();
                    }
                }

                return builder.ToString();
            }

            /// <summary>
            /// 코스튬 옵션 스테이터스 텍스트 반환 (,로 계속해서 이어짐)
            /// </summary>
            /// <param name="costumeDIc"></param>
            /// <param name="isKey"></param>
            /// <param name="isValue"></param>
            /// <param name="isLine"></param>
            /// <returns></returns>
            public string GetCostumeStatusText(Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> costumeDIc, bool isKey = true, bool isValue = true, bool isLine = false)
            {
                // Joins the same way as the item-ID overload, but reads the option dictionary
                // passed in instead of looking one up.
                if (!isKey && !isValue)
                    return string.Empty;

                StringBuilder builder = new StringBuilder(32);
                bool isSplit = false;


                // key = 초록=일반, 보라색 옵션 ex) 힘
                // value = +0
                foreach (string s in this.GetCostumeStatusTextList(costumeDIc))
                {
                    isSplit = !isSplit;
                    if (isSplit)
                    {
                        if (isKey)
                            builder.Append(s);
                        continue;
                    }
                    else
                    {
                        if (isValue)
                            builder.Append(s);
                        if (isLine)
                            builder.AppendLine();
                    }
                }

                return builder.ToString();
            }

            /// <summary>
            /// 코스튬 옵션 스테이터스 텍스트 리스트
            /// </summary>
            /// <param name="itemDBID"></param>
            /// <param name="isColor"></param>
            /// <returns></returns>
            public List<string> GetCostumeStatusTextList(long itemDBID, bool isColor = true)
            {

                Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> dic = null;
                // Items without an entry get an empty list with no padding, unlike the eight-entry
                // list built when options exist; the joined text is then empty.
                if (this.GetCostumeOption(itemDBID, out dic))
                {
                    return this.GetCostumeStatusTextList(dic, isColor);
                }


                // empty Data            
                return new List<string>();
            }

            /// <summary>
            /// 코스튬 옵션 스테이터스 텍스트 리스트
            /// </summary>
            /// <param name="costumeDIc"></param>
            /// <param name="isColor"></param>
            /// <returns></returns>
            public List<string> GetCostumeStatusTextList(Dictionary<Constants.ItemEnum.E_COSTUME_OPTION_GRADE, List<Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>>> costumeDIc, bool isColor = true)
            {
                // Fixed layout of eight empty strings, room for four name/value pairs. new
                // List<string>(8) has a Capacity of exactly 8, so the loop adds eight entries.
                List<string> statusTextList = new List<string>(8);
                for (int i = 0; i < statusTextList.Capacity; ++i)
                    statusTextList.Add(string.Empty);

                string colorString;
                string statusString;
                // Starts at -1 so the pre-increments below put the first name at 0 and its value
                // at 1.
                int index = -1;

                // key = 초록=일반, 보라색 옵션 ex) 힘
                // value = +0
                foreach (var optionList in costumeDIc)
                {
                    foreach (Tuple<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> tupleData in optionList.Value)
                    {
                        // Stats with a zero value are skipped and take no slots.
                        if (tupleData.Item2 == 0f)
                            continue;

                        // NORMAL grade options get one NGUI color tag and every other grade
                        // another; the tag is prepended only when isColor is true.
                        if (optionList.Key == Constants.ItemEnum.E_COSTUME_OPTION_GRADE.NORMAL)
                            colorString = "[00AFDA]";
                        else
                            colorString = "[70309F]";


                        // Each listed stat type maps to a localized name. Unknown types get an
                        // empty name but still use a name slot and a value slot.
                        switch (tupleData.Item1)
                        {
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.STR:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A6);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.INT:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A7);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.CON:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A8);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.HP:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A9);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.MP:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A10);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.HPRegen:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A11);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.MPRegen:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A12);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.Critical:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A13);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.SkillAtk:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A14);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.MoveSpeed:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A15);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.NeedMPDecPer:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A16);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.PvPATK:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A17);
                                break;
                            case Constants.ItemEnum.E_COSTUME_STATUS_TYPE.PvPDEF:
                                statusString = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A18);
                                break;
                            default:
                                statusString = string.Empty;
                                break;

                        }

                        // Writes past the eighth entry are dropped, so only the first four nonzero
                        // stats in enumeration order appear.
                        if (++index < statusTextList.Count)
                            statusTextList[index] = isColor ? (colorString + statusString) : statusString;

                        if (++index < statusTextList.Count)
                            statusTextList[index] = "+" + (Mathf.RoundToInt(tupleData.Item2 * 100f)) + "%";
                    }
                }


                return statusTextList;
            }

            /// <summary>
            /// 사용한 코스튬 옵션 아이템인지 여부 확인
            /// </summary>
            /// <param name="itemDBID"></param>
            /// <returns></returns>
            public bool IsCostumeSealed(long itemDBID)
            {
                if (this.costumeOptionDic.ContainsKey(itemDBID))
                {
                    // Sealed means an entry exists but no longer has options; item IDs without an
                    // entry are not sealed.
                    return !this.costumeOptionDic[itemDBID].HasOption;
                }

                return false;
            }
        }

        /// <summary>
        /// 유저 스킬 데이터
        /// </summary>
        public class UserSkillData
        {
            private int skillPoint;
            /// <summary>
            /// Two equip sets of four slots each, keyed 1 to 4. DefaultSkillSlot decides which one
            /// EquipSkillDic exposes.
            /// </summary>
            private Dictionary<int, int> equipSkillDic_1 = new Dictionary<int, int>(4);
            private Dictionary<int, int> equipSkillDic_2 = new Dictionary<int, int>(4);


            public List<int> LearnSkillList = new List<int>();

            public List<GuildSkill> GuildSkillList = new List<GuildSkill>();

            /// <summary>
            /// 스킬 포인트
            /// </summary>
            public int SkillPoint
            {
                get { return this.skillPoint; }
                set { this.skillPoint = value; }
            }

            /// <summary>
            /// 기본 스킬 슬롯 여부
            /// </summary>
            public bool DefaultSkillSlot
            {
                get;
                set;
            }

            /// <summary>
            /// 장착한 스킬 Dictionary
            /// </summary>
            public Dictionary<int, int> EquipSkillDic
            {
                // true selects the first set, false the second.
                get { return this.DefaultSkillSlot ? equipSkillDic_1 : equipSkillDic_2; }
            }

            /// <summary>
            /// Swap되는 스킬을 대체
            /// </summary>
            public void UpdateEquipedSkillDic(int newSkillCode)
            {
                int key = -1;

                // The new skill's definition decides whether it qualifies, and its SkillNum is the
                // match key for the slot to replace.
                SkillData.Skill s = SkillDataManager.Instance.GetSkill(newSkillCode);
                // Only Active skills are handled; any other type leaves both sets untouched.
                if (s.E_type != Constants.SkillEnum.E_SKILL_TYPE.Active)
                    return;

                // 장착 스킬에서 Swap할 스킬 대체
                SkillData.Skill equipS;
                // Finds the first slot in the first set whose skill has the same SkillNum and puts
                // the new code there. The second set is searched separately below, so a skill
                // equipped in both sets is replaced in both.
                foreach (KeyValuePair<int, int> pair in this.equipSkillDic_1)
                {
                    equipS = SkillDataManager.Instance.GetSkill(pair.Value);
                    if (s.SkillNum == equipS.SkillNum)
                    {
                        key = pair.Key;
                        break;
                    }
                }

                // With no match the first set is left unchanged.
                if (key != -1)
                    this.equipSkillDic_1[key] = newSkillCode;


                // Reset so a match in the first set cannot cause a write into the second.
                key = -1;

                foreach (KeyValuePair<int, int> pair in this.equipSkillDic_2)
                {
                    equipS = SkillDataManager.Instance.GetSkill(pair.Value);
                    if (s.SkillNum == equipS.SkillNum)
                    {
                        key = pair.Key;
                        break;
                    }
                }

                if (key != -1)
                    this.equipSkillDic_2[key] = newSkillCode;
            }



            /// <summary>
            /// Dictionary.Add : index = 0~7
            /// </summary>
            /// <param name="index"></param>
            /// <param name="skillNum"></param>
            public void SetEquipSkillDic(int index, int skillNum)
            {
                // Zero means an empty slot and is not stored; GetEquipSkill later reports 0 for
                // the missing key.
                if (skillNum == 0)
                    return;

                // Indices 0-3 go to the first set as keys 1-4 and indices 4-7 to the second as
                // keys 1-4, so index 5 becomes key 2 of the second set. Dictionary.Add throws on a
                // repeated key, so call ResetEquipSkillDic before loading a layout again.
                if (index < 4)
                    this.equipSkillDic_1.Add((index + 1), skillNum);
                else
                    this.equipSkillDic_2.Add((index - 3), skillNum);
            }

            public int[] GetEquipSkill()
            {
                // Reverses SetEquipSkillDic: flattens both sets back into eight positions in the
                // same order, with 0 where a key is absent. Example: first set {1:101} and second
                // set {2:205} give [101,0,0,0,0,205,0,0].
                int[] equipSkillArray = new int[8];

                int key = 0;
                for (int i = 0; i < equipSkillArray.Length; i++)
                {
                    if (i < 4)
                    {
                        key = i + 1;
                        equipSkillArray[i] = this.equipSkillDic_1.ContainsKey(key) ? this.equipSkillDic_1[key] : 0;
                    }
                    else
                    {
                        key = i - 3;
                        equipSkillArray[i] = this.equipSkillDic_2.ContainsKey(key) ? this.equipSkillDic_2[key] : 0;
                    }
                }

                return equipSkillArray;
            }

            /// <summary>
            /// 장착한 스킬정보 초기화
            /// </summary>
            public void ResetEquipSkillDic()
            {
                // Clearing both sets lets SetEquipSkillDic add a fresh layout without
                // duplicate-key failures.
                this.equipSkillDic_1.Clear();
                this.equipSkillDic_2.Clear();
            }

        }

        /// <summary>
        /// 유저 업적 데이터
        /// </summary>
        public class UserAchievementData
        {
            /// <summary>
            /// Both collections start empty; the property setters swap in the given instances
            /// rather than copying their contents.
            /// </summary>
            private List<int> achievementCompleteList = new List<int>();
            private Dictionary<int, int> achievementCountDic = new Dictionary<int, int>();

            /// <summary>
            /// 클리어한 업적 리스트
            /// </summary>
            public List<int> AchievementCompleteList
            {
                get { return this.achievementCompleteList; }
                set { this.achievementCompleteList = value; }
            }

            /// <summary>
            /// 업적별 달성치 정보 Dictionary Key: AchievementNum, Value: Count
            /// </summary>
            public Dictionary<int, int> AchievementCountDic
            {
                get { return achievementCountDic; }
                set { achievementCountDic = value; }
            }
        }

        /// <summary>
        /// 유저 퀘스트 정보 데이터
        /// </summary>
        public class UserQuestData
        {
            /// <summary>
            /// 일일퀘스트 달성정보 Dictionary Key: QuestType, Value: QuestCount
            /// </summary>
            public Dictionary<int, int> QuestOfDailyCountDic = new Dictionary<int, int>(3);

            /// <summary>
            /// 일일퀘스트 보상정보 Dictionary Key: QuestType, Value: RewardPoint
            /// </summary>
            public Dictionary<int, int> QuestOfDailyRewardDic = new Dictionary<int, int>(3);

            /// <summary>
            /// 시대 퀘스트 달성 정보 Dictionary Key: chapterData(시대 / 챕터 / 스테이지) Value: 퀘스트 Number (Center, Wing, Exp, Count)
            /// </summary>
            public Dictionary<ChapterData, QuestNumberData> QuestCompleteDic = new Dictionary<ChapterData, QuestNumberData>();
        }

        /// <summary>
        /// 유저 스테이지 정보 데이터
        /// </summary>
        public class UserStageData
        {
            private int finalClearInfinityTowerFloor;
            private int infinityTowerMaxScore;
            private double infinityTowerMinClearTime;

            public Dictionary<int, List<int>> ClearStageDic = new Dictionary<int, List<int>>();
            private Dictionary<byte, ChapterData> initStageDic = new Dictionary<byte, ChapterData>();

            /// <summary>
            /// 무한의탑 데이터, 해당 층 별의 갯수
            /// </summary>
            public Dictionary<int, int> InfinityTowerFloorStarCountDic = new Dictionary<int, int>();

            /// <summary>
            /// 무한의 탑 최단 기록 층수
            /// </summary>
            public int FinalClearInfinityTowerFloor
            {
                get { return finalClearInfinityTowerFloor; }
                set { finalClearInfinityTowerFloor = value; }
            }

            /// <summary>
            /// 무한의 탑 유저 최고점수
            /// 무한의 탑에서 획득 별갯수에 따라 만점 : 50, 별3개 20(보너스 시간), 별2개 10, 별1개 5) * 층별에 따른 배수 )
            /// </summary>
            public int InfinityTowerMaxScore
            {
                get { return this.infinityTowerMaxScore; }
                set
                {
                    // The score can only go up: setting 30 and then 20 leaves 30.
                    if (value > this.infinityTowerMaxScore)
                        this.infinityTowerMaxScore = value;
                }
            }

            /// <summary>
            /// 무한의 탑 최소 클리어 타임
            /// </summary>
            public double InfinityTowerMinClearTime
            {
                get { return this.infinityTowerMinClearTime; }
                set
                {
                    // A stored value of 0 or less counts as no record and is always replaced;
                    // after that only a shorter time is kept. Example: 0, then 95.5 stores 95.5,
                    // 120 is ignored, and 80 replaces it.
                    if (this.infinityTowerMinClearTime <= 0d || value < this.infinityTowerMinClearTime)
                        this.infinityTowerMinClearTime = value;
                }
            }


            /// <summary>
            /// 초기 스테이지 세팅 Dictionary.Add
            /// Key : BattleLevelData.E_DungeonType
            /// Value : Chapter, Stage
            /// </summary>
            /// <param name="dungeonType"></param>
            /// <param name="chapter"></param>
            /// <param name="stage"></param>
            public void SetInitStage(byte dungeonType, int chapter, int stage)
            {
                // Removing before Add replaces an existing setting instead of throwing on a
                // duplicate key.
                if (this.initStageDic.ContainsKey(dungeonType))
                    this.initStageDic.Remove(dungeonType);

                this.initStageDic.Add(dungeonType, new ChapterData(chapter, stage));
            }

            public ChapterData GetInitStage(byte dungeonType)
            {
                // Unknown dungeon types get a new default ChapterData rather than null.
                if (this.initStageDic.ContainsKey(dungeonType))
                    return this.initStageDic[dungeonType];
                else
                    return new ChapterData();
            }
        }

        /// <summary>
        /// 유저 캐릭터 정보 데이터
        /// </summary>
        public class UserCharacterData
        {
            private int exp;
            private Constants.ChainComboEnum.E_Class e_class;
            private string userName;

            private int gold;
            private int buddyPoint;
            private int honorPoint;

            /// <summary>
            /// 튜토리얼 진행 정도
            /// </summary>
            private Constants.TutorialEnum tutorialEnum;

            /// <summary>
            /// One flag per string key; the DirectionDic setter replaces the whole dictionary.
            /// </summary>
            private Dictionary<string, bool> directionDic = new Dictionary<string, bool>();

            private int face;
            private int hair;
            public byte HairColor;
            private Constants.GuildEnum.E_GuildPosition guildPosition;
            private int guildID;
            public UserCharacterData()
            {
                // UserName starts empty, so it is not null on a new instance.
                this.UserName = string.Empty;
            }

            /// <summary>
            /// 캐릭터 경험치 정보
            /// </summary>
            public int Exp
            {
                get { return this.exp; }
                set
                {
                    this.exp = value;
                    // The new value is copied into the live character status only when
                    // CharacterManager, its status and SaveDataManager's m_PlayerData exist and
                    // the value is nonzero. Setting 0 therefore leaves the live status unchanged.
                    if (CharacterManager.Instance != null && SaveDataManager.Instance.m_PlayerData != null && CharacterManager.Instance.m_CharacterStatus != null && this.Exp != 0)
                    {
                        CharacterManager.Instance.m_CharacterStatus.Exp = this.Exp;
                    }
                }
            }

            /// <summary>
            /// 캐릭터 직업
            /// </summary>
            public Constants.ChainComboEnum.E_Class Class
            {
                get { return this.e_class; }
                set { this.e_class = value; }
            }

            /// <summary>
            /// 캐릭터 이름
            /// </summary>
            public string UserName
            {
                get { return this.userName; }
                set { this.userName = value; }
            }

            /// <summary>
            /// 유저의 Gold 정보
            /// </summary>
            public int Gold
            {
                get { return gold; }
                set
                {
                    this.gold = value;
                }
            }

            /// <summary>
            /// 유저의 Buddy포인트 정보
            /// </summary>
            public int BuddyPoint
            {
                get { return buddyPoint; }
                set
                {
                    this.buddyPoint = value;
                }
            }

            /// <summary>
            /// 유저의 명예 포인트 정보
            /// </summary>
            public int HonorPoint
            {
                get { return honorPoint; }
                set
                {
                    this.honorPoint = value;
                }
            }

            /// <summary>
            /// 캐릭터 Id
            /// </summary>
            public int CharacterID { get; set; }

            /// <summary>
            /// 튜토리얼 enum
            /// 비트 연산자로 튜토리얼 완료 여부를 파악한다.
            /// </summary>
            public Constants.TutorialEnum TutorialEnum
            {
                get { return this.tutorialEnum; }
                set
                {
                    // TutorialEnum is a bit set. Any value with the Skip bit set is stored as ALL,
                    // so every tutorial counts as done whatever the other bits are.
                    if ((value & Constants.TutorialEnum.Skip) == Constants.TutorialEnum.Skip)
                        this.tutorialEnum = Constants.TutorialEnum.ALL;
                    else
                        this.tutorialEnum = value;
                }
            }

            /// <summary>
            /// 각 이벤트 방향을 출력하기위한 binary form
            /// </summary>
            public Dictionary<string, bool> DirectionDic
            {
                get { return directionDic; }
                set { directionDic = value; }
            }


            public int SendBuddyCount { get; set; }

            public bool IsLeagueFinished { get; set; }

            /// <summary>
            /// 리그 클리어 상황을 마왕성채크 UI에 보여주기 위한 값!
            /// </summary>
            public int LeagueInviteCount { get; set; }

            public int Level { get; set; }

            /// <summary>
            /// 메인 캐릭터인지 여부
            /// </summary>
            public bool IsLeaderCharacter
            {
                // Compares against MainCharacterID in SaveDataManager's SaveData, so the result
                // follows changes to the main character without any change to this object.
                get { return SaveDataManager.Instance.SaveData.MainCharacterID == CharacterID; }
            }

            public byte QuestStep { get; set; }

            public bool IsFreeSkillInitUsed { get; set; }

            public byte EventServerStep { get; set; }

            public long DeleteWaitTime { get; set; }

            public bool isTrialTowerChar { get; set; }

            /// <summary>
            /// Face / 0 이면 기본, 각 직업에서 정해주고 있다.
            /// </summary>
            public int Face
            {
                get
                {
                    // A stored 0 means the job's default face, looked up from Class on every read,
                    // so the default depends on Class being set.
                    if (face == 0)
                        return JobSystem.BaseJob.GetJob(Class).GetDefaultFaceCode();
                    else
                        return face;
                }
                // Assigning 0 goes back to the job default.
                set { face = value; }
            }


            /// <summary>
            /// Hair / 0 이면 기본, 각 직업에서 정해주고 있다.
            /// </summary>
            public int Hair
            {
                get
                {
                    // Same rule as Face: 0 means the job's default hair code, looked up from
                    // Class.
                    if (hair == 0)
                        return JobSystem.BaseJob.GetJob(Class).GetDefaultHairCode();
                    else
                        return hair;
                }
                set { hair = value; }
            }

            /// <summary>
            /// 길드 포지션
            /// </summary>
            public Constants.GuildEnum.E_GuildPosition GuildPosition
            {
                get
                {
                    return guildPosition;
                }
                set
                {
                    guildPosition = value;
                }
            }

            /// <summary>
            /// 유저가 소속된 길드ID
            /// </summary>
            public int GuildID
            {
                get { return this.guildID; }
                set
                {
                    this.guildID = value;

                    // Listeners get the new ID on every assignment, including repeats of the same
                    // value.
                    if (SaveDataManager.Instance.OnChangeGuildID != null)
                        SaveDataManager.Instance.OnChangeGuildID(this.guildID);

                    // Any positive ID counts as guild membership and reports JoinGuild progress of
                    // 1 each time it is set.
                    if (this.guildID > 0)
                    {
                        GoogleAchieveType.JoinGuild.UpdateAchieve(1);
                    }
                }
            }
        }
    }
}

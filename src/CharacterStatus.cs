/*
 * Computes and holds the final character stats for either the local player or an AI companion
 * tagged "AIPlayer". For the local player, Init loads saved experience through the Exp setter,
 * which encrypts it, raises the level when the level table allows and refreshes the UI. ReadStatus
 * then sums equipment, costume options, learned passives, timed buffs, party, pet and guild skills
 * into FinalStatus. For an AI, ReadStatusFriend does the same from a FriendData. Buff and
 * pet-skill timers run as named coroutines that re-run the matching read method when they start
 * and when they expire, and listeners are told through OnResetPlayerStatus, OnResetAIPlayerStatus
 * and OnActiveBuffSkillDuration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SaveDataNamespace;

public class CharacterStatus : MonoBehaviour
{
    // <이벤트 델리게이트>
    public static Action onLevelUP;

    // <데이터>
    private byte[] level;
    /// <summary>
    /// Level and experience are kept only in encrypted byte form; read and write them through
    /// m_level and Exp.
    /// </summary>
    private byte[] exp;
    // <장착 장비>
    private ItemData.EquipItem weapon;
    private ItemData.EquipItem shield;
    private ItemData.EquipItem earring;
    private ItemData.EquipItem earring2;
    private ItemData.EquipItem ring;
    private ItemData.EquipItem ring2;
    private ItemData.EquipItem armor;
    private ItemData.EquipItem costumeWeapon;
    private ItemData.EquipItem costumeArmor;
    private ItemData.EquipItem costumeHemlet;
    private ItemData.EquipItem costumeBack;
    /// <summary>
    /// Sum of all equipped items, rebuilt on each ReadStatus or ReadStatusFriend call.
    /// </summary>
    public ItemData.EquipItem eitem;
    /// <summary>
    /// Level base stats from StatusDataManager. ReadStatus sets its Block to 0 when no shield is
    /// equipped, and both read methods stop early if the lookup returns null.
    /// </summary>
    [HideInInspector]
    public CharacterStatusData BasicCharStatus;
    private SkillData.Passive passive;
    private PetData petData;
    private PetData.PetSkill petSkill;

    // <기타 변수>
    private FinalCharacterStatusData status = new FinalCharacterStatusData();
    /// <summary>
    /// Database IDs of the equipped costume items, collected by ReadStatus to look up their costume
    /// options.
    /// </summary>
    private List<long> costumeDBIDList = new List<long>();
    /// <summary>
    /// Three timed pet-skill slots with keys 0 to 2, where null means empty. Awake creates the keys
    /// so that the reads in ReadStatus never miss one.
    /// </summary>
    private Dictionary<int, PetData.PetSkill> activePetSkillDic = new Dictionary<int, PetData.PetSkill>();
    /// <summary>
    /// Running buffs, each removed by its own checkActiveBuffSkill timer; List.Add allows the same
    /// skill to appear twice.
    /// </summary>
    private List<SkillData.Active> activeBuffList = new List<SkillData.Active>();
    private PlayerHealth playerHealth;
    private PlayerMovement playerMovement;
    private AdvancedMovement advancedMovement;

    public Action OnResetPlayerStatus;
    public Action OnResetAIPlayerStatus;
    public Action<SkillData.Active, float> OnActiveBuffSkillDuration;

    /// <summary>
    /// With nothing stored, this reads as level 1; if decryption fails, it shows the error and
    /// reads as 0. Setting it re-encrypts the value.
    /// </summary>
    private int m_level
    {
        get
        {
            if (level == null)
                return 1;

            try
            {
                return EncryptDecrypt.DecryptToInt32(level);
            }
            catch
            {
                PlayerData.showError();
                return 0;
            }
        }
        set
        {
            level = EncryptDecrypt.Encrypt(value);
        }
    }

    public int Level { get { return m_level; } }

    /// <summary>
    /// Reads 0 when nothing is stored, and 0 after showing the error when decryption fails.
    /// </summary>
    public int Exp
    {
        get
        {
            if (exp == null)
                return 0;

            try
            {
                return EncryptDecrypt.DecryptToInt32(exp);
            }
            catch
            {
                PlayerData.showError();
                return 0;
            }
        }
        set
        {
            // Value 값을 Encrypt로 만들어서 exp에 담습니다.
            exp = EncryptDecrypt.Encrypt(value);

            // 현재 경험치에 맞는 레벨이 더 높으면 레벨업시킵니다.
            setLevel();

            // 경험치가 변하는 경우에는 UI 갱신을 해줍니다.
            if (UIManagerBase<BattleUIManager>.Instance != null)
                UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.UpdateData();
            if (MissionUIManager.Instance != null)
                MissionUIManager.Instance.m_ExpWindow.UpdateData();
        }
    }

    /// <summary>
    /// Objects tagged "AIPlayer" take the friend path: buff and pet timers re-run ReadStatusFriend
    /// instead of ReadStatus.
    /// </summary>
    private bool isAI
    {
        get
        {
            return tag.Equals("AIPlayer");
        }
    }

    public FinalCharacterStatusData FinalStatus
    {
        get
        {
            return status;
        }
    }

    /// <summary>
    /// Write-only. A new pet clears the three active pet-skill slots and their timers without
    /// recalculating stats; the next read picks up the new pet's passives.
    /// </summary>
    public PetData m_PetData
    {
        set
        {
            petData = value;
            onChangePet();
        }
    }

    // <함수>
    void OnDisable()
    {
        // Mirrors the subscription in Start. Removing a handler that was never added, as for a
        // MultiPlayer-tagged object, leaves the event unchanged.
        if (!isAI)
            onLevelUP -= OnLevelUP;
    }

    void Awake()
    {
        playerHealth = GetComponent<PlayerHealth>();
        playerMovement = GetComponent<PlayerMovement>();
        advancedMovement = GetComponent<AdvancedMovement>();

        // 펫 스킬 딕셔너리 입력
        activePetSkillDic.Add(0, null);
        activePetSkillDic.Add(1, null);
        activePetSkillDic.Add(2, null);
    }


    void Start()
    {
        // AI and MultiPlayer objects are not initialised from save data here and never subscribe
        // to the level-up event.
        if (!isAI && !tag.Equals("MultiPlayer"))
        {
            Init();
            onLevelUP += OnLevelUP;
        }
    }

    /// <summary>
    /// Makes the first Exp assignment, made by Init when it loads saved experience, raise the level
    /// without firing onLevelUP, so a loaded save plays no level-up effects.
    /// </summary>
    private bool first = true;
    void setLevel()
    {
        if (!isAI)
        {
            // The level is only ever raised here; a table level equal to or lower than the current
            // one changes nothing. Example: at level 5, experience that maps to 7 sets 7 and fires
            // onLevelUP once, not once per level.
            int nextlevel = StatusDataManager.Instance.GetLevel(Exp, Constants.ChainComboEnum.E_Class.NONE);
            if (nextlevel > m_level)
            {
                m_level = nextlevel;
                if (!first)
                {
                    if (onLevelUP != null)
                        onLevelUP();
                }
            }
            first = false;
        }
    }

    /// <summary>
    /// Handler on the static onLevelUP event, so every subscribed instance reacts whenever any
    /// instance levels up.
    /// </summary>
    void OnLevelUP()
    {
        if (StageManager.Instance != null)
        {
            // In the popup, gold is FinalGold plus the quest's reward gold. The EXP line appears
            // only when IsFirst is true and is hidden otherwise.
            GameObject go = Instantiate(CharacterManager.Instance.GetEffects("Level UP Text"), CharacterManager.Instance.PlayerTransform.position, Quaternion.identity) as GameObject;

            foreach (tk2dTextMesh text in go.GetComponentsInChildren<tk2dTextMesh>())
            {
                switch (text.name)
                {
                    case "Exp":
                        if (StageManager.Instance.IsFirst)
                        {
                            text.text = "+EXP " + StageManager.Instance.m_QuestData.RewardExp;
                            text.ForceBuild();
                        }
                        else
                        {
                            text.gameObject.SetActive(false);
                        }
                        break;
                    case "Gold":
                        text.text = "+GOLD " + (StageManager.Instance.FinalGold + StageManager.Instance.m_QuestData.RewardGold);
                        text.ForceBuild();
                        break;
                }
            }
        }

        // 업적 갱신
        AchievementManager.Instance.UpdateLevelAchievement(m_level);

        // 친구 정보 갱신
        UIManagerBase<ChatUIManager>.Instance.m_ChatTownUserListWindow.AddOrUpdateMyInfo();

        // 레벨이 올랐으므로 스텟 계산을 해줍니다.
        ReadStatus();
    }


    public void Init()
    {
        if (!isAI && !tag.Equals("MultiPlayer"))
        {
            BuffSkillReset(false);
            PetSkillReset(false);

            Constants.Log("Status Init");
            // Assigning Exp rather than the field runs setLevel, so the level is derived from
            // saved experience before ReadStatus uses it.
            Exp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;

            // 스테이터스 갱신
            ReadStatus();
        }
    }

    /// <summary>
    /// Notifies listeners with (null, 0) so they can clear their buff display, and stops every
    /// running buff timer at once. Pass false to skip the recalculation, as Init does before its
    /// own ReadStatus.
    /// </summary>
    public void BuffSkillReset(bool isStatusRead = true)
    {
        activeBuffList.Clear();
        if (OnActiveBuffSkillDuration != null)
            OnActiveBuffSkillDuration(null, 0);
        StopCoroutine("checkActiveBuffSkill");
        if (isStatusRead)
        {
            if (isAI)
                ReadStatusFriend(GetComponent<FriendData>());
            else
                ReadStatus();
        }
    }

    /// <summary>
    /// StopCoroutine by name stops the timers of all three slots together, not just one.
    /// </summary>
    public void PetSkillReset(bool isStatusRead = true)
    {
        activePetSkillDic[0] = null;
        activePetSkillDic[1] = null;
        activePetSkillDic[2] = null;
        StopCoroutine("checkActivePetSkill");
        if (isStatusRead)
        {
            if (isAI)
                ReadStatusFriend(GetComponent<FriendData>());
            else
                ReadStatus();
        }
    }

    /// <summary>
    /// 자신의 스테이터스 정보를 읽어들입니다.
    /// </summary>
    public void ReadStatus(bool reset = true, bool isVirtualLevelUp = false)
    {
        // For the local player this needs BattleUIManager and uses its VirtualLevel rather than
        // m_level.
        int level = isAI ? m_level : UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel;  // 임시 레벨로 표시하는것으로 변경 (임시레벨체크)

        // 무기
        weapon = shield = earring = earring2 = ring = ring2 = armor = costumeArmor = costumeBack = costumeHemlet = costumeWeapon = new ItemData.EquipItem();
        costumeDBIDList.Clear();
        // Only costume slots record their DB ID, because costume options are looked up by item ID.
        foreach (KeyValuePair<Constants.InvenEnum.EquipTarget, UserItemData> keyVal in SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic)
        {
            switch (keyVal.Key)
            {
                case Constants.InvenEnum.EquipTarget.Earring1:
                    earring = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.Earring2:
                    earring2 = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.Ring1:
                    ring = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.Ring2:
                    ring2 = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.Weapon:
                    weapon = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.Armor:
                    armor = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.Shield:
                    shield = keyVal.Value.GetItemData as ItemData.EquipItem;
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeWeapon:
                    costumeWeapon = keyVal.Value.GetItemData as ItemData.EquipItem;
                    costumeDBIDList.Add(keyVal.Value.ItemDBID);
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeArmor:
                    costumeArmor = keyVal.Value.GetItemData as ItemData.EquipItem;
                    costumeDBIDList.Add(keyVal.Value.ItemDBID);
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeBackpack:
                    costumeBack = keyVal.Value.GetItemData as ItemData.EquipItem;
                    costumeDBIDList.Add(keyVal.Value.ItemDBID);
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeHelmet:
                    costumeHemlet = keyVal.Value.GetItemData as ItemData.EquipItem;
                    costumeDBIDList.Add(keyVal.Value.ItemDBID);
                    break;
            }
        }

        // 코스튬 옵션들
        Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> costumeOption;
        // Totals the option values of the listed costumes from the saved option table into one
        // dictionary by stat type.
        ItemDataManager.GetTotalCostumeStatus(out costumeOption, costumeDBIDList, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeOptionDic);

        // 착용 아이템
        eitem = weapon + shield + earring + earring2 + ring + ring2 + armor + costumeArmor + costumeBack + costumeHemlet + costumeWeapon;

        // 패시브
       passive = new SkillData.Passive();
       // Counts only learned skills whose type is Passive; IDs for which GetSkill returns null are
       // skipped.
       foreach (int learnSkill in SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList)
       {
            SkillData.Skill skill = SkillDataManager.Instance.GetSkill(learnSkill);
            if (skill != null && skill.E_type == Constants.SkillEnum.E_SKILL_TYPE.Passive)
                passive += skill as SkillData.Passive;
        }

        // 버프 스킬 적용
        for (int i = 0; i < activeBuffList.Count; i++)
            passive += activeBuffList[i];

        // 배틀 스테이지일 경우 파티스킬을 확인한다.
        if (LoadingManager.LevelIsMission)
        {
            // 동행 PlayerAI가 살아있으면 파티 패시브를 적용합니다.
            PlayerAI temp = UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI;
            // The companion's party passive counts only while the companion exists and is not
            // dead.
            if (temp != null && !temp.mPlayerHealth.IsDie)
            {
                Constants.LogError("동행캐릭터의 파티 패시브를 적용시킵니다:" + UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mFriendData.PartyPassiveSkill.Name);
                passive += UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mFriendData.PartyPassiveSkill;
            }
        }

        // 펫 스킬
        petSkill = new PetData.PetSkill();

        // 펫 패시브
        if (petData != null)
        {
            // Pet passives count whenever a pet is set, and timed pet skills count until their
            // timers clear the slot. With no pet, petSkill stays empty even if slots are filled.
            foreach (PetData.PetSkill tempPetSkill in petData.m_SkillList)
            {
                if (tempPetSkill.ActiveType == Constants.PetEnum.PetSkillActiveType.Passive)
                    petSkill += tempPetSkill;
            }

            for (int i = 0; i < 3; i++)
            {
                if (activePetSkillDic[i] != null)
                    petSkill += activePetSkillDic[i];
            }
        }

        // 길드
        GuildSkill guildSkill = new GuildSkill();
        // Adds every guild skill the player has.
        for (int i = 0; i < SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList.Count; i++)
            guildSkill += SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GuildSkillList[i];

        // 캐릭터 스테이터스
        BasicCharStatus = StatusDataManager.Instance.GetStatusPlayer(level, Constants.ChainComboEnum.E_Class.NONE);
        // Returning here skips SetFinalStatus, so FinalStatus, health, movement and listeners keep
        // their previous values.
        if (BasicCharStatus == null)
        {
            Constants.LogError("레벨 범위를 넘어갔습니다.");
            return;
        }

        if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Shield))
            BasicCharStatus.Block = 0;
        // Rebuilds status in place from base stats, equipment, costume options, the shared
        // BuffManager item, passives, pet skills and guild skills.
        status.SetFinalStatus(BasicCharStatus, level, eitem, costumeOption, BuffManager.Instance.BuffItem, passive, petSkill, guildSkill);

        if (playerHealth)
            playerHealth.UpdateStatus(reset || isVirtualLevelUp);

        // Max action points follow the new stats only when the saved level equals the displayed
        // virtual level.
        if (SaveDataManager.Instance.m_PlayerLevel == UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel)
            ActionPointManager.Instance.MaxAP = status.ActionPoint;

        // Outside scenes whose name contains "Intro", a virtual level-up spawns the level-up
        // effect (destroyed after 2 seconds), opens the level-up info UI and plays a companion
        // emoticon. A normal read refreshes the mission exit window instead.
        if (isVirtualLevelUp)
        {
            if (!LoadingManager.loadedLevelName.Contains("Intro"))
            {
                Destroy(Instantiate(CharacterManager.Instance.GetEffects("EF_LvUp"), CharacterManager.Instance.PlayerTransform.position, Quaternion.identity), 2);
                UIManagerBase<LevelUpInfoManager>.ShowUI(true, () => UIManagerBase<LevelUpInfoManager>.Instance.ShowLevelUpInfo());
                UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Awesome);
            }
        }
        else
        {
            // 종료창 최신화
            if (MissionUIManager.Instance != null)
                MissionUIManager.Instance.m_ExitWindow.UpdateData();
        }

        // 배틀 스테이터스 창 갱신
        UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.UpdateData();

        // 걸어다니는 속도를 업데이트 시켜줍니다.
        if (playerMovement)
            playerMovement.SetMoveSpeed();
        if (advancedMovement)
            advancedMovement.SetMoveSpeed();

        // Raised last, after health, the status window and movement already hold the new values.
        if (OnResetPlayerStatus != null)
            OnResetPlayerStatus();
    }

    /// <summary>
    /// 친구의 정보를 가지고 스테이터스를 계산합니다.
    /// </summary>
    public void ReadStatusFriend(FriendData fd, bool isReset = true)
    {
        // Writes the friend's level straight into the encrypted field, without setLevel or the
        // level-up event.
        m_level = fd.CharacterLevel;

        // 무기
        weapon = shield = earring = earring2 = ring = ring2 = armor = costumeArmor = costumeBack = costumeHemlet = costumeWeapon = new ItemData.EquipItem();
        costumeDBIDList.Clear();
        // Friend equipment arrives as item objects, so no DB IDs are collected; costume options
        // come from fd.Options instead.
        foreach (KeyValuePair<Constants.InvenEnum.EquipTarget, ItemData.EquipItem> keyVal in fd.EquipItemDic)
        {
            switch (keyVal.Key)
            {
                case Constants.InvenEnum.EquipTarget.Earring1:
                    earring = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.Earring2:
                    earring2 = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.Ring1:
                    ring = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.Ring2:
                    ring2 = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.Weapon:
                    weapon = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.Armor:
                    armor = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.Shield:
                    shield = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeWeapon:
                    costumeWeapon = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeArmor:
                    costumeArmor = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeBackpack:
                    costumeBack = keyVal.Value;
                    break;

                case Constants.InvenEnum.EquipTarget.CostumeHelmet:
                    costumeHemlet = keyVal.Value;
                    break;
            }
        }

        // 코스튬 옵션들
        Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> costumeOption;
        ItemDataManager.GetTotalCostumeStatus(out costumeOption, fd.Options);

        // 착용 아이템
        eitem = weapon + shield + earring + earring2 + ring + ring2 + armor + costumeArmor + costumeBack + costumeHemlet + costumeWeapon;

        // 패시브
        passive = fd.PassiveSkill;

        // 배틀 스테이지일 경우 파티스킬을 확인한다.
        if (LoadingManager.LevelIsMission && fd.IsSupport)
        {
            // 사용중인 스킬을 확인해서 파티 패시브와 일치하는 것이 있다면 그것을 사용합니다.
            foreach (int tempSkillID in SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList)
            {
                // For a support companion in a mission, the player's learned party passives are
                // added to the companion. This mirrors ReadStatus, which adds the companion's
                // party passive to the player.
                SkillData.Skill skill = SkillDataManager.Instance.GetSkill(tempSkillID);
                if (skill != null)
                {
                    SkillData.Passive tempPassive = skill is SkillData.Passive ? skill as SkillData.Passive : null;
                    if (tempPassive != null && tempPassive.IsParty)
                    {
                        Constants.LogError("플레이어의 파티 패시브를 적용시킵니다:" + tempPassive.Name);
                        passive += tempPassive;
                    }
                }
            }
        }

        // 펫 스킬
        petSkill = new PetData.PetSkill();

        // 캐릭터 스테이터스
        BasicCharStatus = StatusDataManager.Instance.GetStatusPlayer(fd.CharacterLevel, fd.CharacterClass);
        if (BasicCharStatus == null)
        {
            Constants.LogError("레벨 범위를 넘어갔습니다.");
            return;
        }
        // Only support companions get the shared BuffManager item; others get an empty usable
        // item, and guild skills are always empty.
        status.SetFinalStatus(BasicCharStatus, fd.CharacterLevel, eitem, costumeOption, fd.IsSupport ? BuffManager.Instance.BuffItem : new ItemData.UsableItem(), passive, petSkill, new GuildSkill());

        // Non-support AI characters get nine times the computed mana, so 120 becomes 1080.
        if (isAI && !fd.IsSupport)
            status.ManaPoint *= 9;

        if (playerHealth)
            playerHealth.UpdateStatus(isReset);
        if (OnResetAIPlayerStatus != null)
            OnResetAIPlayerStatus();
    }

    /// <summary>
    /// Indexes outside 0 to 2 are ignored. Stats are re-read with reset false, then a named timer
    /// starts for the slot.
    /// </summary>
    public void SetActivePetSkill(int index, PetData.PetSkill petSkill)
    {
        if (index < 0 || index > 2)
            return;

        activePetSkillDic[index] = petSkill;

        if (isAI)
            ReadStatusFriend(GetComponent<FriendData>(), false);
        else
            ReadStatus(false);

        StartCoroutine("checkActivePetSkill", index);
    }

    IEnumerator checkActivePetSkill(int index)
    {
        // The wait is the slot skill's Duration, read when the coroutine starts. After it the slot
        // is emptied and stats are re-read.
        yield return new WaitForSeconds(activePetSkillDic[index].SkillType.Duration);
        activePetSkillDic[index] = null;
        if (isAI)
            ReadStatusFriend(GetComponent<FriendData>(), false);
        else
            ReadStatus(false);
    }

    public void SetActiveBuffSkill(int skillIndex, SkillData.Active buffSkill)
    {
        // 리스트에 스킬을 추가합니다.
        activeBuffList.Add(buffSkill);

        // 기존 스테이터스를 기억합니다.
        int beforeAtk = status.MaxATK;
        int beforeMatk = status.MaxMATK;
        int beforeDef = status.Defence;
        float beforeMSpeed = status.MoveSpeed;
        float beforeSuk = status.SkillAtk;
        float beforeCriti = status.Critical;

        if (isAI)
            ReadStatusFriend(GetComponent<FriendData>(), false);
        else
            ReadStatus(false);

        StartCoroutine("checkActiveBuffSkill", buffSkill);

        // Attack, magic attack and defence log relative change: 200 to 250 logs 25%, and a
        // starting value of 0 logs 0 to avoid dividing by zero. The three float stats below log
        // their raw difference times 100.
        Constants.Log("적용 전 공격력: ", beforeAtk, ", 적용 후 공격력: ", status.MaxATK, ", 증가량: ", ((beforeAtk == 0) ? 0 : (((float)(status.MaxATK - beforeAtk)) / (float)beforeAtk) * 100), "%");
        Constants.Log("적용 전 마법 공격력: ", beforeMatk, ", 적용 후 마법 공격력: ", status.MaxMATK, ", 증가량: ", ((beforeMatk == 0) ? 0 : (((float)(status.MaxMATK - beforeMatk)) / (float)beforeMatk) * 100), "%");
        Constants.Log("적용 전 방어력: ", beforeDef, ", 적용 후 방어력: ", status.Defence, ", 증가량: ", ((beforeDef == 0) ? 0 : (((float)(status.Defence - beforeDef)) / (float)beforeDef) * 100), "%");
        Constants.Log("적용 전 이동속도: ", beforeMSpeed, ", 적용 후 이동속도: ", status.MoveSpeed, ", 증가량: ", (status.MoveSpeed - beforeMSpeed) * 100, "%");
        Constants.Log("적용 전 스킬 공격력: ", beforeSuk, ", 적용 후 스킬 공격력: ", status.SkillAtk, ", 증가량: ", (status.SkillAtk - beforeSuk) * 100, "%");
        Constants.Log("적용 전 치명타: ", beforeCriti, ", 적용 후 치명타: ", status.Critical, ", 증가량: ", (status.Critical - beforeCriti) * 100, "%");
    }

    IEnumerator checkActiveBuffSkill(SkillData.Active buffSkill)
    {
        // Counts the duration down by frame time and reports the remaining seconds each frame. A
        // 5-second buff at 60 fps gives about 300 reports, then a final 0.
        float time = buffSkill.Duration;
        // UI 갱신.
        if (OnActiveBuffSkillDuration != null)
            OnActiveBuffSkillDuration(buffSkill, time);

        while (time > 0.0f)
        {
            yield return null;
            time -= Time.deltaTime;
            // UI 갱신.
            if (OnActiveBuffSkillDuration != null)
                OnActiveBuffSkillDuration(buffSkill, time);
        }

        // UI 갱신.
        if (OnActiveBuffSkillDuration != null)
            OnActiveBuffSkillDuration(buffSkill, 0);

        // Remove drops only the first matching entry, so a buff applied twice keeps one copy until
        // the second timer ends.
        activeBuffList.Remove(buffSkill);
        if (isAI)
            ReadStatusFriend(GetComponent<FriendData>(), false);
        else
            ReadStatus(false);

        Constants.Log("버프 제거 후 공격력: ", status.MaxATK);
        Constants.Log("버프 제거 후 마법 공격력: ", status.MaxMATK);
        Constants.Log("버프 제거 후 방어력: ", status.Defence);
        Constants.Log("버프 제거 후 이동속도: ", status.MoveSpeed);
        Constants.Log("버프 제거 후 스킬 공격력: ", status.SkillAtk);
        Constants.Log("버프 제거 후 치명타: ", status.Critical);
    }

    /// <summary>
    /// Index 0 is the earliest added buff still running; null means no buff is active.
    /// </summary>
    public SkillData.Active GetActiveBuffSkill(int index = 0)
    {
        if (activeBuffList.Count > 0)
            return activeBuffList[index];
        else
            return null;
    }

    /// <summary>
    /// The timed skills belonged to the previous pet, so the slots are cleared and every pet-skill
    /// timer is stopped.
    /// </summary>
    void onChangePet()
    {
        activePetSkillDic[0] = null;
        activePetSkillDic[1] = null;
        activePetSkillDic[2] = null;
        StopCoroutine("checkActivePetSkill");
    }
}

/*
 * Loads the main character's full state from the server into saved data and several managers.
 * UpdateHelper writes identity, class, exp, money and points, then links potion and food items and
 * sets or clears the buff item. After that it writes guild, appearance and action points, and
 * finally resets the read quest list. getExp converts the level plus the exp within it into a
 * cumulative total, using the class set just before.
 */
using Sfs2X.Entities.Data;

using static Constants;

public class DCharInfo
{
	public int cid;
	public string name;
	public byte job;
	public byte level;
	public int exp;
	public int money;
	public byte inven_cnt;
	public int p_skill;
	public int p_buddy;
	public int honor_point;
	public int p_action;
	public long action_dt;
	public int face;
	public int hair;
	public byte hair_color;
	public int hp;
	public int mp;
	public int food;
	public int buff_food;
	public int guild_id;
	
	public DCharInfo() {}

    private int getExp( ChainComboEnum.E_Class e_class )
    {
	    // Level 0 gives 0, a level above MaxLevel gives the max-level table total and ignores exp,
	    // and level 1 uses exp as is. Example: level 3 with exp 50 gives GetExp(2, class) + 50.
	    if( level < 1 )                                     return 0;
	    if( level > StatusDataManager.Instance.MaxLevel )   return StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel, e_class);
	    if( level == 1 )                                    return exp;
	    int beforeLevel = level - 1;    // -1은 현재 레벨에서 경험치를 받아온게 아니라 (이전 레벨 총 경험치 + 현재 경험치) 로 받아왔기 때문
	    return StatusDataManager.Instance.GetExp(beforeLevel, e_class) + exp;
    }
	
    public void UpdateHelper()
    {
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID = cid;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.UserName = name.Replace(" ", string.Empty);
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class = (ChainComboEnum.E_Class)job;
        // Class must be assigned first because getExp is passed the class read back from the saved
        // data.
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp = getExp( SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class );
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = money;
        SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = inven_cnt;
        SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint = p_skill;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = p_buddy;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint = honor_point;

        // 개별 아이템들
        if( hp != 0 )           InventoryManager.Instance.UpdateLinkedItem( InvenEnum.EquipTarget.HPPotion, hp, false); 
        // A zero id skips the call and leaves whatever item was linked before; the same holds for
        // hp above and food below.
        if( mp != 0 )           InventoryManager.Instance.UpdateLinkedItem( InvenEnum.EquipTarget.MPPotion, mp, false); 
        if( food != 0 )         InventoryManager.Instance.UpdateLinkedItem( InvenEnum.EquipTarget.Food, food, false); 
        // A zero buff food clears the buff; a nonzero id that is not a usable item leaves the
        // previous buff in place.
        if( buff_food == 0 )    BuffManager.Instance.ResetBuffItem();
        else
        {
            ItemData.UsableItem ubD = ItemDataManager.Instance.GetItem(buff_food) as ItemData.UsableItem;
            if( ubD != null )  
                BuffManager.Instance.SetBuffItem( ubD );
        }
        
        // 길드ID
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildID = guild_id;

        // 장착중인 모습
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face = face;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair = hair;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor = hair_color;

        // 활동력 (실제 사용은 열릴 때마다 시간 관리하는 Manager 에서!)
        ActionPointManager.Instance.ActionPoint = p_action;
        ActionPointManager.Instance.ActionPointTime = action_dt;

        QuestManager.Instance.ResetReadQuestList();
    }
}

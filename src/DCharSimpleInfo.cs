/*
 * Adds one character from the server's character list to the saved list as a new PlayerData.
 * UpdateHelper skips the entry when a saved character already has the same cid, so an existing
 * entry is not refreshed. Equipment slots are filled only for nonzero item ids. getExp turns the
 * level plus the exp within it into a cumulative total.
 */
using Sfs2X.Entities.Data;


using static Constants;

public class DCharSimpleInfo
{
	public int cid;
	public string name;
	public byte job;
	public byte level;
	public int exp;
	public int face;
	public int hair;
    public byte hair_color;
    public int weapon;
    public int shield;
    public int c_weapon;
    public int c_helmet;
    public int c_cape;
    public int c_armor;
    public long delete_lock_dt;

	public DCharSimpleInfo() {}
 
    private int getExp( ChainComboEnum.E_Class e_class )
    {
	    // Level 0 gives 0, levels above MaxLevel give the max-level total, and level 1 uses exp
	    // unchanged. Example: level 4 with exp 30 gives GetExp(3, class) + 30.
	    if( level < 1 )                                     return 0;
	    if( level > StatusDataManager.Instance.MaxLevel )   return StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel, e_class);
	    if( level == 1 )                                    return exp;
	    int beforeLevel = level - 1;
	    return StatusDataManager.Instance.GetExp(beforeLevel, e_class) + exp;
    }

    public void UpdateHelper()
    {
        bool bAlreadyExists = SaveDataManager.Instance.SaveData.SaveDataList.Exists(a => a.m_UserCharacterData.CharacterID == cid);

        if (!bAlreadyExists)
        {
            SaveDataNamespace.PlayerData data = new SaveDataNamespace.PlayerData();

            data.m_UserCharacterData.UserName = name.Replace(" ", string.Empty);
            data.m_UserCharacterData.Class = Constants.ToEnum<ChainComboEnum.E_Class>(job);

            // Zero means an empty slot and adds no entry; each equipped item is recorded with
            // count 1.
            if( weapon != 0 ) 
	            data.m_UserInventoryData.EquipItemDic.Add(InvenEnum.EquipTarget.Weapon, new UserItemData( weapon, 1));
            if( shield != 0 ) 
	            data.m_UserInventoryData.EquipItemDic.Add(InvenEnum.EquipTarget.Shield, new UserItemData( shield, 1));
            if( c_weapon != 0 ) 
	            data.m_UserInventoryData.EquipItemDic.Add(InvenEnum.EquipTarget.CostumeWeapon, new UserItemData( c_weapon, 1));
            if( c_helmet != 0 ) 
	            data.m_UserInventoryData.EquipItemDic.Add(InvenEnum.EquipTarget.CostumeHelmet, new UserItemData( c_helmet, 1));
            if( c_cape != 0 ) 
	            data.m_UserInventoryData.EquipItemDic.Add(InvenEnum.EquipTarget.CostumeBackpack, new UserItemData( c_cape, 1));
            if( c_armor != 0 ) 
	            data.m_UserInventoryData.EquipItemDic.Add(InvenEnum.EquipTarget.CostumeArmor, new UserItemData( c_armor, 1));
            
            // Runs after Class is set because getExp is passed that class.
            data.m_UserCharacterData.Exp = getExp( data.m_UserCharacterData.Class );
            data.m_UserCharacterData.Level = level;
            data.m_UserCharacterData.CharacterID = cid;
            data.m_UserCharacterData.Face = face;
            data.m_UserCharacterData.Hair = hair;
            data.m_UserCharacterData.HairColor = hair_color;
            data.m_UserCharacterData.DeleteWaitTime = delete_lock_dt;
            
            SaveDataManager.Instance.SaveData.SaveDataList.Add(data);
        }
    }
}

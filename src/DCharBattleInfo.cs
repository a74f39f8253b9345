/*
 * Holds one character's battle setup: appearance, equipment, skills, passives, a single pet's
 * stats, AI sector bytes and a list of pets. SetPetData unpacks a flat short array into PetData
 * objects in groups of petVarCount values. GetMainPetData returns the first of those, or builds
 * one from the single pet_* fields when no list was set. The private sector helpers derive AI
 * sector bytes from weapon type, ranking and weapon enhancement.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DCharBattleInfo
{
	public int uid;
	public int cid;
	public string name;
	public byte job;
	public byte level;
	public int face;
	public int hair;
	public byte hair_color;
	public int weapon;
	public int shield;
	public int armor;
	public int earring_0;
	public int earring_1;
	public int ring_0;
	public int ring_1;
	public int c_weapon;
	public int c_armor;
	public int c_helmet;
	public int c_cape;
	public string options;
	public int sid1;
	public int sid2;
	public int sid3;
	public int sid4;
	public int passive_id1;
	public int passive_id2;
	public int passive_id3;
	public int passive_id4;
	public int passive_id5;
	public short pet_id;
	public byte pet_skill1;
	public short pet_value1;
	public short pet_active_prob1;
	public byte pet_skill2;
	public short pet_value2;
	public short pet_active_prob2;
	public byte pet_skill3;
	public short pet_value3;
	public short pet_active_prob3;
	public byte attack_level;
	public byte defense_level;
	public byte ai_sector1;
	public byte ai_sector2;
	public byte ai_sector3;
	public byte trial_tower_char;

    public string GuildName { get; set; } 

    private PetData[] arrPetData;
    /// <summary>
    /// Number of shorts per pet in the array given to SetPetData, in the order read there.
    /// </summary>
    private readonly int petVarCount = 11;

    public DCharBattleInfo() { }

    #region for CharUpdateData
    /// <summary>
    /// Falls back on the job when the weapon's type is not one of the six listed: Fighter gets
    /// OneHand, Magician gets Staff and any other class gets Claw.
    /// </summary>
    private byte getSector1( int weapon, byte job )
	{
		switch( ItemDataManager.Instance.GetItem(weapon).E_Type )
		{
		case Constants.ItemEnum.E_ITEM_TYPE.OneHand :		return (byte)Constants.BattleEnum.E_AISector1.OneHand;
		case Constants.ItemEnum.E_ITEM_TYPE.TwoHand :		return (byte)Constants.BattleEnum.E_AISector1.TwoHand;
		case Constants.ItemEnum.E_ITEM_TYPE.Staff :			return (byte)Constants.BattleEnum.E_AISector1.Staff;
		case Constants.ItemEnum.E_ITEM_TYPE.Spear :			return (byte)Constants.BattleEnum.E_AISector1.Spear;
		case Constants.ItemEnum.E_ITEM_TYPE.Claw :			return (byte)Constants.BattleEnum.E_AISector1.Claw;
		case Constants.ItemEnum.E_ITEM_TYPE.Katar :			return (byte)Constants.BattleEnum.E_AISector1.Katar;
		}
		if( Constants.ToEnum<Constants.ChainComboEnum.E_Class>(job) == Constants.ChainComboEnum.E_Class.Fighter )		return (byte)Constants.BattleEnum.E_AISector1.OneHand;
		if( Constants.ToEnum<Constants.ChainComboEnum.E_Class>(job) == Constants.ChainComboEnum.E_Class.Magician )		return (byte)Constants.BattleEnum.E_AISector1.Staff;
		return (byte)Constants.BattleEnum.E_AISector1.Claw;
	}
	
	private byte getSector2( byte ranking )
	{
		// Ranking 0 gives a random sector. Otherwise ranking 1 maps to 0, and ranking 23 maps to
		// (23 - 1) % 10 = 2.
		return ranking == 0 ? (byte)NGUITools.RandomRange(0,9) : (byte)( (ranking - 1)%10 );
	}
	
	//무기 강화 체크
	private byte getSector3( int weapon )
	{
		// Keeps only the last decimal digit of the enhancement, so enhance 12 gives 2.
		return (byte)(ItemDataManager.Instance.GetItem(weapon).Enhance%10);
	}
    #endregion
    
    #region for PetData
    public PetData GetMainPetData()
    {
        // Each call returns a new PetData. The fallback copies the single pet fields but sets no
        // pet_level. With no list and pet_id 0, the method returns null.
        if( arrPetData == null && pet_id != 0 ) 
        { 
            // 이런 경우는 없어야 하지만 혹시 모르니 만들어준다.
            return new PetData(new DPetUpdate() 
                { 
                    pet_id = pet_id, 
                    skill1 = pet_skill1, value1 = pet_value1, active_prob1 = pet_active_prob1,
                    skill2 = pet_skill2, value2 = pet_value2, active_prob2 = pet_active_prob2,
                    skill3 = pet_skill3, value3 = pet_value3, active_prob3 = pet_active_prob3
                }); 
        }
        // Always the first entry, regardless of SelectedPetIndex; an empty array also leads to
        // null.
        if (arrPetData != null && arrPetData.Length > 0) {
            // 펫의 강화 레벨도 전부 서버에서 클라이언트로 넘어가 오기 때문에 [0] 으로 수정
            return new PetData(arrPetData[0]);
        }
        return null;
    }

    public void SetPetData(short[] petApp)
    {
        // Null or empty input keeps the previous array.
        if (petApp == null) return;
        int petAppCnt = petApp.Length;
        if (petAppCnt == 0) return;

        // Integer division drops a partial group: 22 shorts give 2 pets, 25 give 2 pets with the
        // last 3 ignored, and fewer than 11 give an empty array.
        int arrIndex = petAppCnt / petVarCount;
        arrPetData = new PetData[arrIndex];
        // Starting at -1 with pre-increment makes pet n read indices 11n through 11n+10.
        int i = -1;

        for (int arr = 0; arr < arrPetData.Length; ++arr)
        {
            DPetUpdate dPetUpdate = new DPetUpdate();

            dPetUpdate.pet_id = petApp[++i];

            // The byte casts keep only the low 8 bits of the level and skill ids.
            dPetUpdate.pet_level = (byte)petApp[++i];

            dPetUpdate.skill1 = (byte)petApp[++i];
            dPetUpdate.value1 = petApp[++i];
            dPetUpdate.active_prob1 = petApp[++i];

            dPetUpdate.skill2 = (byte)petApp[++i];
            dPetUpdate.value2 = petApp[++i];
            dPetUpdate.active_prob2 = petApp[++i];

            dPetUpdate.skill3 = (byte)petApp[++i];
            dPetUpdate.value3 = petApp[++i];
            dPetUpdate.active_prob3 = petApp[++i];

            arrPetData[arr] = new PetData(dPetUpdate);
        }
    }

    public int SelectedPetIndex { get; set; }

    public PetData[] ArrPetData
    {
        get { return arrPetData; } 
    }
    #endregion
}

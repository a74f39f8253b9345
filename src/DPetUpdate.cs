using System;

/// <summary>
/// One pet as a reply sends it after a change (bought, grown, upgraded, skill changed ...).
/// pet_id 0 means the pet is gone. type is a Constants.ItemEnum.E_ItemUpdateType. Public fields are
/// the wire order that SFSObjectUtil.setSFSObjectToObjectData reads.
/// </summary>
public class DPetUpdate
{
	public long pet_no;
	public int pet_id;
	public byte type;
	public byte pet_level;
	public int pet_exppoint;
	public int pet_upgrade;
	public int upgrade_point;
	public byte skill1;
	public short value1;
	public short active_prob1;
	public byte skill2;
	public short value2;
	public short active_prob2;
	public byte skill3;
	public short value3;
	public short active_prob3;

	public DPetUpdate() {}

	/// <summary>Applies the change to the player's pet inventory.</summary>
	public void UpdateHelper()
	{
		PetManager petManager = NonCreateSingleton<PetManager>.Instance;
		if (petManager == null)
		{
			return;
		}
		if (pet_id == 0)
		{
			petManager.RemovePetInven(pet_no);
		}
		else if (petManager.GetPetInvenByDBID(pet_no) != null)
		{
			petManager.ModifyPetInven(this);
		}
		else
		{
			petManager.AddPetInven(this);
		}
	}
}

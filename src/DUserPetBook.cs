/// <summary>
/// A pet in the player's pet book: PROGRESS collected, CLEAR its reward can be taken, FINISH
/// rewarded (0: PetLibraryInfoWindow writes 0 into the cached entry when the reward is taken).
/// Public fields are the wire order.
/// </summary>
public class DUserPetBook
{
	public enum CompType : byte
	{
		FINISH = 0,
		PROGRESS = 1,
		CLEAR = 2,
	}

	public int pet_id;
	public byte comp_type;

	public DUserPetBook() {}
}

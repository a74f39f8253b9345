/// <summary>
/// One recipe of the recipe table: what it makes (or upgrades to), from up to three ingredients
/// (ItemID 0: none), and its fee. A costume upgrade recipe also names the costume grades it gives.
/// </summary>
public class RecipeData : ItemData.IEntity
{
	public enum RecipeType
	{
		Make,
		Upgrade,
		CostumeUpgrade,
	}

	public enum RecipeFeeType
	{
		NONE,
		Gold,
		Cash,
		WeaponStone,
		ArmorStone,
	}

	public short RecipeID;
	public RecipeType mRecipeType;
	public int ResultID;
	public string Icon;
	public int ItemID1;
	public int ItemCount1;
	public int ItemID2;
	public int ItemCount2;
	public int ItemID3;
	public int ItemCount3;
	public RecipeFeeType mRecipeFeeType;
	public int Fee;
	public int Costume_grade2;
	public int Costume_grade3;

	public ItemData.E_EntityType GetMyType()
	{
		return ItemData.E_EntityType.Recipe;
	}
}

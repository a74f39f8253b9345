/// <summary>
/// Plain field row that ObjectInfoData copies into its properties.
/// </summary>
public class ObjectInfoDataHelper
{
	public int object_id;
	public int name_id;
	public int hp;
	public int defense;
}

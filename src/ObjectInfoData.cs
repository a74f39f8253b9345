/// <summary>
/// Maps a helper row to an object's ID, HP and defense, and looks up its display name from the
/// stored name ID each time it is read.
/// </summary>
public class ObjectInfoData
{
	public int ObjectID { get; private set; }
	private int nameID;
	public int HP { get; private set; }
	public int Defense { get; private set; }

	public ObjectInfoData(ObjectInfoDataHelper helper)
	{
		this.ObjectID = helper.object_id;
		this.nameID = helper.name_id;
		this.HP = helper.hp;
		this.Defense = helper.defense;
	}

	public string Name
	{
		get
		{
			return LanguageUtil.ToText(this.nameID);
		}
	}
}

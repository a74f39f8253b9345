namespace DataReadHelper
{
	/// <summary>
	/// Monster info data.
	/// </summary>
	public class MonsterInfoDataHelper
	{
		/// <summary>
		/// monster_id keys the row; name_id is the localisation id.
		/// </summary>
		public int monster_id;
		public int name_id;
		public string prefab_name;
	}
}

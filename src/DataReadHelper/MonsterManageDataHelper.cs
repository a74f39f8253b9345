/*
 * Plain record that places one monster, by id, level and AI code, in a chapter, stage and zone.
 */
namespace DataReadHelper
{
	/// <summary>
	/// Monster manage data.
	/// </summary>
	public class MonsterManageDataHelper
	{
		public byte chapt;
		public byte stage;
		public byte zone;
		public byte monster_position;
		public int monster_id;
		public byte monster_level;
		public string monster_ai;
	}
}

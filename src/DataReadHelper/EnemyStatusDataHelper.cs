namespace DataReadHelper
{
	/// <summary>
	/// One raw row of the encrypted monster status table (a grade and level's health, damage and
	/// defence), filled field by field from binary data by SFSObjectUtil.getByteArrayToObject.
	/// </summary>
	public class EnemyStatusDataHelper
	{
		public byte monster_grade;
		public byte level;
		public int health;
		public int min_damage;
		public int max_damage;
		public int defence;
		public int magic_defence;
	}
}

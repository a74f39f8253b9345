/*
 * Plain fields that hold one monster AI record as read from data: ranges, attack and skill
 * timings, skill and throw-object names, recovery settings and the phase change to a next AI. The
 * small integer types (byte, short) give each value its stored width.
 */
namespace DataReadHelper
{
	/// <summary>
	/// Monster AI data.
	/// </summary>
	public class MonsterAIDataHelper
	{
		public string monster_ai;
		public byte monster_grade;
		public byte ai_mode;
		public float cognizance;
		public float area1_distance;
		public float min_attack_distance;
		public float max_attack_distance;
		public float stop_time;
		public float attackable_time;
		public float attack_cool_time;
		public float attack_before_delay;
		public float attack_after_delay;
		public float target_change_time;
		public float damage_cool_down;
		public string throw_object;
		public float skillable_time;
		public string area1_decision_skill;
		public float area2_distance;
		public string skill;
		public string area2_decision_skill;
		public float time_check_time;
		public short decision_point;
		public byte recovery_use;
		public float recovery_speed;
		public short recovery_value;
		public short phase_change;
		public string phase_next_ai;
	}
}
